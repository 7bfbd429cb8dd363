/*
 * Defines an exception type that forwards its message to the WrappersException base constructor
 * and carries no further data of its own.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.Exceptions
{
    public class
        CannotCreateTableColumnDefinitionForNotOverriddenTableSettingsException : WrappersException
    {
        public CannotCreateTableColumnDefinitionForNotOverriddenTableSettingsException(string message)
            : base(message)
        {
        }
    }
}
