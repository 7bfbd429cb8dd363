using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;

/// <summary>
/// Connection settings for the message broker. Members added by a derived contract, such as
/// IRabbitMqConfiguration, are written only when the runtime class is a registered type.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Sso.BrokerConfiguration))]
public interface IBrokerConfiguration : IAccessControlObject
{
	/// <summary>
	/// Server host
	/// </summary>
	string Host { get; set; }

	/// <summary>
	/// Login for connecting via AMQP
	/// </summary>
	string Login { get; set; }

	/// <summary>
	/// Password for connecting via AMQP
	/// </summary>
	string Password { get; set; }

	/// <summary>
	/// Port
	/// </summary>
	int Port { get; set; }

	/// <summary>
	/// Queue name
	/// </summary>
	string QueueName { get; set; }
}
