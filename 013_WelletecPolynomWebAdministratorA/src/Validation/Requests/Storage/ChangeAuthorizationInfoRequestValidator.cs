/*
 * Validates a request to change a storage's login credentials. StorageId and Password must each be
 * non-null and not made only of whitespace, and Password must equal ConfirmPassword.
 */
using System.Linq;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Core;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Storage
{
    /// <summary>
    /// Валидатор запросов на изменение реквизитов базы для входа в систему.
    /// </summary>
    public class ChangeAuthorizationInfoRequestValidator : AbstractValidator<IChangeAuthorizationInfoRequest>
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public ChangeAuthorizationInfoRequestValidator()
        {
            // Cascade Stop skips Must after NotNull fails, so the lambda never sees null. All on
            // an empty string returns true, so both "" and "   " fail.
            RuleFor(e => e.StorageId)
                .Cascade(CascadeMode.Stop)
                .NotNull().WithMessage(ErrorStrings.StorageIdCannotBeEmpty)
                .WithMessage(ErrorStrings.StorageIdCannotBeEmpty)
                .Must(userName => !userName.All(char.IsWhiteSpace)).WithMessage(ErrorStrings.StorageIdCannotBeEmpty);

            RuleFor(e => e.Password)
                .Cascade(CascadeMode.Stop)
                .NotNull().WithMessage(ErrorStrings.PasswordCannotBeEmpty)
                .WithMessage(ErrorStrings.PasswordCannotBeEmpty)
                .Must(password => !password.All(char.IsWhiteSpace)).WithMessage(ErrorStrings.PasswordCannotBeEmpty);

            // A separate rule, so it runs even when the Password chain above failed. If both
            // values are null they compare equal and this rule passes.
            RuleFor(e => e.Password).Equal(e => e.ConfirmPassword).WithMessage(ErrorStrings.PasswordCannotBeEqual);
        }
    }
}
