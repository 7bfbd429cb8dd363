namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.Container;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;

/// <inheritdoc cref="IPropertyDefinitionContainer"/>
public class PropertyDefinitionContainer : MeasureEntityContainer, IPropertyDefinitionContainer
{
    /// <inheritdoc />
    public IAblePropertyDefinitions Definitions { get; set; } = new AblePropertyDefinitions();
}
