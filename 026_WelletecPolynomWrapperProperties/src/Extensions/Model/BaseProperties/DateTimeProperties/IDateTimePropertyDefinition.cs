using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties
{
  /// <summary>
  /// Definition of a property holding a date and time (see DateTimePropertyDefinitionData).
  /// </summary>
  public interface IDateTimePropertyDefinition : IPropertyDefinition
  {
  }
}
