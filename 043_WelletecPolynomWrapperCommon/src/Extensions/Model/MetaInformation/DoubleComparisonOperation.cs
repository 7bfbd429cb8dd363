/*
 * Members are declared out of order, but their values match NumericBasedComparisonOperation: Less
 * is 3, LessOrEqual 4, Greater 5 and GreaterOrEqual 6.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public enum DoubleComparisonOperation : uint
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
        NullValue = 1024,
        AnyValue = 1025
    }
}
