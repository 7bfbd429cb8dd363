using Welletec.Polynom.Web.Conf;
using Microsoft.Extensions.Configuration;

namespace Welletec.Polynom.Web.Api.Core;

/// <summary>
/// Address and port of the Polynom application server that the web API's sessions connect to.
/// </summary>
public static class ApiServerConfiguration
{
    public static string Address { get; set; } = "127.0.0.1";

    public static string Port { get; set; } = "49001";

    /// <summary>Takes the address and port from the settings section "AppServer".</summary>
    public static void Configure(IConfiguration configuration)
    {
        var conf = configuration.GetAppServerConf();
        Address = conf.Address;
        Port = conf.Port;
    }
}
