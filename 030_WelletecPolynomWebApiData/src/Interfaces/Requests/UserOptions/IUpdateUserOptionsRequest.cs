using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.UserOptions;

/// <summary>
/// Request to update the current user's options (as IUserOptions and its additional options); a value not given stays.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.UserOptions.UpdateUserOptionsRequest))]
public interface IUpdateUserOptionsRequest : IWebApiRequest
{
    Optional<bool> ViewApplicableOnly { get; set; }

    Optional<bool> ObjectsAutoSave { get; set; }

    Optional<bool> IsSuitableForAllRestrictedLists { get; set; }

    Optional<bool> IsWithoutAllRestrictedLists { get; set; }

    /// <summary>The restricted lists' options to switch: each by its restricted list.</summary>
    List<IUserOptionsForRestrictedList>? UserOptionsForRestrictedLists { get; set; }
}
