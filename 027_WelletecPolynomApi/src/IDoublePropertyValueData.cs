/*
 * Declares read-only floating-point value data that carries a central value, range bounds,
 * tolerances, a mode and an optional measure unit in one record.
 */
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Double;

namespace Welletec.Polynom.Api;

public interface IDoublePropertyValueData : IPropertyValueData, Common.Values.Double.IDoubleValue
{
    double Value { get; }
    double MinValue { get; }
    double MaxValue { get; }
    double LowerTolerance { get; }
    double UpperTolerance { get; }
    DoublePropertyMode Mode { get; }
    IMeasureUnit? MeasureUnit { get; }
}
