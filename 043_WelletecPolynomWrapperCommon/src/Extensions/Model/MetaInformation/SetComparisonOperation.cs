/*
 * Set comparison operations: equality and containment take 1 to 6, and the null and any markers
 * take 1024 and 1025.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public enum SetComparisonOperation : uint
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        Contains = 3,
        NotContains = 4,
        IsContained = 5,
        IsNotContained = 6,
        NullValue = 1024,
        AnyValue = 1025
    }
}
