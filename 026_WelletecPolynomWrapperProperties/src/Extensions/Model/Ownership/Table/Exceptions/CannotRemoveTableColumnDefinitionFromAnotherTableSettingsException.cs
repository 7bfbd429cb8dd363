/*
 * Defines an exception type; TableSettings.RemoveTableColumnDefinition throws it when the given
 * column is not in that settings' column collection.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.Exceptions
{
    public class CannotRemoveTableColumnDefinitionFromAnotherTableSettingsException : WrappersException
    {
        public CannotRemoveTableColumnDefinitionFromAnotherTableSettingsException(string message) : base(message)
        {
        }
    }
}
