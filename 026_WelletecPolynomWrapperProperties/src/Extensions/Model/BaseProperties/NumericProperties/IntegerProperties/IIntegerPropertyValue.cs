/*
 * Declares an integer property value that combines the property-value interfaces with
 * IIntegerValue and exposes its internal data and a settable int Value.
 */
using Welletec.Polynom.Common.Values.Integer;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.IntegerProperties
{
  public interface IIntegerPropertyValue : IPropertyValue, IPropertyValueCommon, IIntegerValue
  {
    /// <summary>Внутренние данные объекта.</summary>
    IIntegerPropertyValueData Data { get; }
    int Value { get; set; }
  }
}
