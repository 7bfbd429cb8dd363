using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BinaryProperties
{
  /// <summary>
  /// Definition of a property holding binary data (see BinaryPropertyDefinitionData).
  /// </summary>
  public interface IBinaryPropertyDefinition : IPropertyDefinition
  {
  }
}
