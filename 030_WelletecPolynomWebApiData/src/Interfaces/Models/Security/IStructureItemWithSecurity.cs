/*
 * Attaches a security entry, referenced only by identity, to an item with its own identifier and
 * access control. The full security object is not embedded here.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Security.StructureItemWithSecurity))]
public interface IStructureItemWithSecurity: IHaveId, IAccessControlObject
{
    IIdentifiableObject Security { get; set; }
}
