/*
 * Declares an optic property definition whose only addition to IPropertyDefinition is its typed
 * internal data object.
 */
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.OpticalProperties
{
  public interface IOpticPropertyDefinition : IPropertyDefinition
  {
    /// <summary>Внутренние данные объекта.</summary>
    IOpticPropertyDefinitionData Data { get; }
  }
}
