/*
 * Defines an exception type that passes its message straight to the WrappersException base and
 * adds no fields or logic.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.Exceptions
{
    public class CannotChangeTableSettingsIsOverriddenForCatalogException : WrappersException
    {
        public CannotChangeTableSettingsIsOverriddenForCatalogException(string message) : base(message)
        {
        }
    }
}
