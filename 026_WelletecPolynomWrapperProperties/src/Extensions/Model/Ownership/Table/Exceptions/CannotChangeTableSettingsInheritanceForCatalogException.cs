/*
 * Defines an exception type that hands its message to the WrappersException base and adds no state
 * or behaviour of its own.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.Exceptions
{
    public class CannotChangeTableSettingsInheritanceForCatalogException : WrappersException
    {
        public CannotChangeTableSettingsInheritanceForCatalogException(string message) : base(message)
        {
        }
    }
}
