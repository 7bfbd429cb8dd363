/*
 * Declares the data shape of a double property value, which pairs a settable measure unit with a
 * separate, settable unmeasured double value object.
 */
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Measurements;

namespace Welletec.Polynom.Wrapper.Properties {
  public interface IDoublePropertyValueData : IPropValueData {
    IMeasureUnitData MeasureUnit { get; set; }
    IUnmeasuredDoublePropertyValueData UnmeasuredDoublePropertyValue { get; set; }
  }
}
