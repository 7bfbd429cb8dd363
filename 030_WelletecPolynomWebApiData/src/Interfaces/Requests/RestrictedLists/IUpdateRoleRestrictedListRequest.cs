using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists.UpdateRoleRestrictedListRequest))]
public interface IUpdateRoleRestrictedListRequest : IUpdateRequest
{
    IIdentifierRequest RoleItem { get; set; }
    Optional<bool> Value { get; set; }
}
