/*
 * Operations for enumerated strings, numbered the same as EnumComparisonOperation: containment
 * takes 3 to 6, Iso13399 takes 13399, and the markers take 1024 and 1025.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    public enum EnumStringComparisonOperation : uint
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        Contains = 3,
        NotContains = 4,
        IsContained = 5,
        IsNotContained = 6,
        Iso13399 = 13399,//ISO 13399 filter upon a dictionary property.
        NullValue = 1024,
        AnyValue = 1025
    }
}
