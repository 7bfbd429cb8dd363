/*
 * Connection settings for a message broker: host, port, login, password and queue name, as an
 * identifiable object.
 */
namespace Welletec.Polynom.Web.Api.Data.Security.ExternalAuthorizations;

using Base;

public class BrokerConfiguration : IdentifiableObject
{
  public string Host { get; set; }
  public string Login { get; set; }
  public string Password { get; set; }
  public int Port { get; set; }
  public string QueueName { get; set; }
}
