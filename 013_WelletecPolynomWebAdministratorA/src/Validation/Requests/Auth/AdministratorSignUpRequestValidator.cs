/*
 * Checks an administrator sign-up request. The password must meet a strength policy, the
 * confirmation must not be blank, and the two must be equal. The three rules run independently, so
 * one request can collect several errors.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Auth;

/// <summary>
/// Валидатор запроса на регистрацию администратора в системе.
/// </summary>
public class AdministratorSignUpRequestValidator : AbstractValidator<IAdministratorSignUpRequest>
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public AdministratorSignUpRequestValidator()
    {
        // Cascade Stop ends the chain at the first failing check, so null never reaches
        // MinimumLength or the regexes. Each check reports the same message. For example,
        // "Passw0rd!" passes: it has nine characters, an upper-case letter, a lower-case letter, a
        // digit and "!".
        RuleFor(e => e.Password)
            .Cascade(CascadeMode.Stop)
            .NotNull().WithMessage(ErrorStrings.PasswordIsInvalid)
            .NotEmpty().WithMessage(ErrorStrings.PasswordIsInvalid)
            .MinimumLength(8).WithMessage(ErrorStrings.PasswordIsInvalid)
            .Matches(@"[A-Z]+").WithMessage(ErrorStrings.PasswordIsInvalid)
            .Matches(@"[a-z]+").WithMessage(ErrorStrings.PasswordIsInvalid)
            .Matches(@"[0-9]+").WithMessage(ErrorStrings.PasswordIsInvalid)
            .Matches(@"[\~\!\?\@\#\$\%\^\&\*_\-\+\(\)\[\]\{\}\>\<\/\\\|\'\.\,\:\;]+")
            .WithMessage(ErrorStrings.PasswordIsInvalid);

        RuleFor(e => e.ConfirmPassword).NotNull().Must(e => e == null || !e.All(char.IsWhiteSpace))
            .WithMessage(x => ErrorStrings.PasswordCannotBeEmpty);

        // Fails whenever the two values differ, even if the password already failed the policy
        // above.
        RuleFor(e => e.Password).Equal(e => e.ConfirmPassword).WithMessage(x => ErrorStrings.PasswordCannotBeEqual);
    }
}
