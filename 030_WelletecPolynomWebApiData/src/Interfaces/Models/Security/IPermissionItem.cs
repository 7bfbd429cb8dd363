/*
 * Links an optional role to a permission referenced by identity. The nullable bool value lets an
 * entry be true, false or null.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Security.PermissionItem))]
public interface IPermissionItem: IAccessControlObject
{
    IRole? Role { get; set; }
    IIdentifiableObject Permission { get; set; }
    bool? Value { get; set; }
}
