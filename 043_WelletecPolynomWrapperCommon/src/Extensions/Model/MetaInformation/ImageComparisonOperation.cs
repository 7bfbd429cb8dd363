/*
 * Lists the comparison operations for image values: equality tests plus the null and any markers.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public enum ImageComparisonOperation : uint
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        NullValue = 1024,
        AnyValue = 1025
    }
}
