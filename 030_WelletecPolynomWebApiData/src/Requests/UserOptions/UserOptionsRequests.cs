using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.UserOptions;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.UserOptions;

/// <inheritdoc cref="IUpdateUserOptionsRequest" />
public class UpdateUserOptionsRequest : WebApiRequest, IUpdateUserOptionsRequest
{
    public Optional<bool> ViewApplicableOnly { get; set; }

    public Optional<bool> ObjectsAutoSave { get; set; }

    public Optional<bool> IsSuitableForAllRestrictedLists { get; set; }

    public Optional<bool> IsWithoutAllRestrictedLists { get; set; }

    public List<IUserOptionsForRestrictedList>? UserOptionsForRestrictedLists { get; set; }
}

/// <inheritdoc cref="IUpdateUserNotificationsOptionsRequest" />
public class UpdateUserNotificationsOptionsRequest : WebApiRequest, IUpdateUserNotificationsOptionsRequest
{
    public Optional<bool> RecievePopupTicketEvents { get; set; }

    public Optional<bool> RecieveEmailTicketEvents { get; set; }
}
