/*
 * Validates a password and its confirmation. The password must not be null or blank and must equal
 * the confirmation, which has no check of its own.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Auth;

/// <summary>
/// Валидатор запроса на добавление администратора в систему.
/// </summary>
public class AuthorizationInfoRequestValidator : AbstractValidator<IAuthorizationInfoRequest>
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public AuthorizationInfoRequestValidator()
    {
        RuleFor(e => e.Password).NotNull().Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
            .WithMessage(x => ErrorStrings.PasswordCannotBeEmpty);

        // A null confirmation against a non-null password fails only here.
        RuleFor(e => e.Password).Equal(e => e.ConfirmPassword).WithMessage(x => ErrorStrings.PasswordCannotBeEqual);
    }
}
