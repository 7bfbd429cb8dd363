using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Auth
{
    public class StorageSignOutRequestValidator : AbstractValidator<IStorageSignOutRequest>
    {
        public StorageSignOutRequestValidator()
        {
            // A null SessionId is reported by NotNull, so the Must lambda lets null through; an
            // empty string passes All, so it fails as whitespace too.
            RuleFor(e => e.SessionId)
                .NotNull()
                .Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
                .WithMessage(_ => ErrorStrings.StorageIdCannotBeEmpty);
        }
    }
}
