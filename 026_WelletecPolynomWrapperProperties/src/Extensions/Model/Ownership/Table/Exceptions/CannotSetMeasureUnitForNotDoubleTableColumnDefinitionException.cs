/*
 * Defines an exception type; TableColumnDefinition throws it when a non-null measure unit is set
 * on a column whose property definition is not a double.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.Exceptions
{
    public class CannotSetMeasureUnitForNotDoubleTableColumnDefinitionException : WrappersException
    {
        public CannotSetMeasureUnitForNotDoubleTableColumnDefinitionException(string message) : base(message)
        {
        }
    }
}
