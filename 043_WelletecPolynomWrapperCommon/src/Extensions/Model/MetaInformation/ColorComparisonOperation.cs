/*
 * Lists the comparison operations for colour values: equality tests plus null and any markers.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public enum ColorComparisonOperation : uint
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        NullValue = 1024,
        AnyValue = 1025
    }
}
