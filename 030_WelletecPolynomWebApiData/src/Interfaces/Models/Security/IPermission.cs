/*
 * Describes a named, coded permission with a description and access control. It also has a
 * nullable flag for the current user, where null is a third state distinct from false.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Security.Permission))]
public interface IPermission: INamedObject, IHaveId, IHaveName, IHaveCode, IHaveDescription, IAccessControlObject
{
    bool? CurrentUserHasPermission { get; set; }
}
