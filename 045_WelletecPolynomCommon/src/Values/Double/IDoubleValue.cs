/*
 * Number value. Kind selects a simple, range, tolerance or number-in-range form, and min, max, the
 * two tolerances and a measure unit object id sit alongside.
 */
using System;

namespace Welletec.Polynom.Common.Values.Double
{
    public enum DoubleValueKind
    {
        Simple = 0x00,
        Range = 0x01,
        Tolerance = 0x02,
        NumberInRange = 0x03
    }

    public interface IDoubleValue : IAbstractValue, IComparable
    {
        DoubleValueKind Kind { get; }

        double Value { get; }

        double MinValue { get; }

        double MaxValue { get; }

        double LowerTolerance { get; }

        double UpperTolerance { get; }

        Int32 MeasureUnitObjectId { get; }
    }
}
