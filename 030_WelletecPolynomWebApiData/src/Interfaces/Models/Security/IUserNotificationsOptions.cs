using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

/// <summary>
/// Per-user notification switches. Only UserNotificationsOptions is registered; other types fall
/// back to these two flags when written.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Security.UserNotificationsOptions))]
public interface IUserNotificationsOptions : IIdentifiableObject
{
	/// <summary>
	/// Whether to show pop-up notifications for ticket events
	/// </summary>
	bool RecievePopupTicketEvents { get; set; }

	/// <summary>
	/// Whether to send e-mail notifications for ticket events
	/// </summary>
	bool RecieveEmailTicketEvents { get; set; }
}
