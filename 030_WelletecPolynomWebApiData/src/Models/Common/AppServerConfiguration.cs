/*
 * Holds an application server address and port, both as text.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;

namespace Welletec.Polynom.Web.Api.Data.Models.Common;

public class AppServerConfiguration : IAppServerConfiguration
{
    public string Address { get; set; } = string.Empty;

    /// <summary>
    /// Both start as empty strings rather than null.
    /// </summary>
    public string Port { get; set; } = string.Empty;
}
