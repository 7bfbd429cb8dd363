/*
 * Carries only the name of a queue used for external authorization.
 */
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;

/// <summary>
/// There is no base interface, so an unregistered implementation serializes with just QueueName.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Sso.ExternalAuthorizationQueue))]
public interface IExternalAuthorizationQueue
{
	/// <summary>
	/// Queue name
	/// </summary>
	string QueueName { get; set; }
}
