/*
 * Lists the same operations with the same numeric values as IntegerCompareOperation, for
 * conditions on numeric based properties.
 */
namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Compare operations
    /// </summary>
    public enum NumericBasedCompareOperation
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
        NullValue = 256,
        AnyValue = 257
    }
}
