/*
 * Defines an exception type; UserTableSettings throws it when removing a column would leave its
 * settings with no columns.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.Exceptions
{
    public class CannotDeleteLastTableColumnDefinitionsFromUserSettingsException : WrappersException
    {
        public CannotDeleteLastTableColumnDefinitionsFromUserSettingsException(string message)
            : base(message)
        {
        }
    }
}
