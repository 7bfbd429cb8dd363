using System.Linq;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Storage
{
    /// <summary>
    /// Validator for a request that recreates a storage.
    /// </summary>
    public class RecreateBlankRequestValidator
       : AbstractValidator<IRecreateBlankRequest>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="RecreateBlankRequestValidator"/>
        /// </summary>
        public RecreateBlankRequestValidator()
        {
            // Stop cascade keeps the whitespace check from running on null. Only the whitespace
            // check carries the localized message, so a null identifier reports the default
            // NotNull text; an empty string passes All and fails.
            RuleFor(e => e.StorageId).Cascade(CascadeMode.Stop).NotNull()
                .Must(userName => !userName.All(char.IsWhiteSpace))
                .WithMessage(x => Localization.Resources.ErrorStrings.StorageIdCannotBeEmpty);
        }
    }
}
