/*
 * Operations for enumerated doubles; values 1 to 10 match DoubleComparisonOperation, and values 11
 * to 16 add the Compare operations that appear only in this enum.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    public enum EnumDoubleComparisonOperation : uint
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
        // Operations the properties wrapper's enumerated-double search uses.
        CompareSupInf = 11,
        CompareSupIncInf = 12,
        CompareEqNot = 13,
        CompareNot = 14,
        CompareNotEq = 15,
        CompareEqup = 16,
        NullValue = 1024,
        AnyValue = 1025
    }
}
