using System.Runtime.Serialization;

namespace Welletec.Polynom.Api.DataContract.Struct
{
    /// <summary>
    /// Numeric value with an optional range and measure unit reference.
    /// </summary>
    public struct DoubleValueData
    {
        public int Mode;
        public double Value;
        public double MinValue;
        public double MaxValue;
        public ApiObjectIdentifier MeasureUnitGuid;
    }
}
