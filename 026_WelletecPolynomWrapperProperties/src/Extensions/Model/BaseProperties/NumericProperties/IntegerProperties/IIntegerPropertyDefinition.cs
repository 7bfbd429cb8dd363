/*
 * Declares an integer property definition whose only addition to IPropertyDefinition is its typed
 * internal data object.
 */
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.IntegerProperties
{
  public interface IIntegerPropertyDefinition : IPropertyDefinition
  {
    /// <summary>Внутренние данные объекта.</summary>
    IIntegerPropertyDefinitionData Data { get; }
  }
}
