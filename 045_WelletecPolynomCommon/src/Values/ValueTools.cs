using Welletec.Polynom.Common.Values.Boolean;
using Welletec.Polynom.Common.Values.Color;
using Welletec.Polynom.Common.Values.DateTime;
using Welletec.Polynom.Common.Values.Double;

namespace Welletec.Polynom.Common.Values.Boolean
{
    public static class BooleanValueTools
    {
        public static bool Equal(IBooleanValue left, IBooleanValue right) => left.Value == right.Value;

        /// <summary>false sorts before true.</summary>
        public static int Compare(IBooleanValue left, IBooleanValue right) => left.Value.CompareTo(right.Value);

        public static byte[] GetBytes(IBooleanValue booleanValue) => BitConverter.GetBytes(booleanValue.Value);
    }
}

namespace Welletec.Polynom.Common.Values.Color
{
    public static class ColorValueTools
    {
        public static bool Equal(IColorValue left, IColorValue right) => left.Color.ToArgb() == right.Color.ToArgb();

        public static int Compare(IColorValue left, IColorValue right) => left.Color.ToArgb().CompareTo(right.Color.ToArgb());

        public static byte[] GetBytes(IColorValue colorValue) => BitConverter.GetBytes(colorValue.Color.ToArgb());
    }
}

namespace Welletec.Polynom.Common.Values.DateTime
{
    public static class DateTimeValueTools
    {
        /// <summary>Without UseTime only the date counts.</summary>
        private static System.DateTime Significant(IDateTimeValue value) => value.UseTime ? value.Value : value.Value.Date;

        public static bool Equal(IDateTimeValue left, IDateTimeValue right) => Significant(left) == Significant(right);

        public static int Compare(IDateTimeValue left, IDateTimeValue right) => Significant(left).CompareTo(Significant(right));

        public static byte[] GetBytes(IDateTimeValue dateTimeValue) => BitConverter.GetBytes(Significant(dateTimeValue).Ticks);
    }
}

namespace Welletec.Polynom.Common.Values.Double
{
    /// <summary>
    /// The interval a double value covers.
    /// </summary>
    public readonly struct DoubleRange
    {
        public DoubleRange(double low, double high)
        {
            Low = low;
            High = high;
        }

        public double Low { get; }

        public double High { get; }
    }

    public static class DoubleValueTools
    {
        private static bool HasBounds(IDoubleValue value) => value.Kind is DoubleValueKind.Range or DoubleValueKind.NumberInRange;

        /// <summary>
        /// A range covers MinValue..MaxValue; a tolerance adds its signed lower and upper
        /// deviations to the value; a simple value covers itself.
        /// </summary>
        public static DoubleRange GetRange(IDoubleValue value) => value.Kind switch
        {
            DoubleValueKind.Range or DoubleValueKind.NumberInRange => new DoubleRange(value.MinValue, value.MaxValue),
            DoubleValueKind.Tolerance => new DoubleRange(value.Value + value.LowerTolerance, value.Value + value.UpperTolerance),
            _ => new DoubleRange(value.Value, value.Value)
        };

        /// <summary>The stored bound where the kind has bounds, else the value itself.</summary>
        public static double GetMinValue(this IDoubleValue value, double bound) => HasBounds(value) ? bound : value.Value;

        public static double GetMaxValue(this IDoubleValue value, double bound) => HasBounds(value) ? bound : value.Value;

        /// <summary>The stored deviation for a tolerance, else none.</summary>
        public static double GetLowerTolerance(this IDoubleValue value, double tolerance) => value.Kind == DoubleValueKind.Tolerance ? tolerance : 0d;

        public static double GetUpperTolerance(this IDoubleValue value, double tolerance) => value.Kind == DoubleValueKind.Tolerance ? tolerance : 0d;

        public static bool Equal(IDoubleValue left, IDoubleValue right)
        {
            if (left.Kind != right.Kind)
                return false;
            var l = GetRange(left);
            var r = GetRange(right);
            return l.Low == r.Low && l.High == r.High && (left.Kind == DoubleValueKind.Range || left.Value == right.Value);
        }

        /// <summary>By the lower edge, then the upper edge, then the value.</summary>
        public static int Compare(IDoubleValue left, IDoubleValue right)
        {
            var l = GetRange(left);
            var r = GetRange(right);
            var result = l.Low.CompareTo(r.Low);
            if (result == 0)
                result = l.High.CompareTo(r.High);
            return result != 0 ? result : left.Value.CompareTo(right.Value);
        }

        public static byte[] GetBytes(this IDoubleValue value)
        {
            var range = GetRange(value);
            return new[] { (byte)value.Kind }
                .Concat(BitConverter.GetBytes(value.Value))
                .Concat(BitConverter.GetBytes(range.Low))
                .Concat(BitConverter.GetBytes(range.High))
                .Concat(BitConverter.GetBytes(value.MeasureUnitObjectId))
                .ToArray();
        }
    }
}
