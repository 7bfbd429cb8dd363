using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;

/// <summary>
/// Extends the broker settings with virtual host and SSL. SslConfiguration matters only together
/// with UseSsl.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Sso.RabbitMqConfiguration))]
public interface IRabbitMqConfiguration : IBrokerConfiguration
{
	/// <summary>
	/// Virtual host
	/// </summary>
	string VirtualHost { get; set; }

	/// <summary>
	/// Use SSL if true
	/// </summary>
	bool UseSsl { get; set; }

	/// <summary>
	/// RabbitMQ SSL configuration
	/// </summary>
	ISslConfiguration SslConfiguration { get; set; }
}
