using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ColorProperties
{
  /// <summary>
  /// Definition of a property holding a colour (see ColorPropertyDefinitionData).
  /// </summary>
  public interface IColorPropertyDefinition : IPropertyDefinition
  {
  }
}
