using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.UserOptions;

/// <summary>
/// Request to set the current user's notifications of ticket events (as IUserNotificationsOptions); a flag not given stays.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.UserOptions.UpdateUserNotificationsOptionsRequest))]
public interface IUpdateUserNotificationsOptionsRequest : IWebApiRequest
{
    /// <summary>Pop-up (toast) notifications.</summary>
    Optional<bool> RecievePopupTicketEvents { get; set; }

    /// <summary>E-mail notifications.</summary>
    Optional<bool> RecieveEmailTicketEvents { get; set; }
}
