/*
 * Rejects an administrator sign-in request whose password is null, empty or only whitespace; no
 * other field is checked.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Auth;

/// <summary>
/// Валидатор запроса на вход администратора в систему.
/// </summary>
public class AdministratorSignInRequestValidator : AbstractValidator<IAdministratorSignInRequest>
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public AdministratorSignInRequestValidator()
    {
        // WithMessage applies only to Must, so a null password gets the default NotNull text; the
        // null guard makes Must pass on null instead of calling All on it.
        RuleFor(e => e.Password).NotNull().Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
            .WithMessage(x => ErrorStrings.PasswordCannotBeEmpty);
    }
}
