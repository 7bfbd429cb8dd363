using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;

/// <summary>
/// SSO state. LastTimestamp and SyncProcessState track runtime progress alongside the static Url
/// and Usage settings.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Sso.ExternalAuthorization))]
public interface IExternalAuthorization : IAccessControlObject
{
	/// <summary>
	/// SSO use
	/// </summary>
	bool Usage { get; set; }

	/// <summary>
	/// Time of last websocket message
	/// </summary>
	DateTime LastTimestamp { get; set; }

	/// <summary>
	/// User synchronization process status (has it started or not)
	/// </summary>
	bool SyncProcessState { get; set; }

	/// <summary>
	/// Host
	/// </summary>
	string Url { get; set; }
}
