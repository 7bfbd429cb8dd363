/*
 * Integer comparison operations; values 1 to 10 match DoubleComparisonOperation, and values 11 to
 * 15 add between, bitwise-and and equal-or-null tests.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public enum IntegerComparisonOperation : uint
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        Greater = 5,
        LessOrEqual = 4,
        Less = 3,
        GreaterOrEqual = 6,
        Contains = 7,
        NotContains = 8,
        IsContained = 9,
        IsNotContained = 10,
        // Operations the properties wrapper's integer search uses.
        IntBetween = 11,
        IntInclusiveBetween = 12,
        /// <summary>
        /// IntBinaryAndEqualsZero (13) and IntBinaryAndNotEqualsZero (14) form a pair of opposite
        /// tests.
        /// </summary>
        IntBinaryAndEqualsZero = 13,
        IntBinaryAndNotEqualsZero = 14,
        IntEqualOrNull = 15,
        NullValue = 1024,
        AnyValue = 1025
    }
}
