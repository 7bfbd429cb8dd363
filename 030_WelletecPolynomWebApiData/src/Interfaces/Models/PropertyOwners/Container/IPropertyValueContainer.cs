using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.Container;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.Container.PropertyValueContainer))]
public interface IPropertyValueContainer : IPropertyDefinitionContainer
{
    IAblePropertyValues Values { get; set; }
}
