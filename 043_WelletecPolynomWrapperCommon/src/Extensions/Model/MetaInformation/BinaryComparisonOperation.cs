/*
 * Lists the comparison operations for binary values, with NullValue and AnyValue at 1024 and 1025.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public enum BinaryComparisonOperation : uint
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        NullValue = 1024,
        AnyValue = 1025
    }
}
