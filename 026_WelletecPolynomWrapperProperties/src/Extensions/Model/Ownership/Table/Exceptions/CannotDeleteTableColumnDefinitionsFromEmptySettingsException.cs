/*
 * Defines an exception type; TableSettings.RemoveTableColumnDefinition throws it when the settings
 * hold no column definitions at all.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.Exceptions
{
    public class CannotDeleteTableColumnDefinitionsFromEmptySettingsException : WrappersException
    {
        public CannotDeleteTableColumnDefinitionsFromEmptySettingsException(string message) : base(message)
        {
        }
    }
}
