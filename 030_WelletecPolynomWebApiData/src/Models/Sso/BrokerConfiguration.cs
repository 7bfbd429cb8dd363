/*
 * Holds the connection settings for a message queue: host, port, login, password and queue name.
 * The string members start empty rather than null, and Port starts at zero.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Sso;

public class BrokerConfiguration : AccessControlObject, IBrokerConfiguration
{
    public string Host { get; set; } = string.Empty;
    public int Port { get; set; }
    public string Login { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string QueueName { get; set; } = string.Empty;
}
