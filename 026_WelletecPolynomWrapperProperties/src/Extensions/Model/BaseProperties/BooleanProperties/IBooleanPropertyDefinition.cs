using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BooleanProperties
{
  /// <summary>
  /// Definition of a property holding a yes/no value (see BooleanPropertyDefinitionData).
  /// </summary>
  public interface IBooleanPropertyDefinition : IPropertyDefinition
  {
  }
}
