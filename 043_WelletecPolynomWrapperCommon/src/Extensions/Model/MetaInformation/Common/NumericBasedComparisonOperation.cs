/*
 * Numeric comparison operations with an int base: Less to GreaterOrEqual take 3 to 6, the
 * containment operations take 7 to 10, and the null and any markers take 1024 and 1025.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    public enum NumericBasedComparisonOperation
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        Less = 3,
        LessOrEqual = 4,
        Greater = 5,
        GreaterOrEqual = 6,
        Contains = 7,
        NotContains = 8,
        IsContained = 9,
        IsNotContained = 10,
        NullValue = 1024,
        AnyValue = 1025
    }
}
