/*
 * Broker settings extended with a virtual host, a flag to enable SSL and the SSL details.
 */
namespace Welletec.Polynom.Web.Api.Data.Security.ExternalAuthorizations;

public class RabbitMqConfiguration : BrokerConfiguration
{
  public string VirtualHost { get; set; }
  public bool UseSsl { get; set; }
  public SslConfiguration SslConfiguration { get; set; }
}
