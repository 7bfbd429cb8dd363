/*
 * Lists comparison operations for image values: equality, inequality, and null or any-value
 * checks.
 */
namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Compare operations
    /// </summary>
    public enum ImageCompareOperation
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        NullValue = 256,
        AnyValue = 257
    }
}
