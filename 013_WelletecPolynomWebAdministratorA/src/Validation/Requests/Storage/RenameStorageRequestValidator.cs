/*
 * Rejects a storage rename request unless both the storage id and the new name are non-null and
 * contain at least one non-whitespace character. Each field reports a single localized message for
 * either failure.
 */
using System.Linq;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Storage
{
    /// <summary>
    /// Validator for a request that renames a storage.
    /// </summary>
    public class RenameStorageRequestValidator
       : AbstractValidator<IRenameStorageRequest>
    {

        /// <summary>
        /// Initializes a new instance of <see cref="RenameStorageRequestValidator"/>
        /// </summary>
        public RenameStorageRequestValidator()
        {
            // The Stop cascade ends the chain on a null id, so the Must lambda never calls All on
            // null. An empty string passes NotNull but fails Must, because All over no characters
            // is true; for example, "" and "  " both fail.
            RuleFor(e => e.StorageId).Cascade(CascadeMode.Stop).NotNull()
                .WithMessage(x => Localization.Resources.ErrorStrings.StorageIdCannotBeEmpty)
                .Must(storageId => !storageId.All(char.IsWhiteSpace))
                .WithMessage(x => Localization.Resources.ErrorStrings.StorageIdCannotBeEmpty);

            // The name uses the same two-step check, with both failures mapped to the storage-name
            // message, so callers see one message whether Name is null or blank.
            RuleFor(e => e.Name).Cascade(CascadeMode.Stop).NotNull()
               .WithMessage(x => Localization.Resources.ErrorStrings.StorageNameCannotBeEmpty)
               .Must(name => !name.All(char.IsWhiteSpace))
               .WithMessage(x => Localization.Resources.ErrorStrings.StorageNameCannotBeEmpty);
        }
    }
}
