/*
 * Date comparison operations in which Greater is 3 and Less is 5, the reverse of the numeric
 * operation enums.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public enum DateTimeComparisonOperation : uint
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        Greater = 3,
        LessOrEqual = 4,
        Less = 5,
        GreaterOrEqual = 6,
        NullValue = 1024,
        AnyValue = 1025
    }
}
