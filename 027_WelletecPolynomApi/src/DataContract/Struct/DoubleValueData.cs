/*
 * Carries a numeric property value with bounds and a unit; DoubleValueMode supplies Mode values
 * taken from DoublePropertyMode.
 */
using System.Runtime.Serialization;

namespace Welletec.Polynom.Api.DataContract.Struct
{
    public struct DoubleValueData
    {
        public int Mode;
        public double Value;
        public double MinValue;
        public double MaxValue;
        public ApiObjectIdentifier MeasureUnitGuid;
    }

    /// <summary>
    /// The forms of <see cref="DoubleValueData.Mode"/>, numbered as <see cref="DoublePropertyMode"/>.
    /// </summary>
    public static class DoubleValueMode
    {
        public const int Simple = (int)DoublePropertyMode.Simple;
        /// <summary>
        /// Interval is the Range member and ToleranceInterval the NumberInRange member of
        /// DoublePropertyMode.
        /// </summary>
        public const int Interval = (int)DoublePropertyMode.Range;
        public const int Tolerance = (int)DoublePropertyMode.Tolerance;
        public const int ToleranceInterval = (int)DoublePropertyMode.NumberInRange;
    }
}
