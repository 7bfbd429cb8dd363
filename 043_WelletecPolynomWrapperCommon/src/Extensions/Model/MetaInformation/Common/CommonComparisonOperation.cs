/*
 * Lists the common comparison operations, using the default int underlying type rather than uint.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    public enum CommonComparisonOperation
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        NullValue = 1024,
        AnyValue = 1025
    }
}
