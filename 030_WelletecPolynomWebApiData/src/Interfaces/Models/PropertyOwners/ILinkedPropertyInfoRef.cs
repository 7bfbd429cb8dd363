/*
 * Describes a linked property through two identifiable references: one end of a link definition,
 * and a linkable item.
 */
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonDerivedType(typeof(LinkedPropertyInfoRef))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface ILinkedPropertyInfoRef : IAccessControlObject
{
    IIdentifiableObject? LinkDefinitionEnd { get; set; }
    IIdentifiableObject? LinkableItem { get; set; }
}
