/*
 * Operations for enumerated booleans: equality tests only, plus the null and any markers.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    public enum EnumBoolComparisonOperation : uint
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        NullValue = 1024,
        AnyValue = 1025
    }
}
