/*
 * A plain mutable struct that holds one double value together with its minimum, maximum, lower and
 * upper tolerances, a value kind and an optional measure-unit identifier; the constructor copies
 * each argument into its field.
 */
namespace Welletec.Polynom.Common.Values.Double
{
    /// <summary>
    /// Вспомогательная структура для хранения формульного значения double
    /// </summary>
    public struct DoubleFormulaValue
    {
        public DoubleValueKind PropValueDoubleFormat;
        public double Value, MaxValue, MinValue, LowerTolerance, UpperTolerance;
        /// <summary>
        /// Null means no unit is attached.
        /// </summary>
        public MeasureUnitObjectIdentifier? MeasureUnitId;

        /// <summary>
        /// Arguments come minimum before maximum, the reverse of the field order above.
        /// </summary>
        public DoubleFormulaValue(DoubleValueKind propValueDoubleFormat, double value, double minValue, double maxValue, double lowerTolerance, double upperTolerance, MeasureUnitObjectIdentifier? objectIdentifier)
        {
            PropValueDoubleFormat = propValueDoubleFormat;
            Value = value;
            MaxValue = maxValue;
            MinValue = minValue;
            LowerTolerance = lowerTolerance;
            UpperTolerance = upperTolerance;
            MeasureUnitId = objectIdentifier;
        }
    }
}
