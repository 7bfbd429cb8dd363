/*
 * Declares a double property value that holds a format type, a measure unit and a separate
 * unmeasured counterpart, and that can be filled in one call through Init.
 */
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties
{
  public interface IDoublePropertyValue : IPropertyValue, IPropertyValueCommon, IDoubleValue
  {
    /// <summary>Внутренние данные объекта.</summary>
    IDoublePropertyValueData Data { get; }
    PropValueDoubleFormat FormatType { get; set; }
    IUnmeasuredDoublePropertyValue UnmeasuredDoublePropertyValue { get; }
    IMeasureUnit MeasureUnit { get; set; }
    /// <summary>
    /// Takes every number used by any of the four IDoublePropertyDefinition factories, and names
    /// the unit by identifier rather than as an IMeasureUnit.
    /// </summary>
    void Init(PropValueDoubleFormat formatType, double value, double minValue, double maxValue, double lowerTolerance, double upperTolerance, Engine.Common.Identificable.CoreObjectIdentifier measureUnitId);
  }
}
