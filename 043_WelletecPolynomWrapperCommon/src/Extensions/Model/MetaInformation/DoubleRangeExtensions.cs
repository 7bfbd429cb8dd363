using Welletec.Polynom.Common.Values.Double;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    /// <summary>
    /// Range tests DoublePropertyValueProxy.Suited uses for Contains with and without PartialEntry.
    /// </summary>
    internal static class DoubleRangeExtensions
    {
        public static bool HasIntersection(this DoubleRange range, DoubleRange other) => range.Low <= other.High && other.Low <= range.High;

        public static bool CompletelyContains(this DoubleRange range, DoubleRange other) => range.Low <= other.Low && other.High <= range.High;
    }
}
