using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists.GetRoleItemRestrictedListRequest))]
public interface IGetRoleItemRestrictedListRequest : IWebApiRequest
{
    IIdentifiableObject List { get; set; }
    IIdentifiableObject RoleItem { get; set; }
}
