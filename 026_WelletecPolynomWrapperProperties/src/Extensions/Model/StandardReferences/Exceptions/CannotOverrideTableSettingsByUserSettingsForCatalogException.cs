/*
 * Message-only WrappersException subtype, so callers can catch on its own the case where a
 * catalog's table settings cannot be overridden by user settings.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.Exceptions
{
    public class CannotOverrideTableSettingsByUserSettingsForCatalogException : WrappersException
    {
        public CannotOverrideTableSettingsByUserSettingsForCatalogException(string message)
            : base(message)
        {
        }
    }
}
