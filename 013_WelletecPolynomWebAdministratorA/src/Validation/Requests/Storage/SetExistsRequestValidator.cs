/*
 * Checks a request that assigns an existing catalog to a storage. It requires the storage id and
 * the initial catalog to be non-null and not blank, and attaches a localized message to each
 * failure.
 */
using System.Linq;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Storage
{
    /// <summary>
    /// Validator for a request that sets an existing catalog for a storage.
    /// </summary>
    public class SetExistsRequestValidator
       : AbstractValidator<ISetExistsRequest>
    {

        /// <summary>
        /// Initializes a new instance of <see cref="SetExistsRequestValidator"/>
        /// </summary>
        public SetExistsRequestValidator()
        {
            // The Stop cascade keeps the Must lambda from running on a null id. Blank strings such
            // as "" fail because All is true over an empty sequence.
            RuleFor(e => e.StorageId).Cascade(CascadeMode.Stop).NotNull()
              .WithMessage(x => Localization.Resources.ErrorStrings.StorageIdCannotBeEmpty)
              .Must(storageId => !storageId.All(char.IsWhiteSpace))
              .WithMessage(x => Localization.Resources.ErrorStrings.StorageIdCannotBeEmpty);

            // Unlike the id rule, these messages are passed as strings rather than lambdas, so the
            // resource text is read once when the validator is constructed instead of on each
            // failure.
            RuleFor(e => e.InitialCatalog).Cascade(CascadeMode.Stop).NotNull()
                .WithMessage(Localization.Resources.ErrorStrings.InitialCatalogConnotBeEmpty)
                .Must(initialCatalog => !initialCatalog.All(char.IsWhiteSpace))
                .WithMessage(Localization.Resources.ErrorStrings.InitialCatalogConnotBeEmpty);
        }
    }
}
