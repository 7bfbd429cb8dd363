/*
 * Describes a property owner with an id that holds IPropertyRef references instead of full
 * properties; IPropertyOwnerResponse carries it as its owner.
 */
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonDerivedType(typeof(PropertyOwnerRef))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IPropertyOwnerRef : IAccessControlObject, IHaveId
{
    List<IPropertyRef> Properties { get; set; }
}
