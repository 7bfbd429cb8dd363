/*
 * Table comparison operations, in which only None is defined.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public enum TableComparisonOperation : uint
    {
        None = 0,
    }
}
