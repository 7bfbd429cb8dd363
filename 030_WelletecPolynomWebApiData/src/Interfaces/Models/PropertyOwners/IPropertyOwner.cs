/*
 * Describes an object with an id that owns full IProperty objects, extending IPropertyValueOwner;
 * IPropertyOwnerRef is the counterpart that holds property references instead.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonDerivedType(typeof(PropertyOwner))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IPropertyOwner : IPropertyValueOwner, IHaveId
{
    List<IProperty> Properties { get; set; }
}
