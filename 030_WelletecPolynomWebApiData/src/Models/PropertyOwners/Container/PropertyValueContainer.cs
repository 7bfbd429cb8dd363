namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.Container;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;

/// <inheritdoc cref="IPropertyValueContainer"/>
public class PropertyValueContainer : PropertyDefinitionContainer, IPropertyValueContainer
{
    /// <inheritdoc />
    public IAblePropertyValues Values { get; set; } = new AblePropertyValues();
}
