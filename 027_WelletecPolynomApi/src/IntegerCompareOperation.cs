/*
 * Lists comparison operations for integer values, from equality and ordering to containment tests;
 * the null and any-value checks take values 256 and 257.
 */
namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Integer compare operation
    /// </summary>
    public enum IntegerCompareOperation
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
