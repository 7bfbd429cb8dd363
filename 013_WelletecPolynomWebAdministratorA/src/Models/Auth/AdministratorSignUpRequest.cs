/*
 * Carries the administrator sign-up data (token, login, password and its confirmation) and
 * validates it with FluentValidation. Login, password and confirmation must each be non-null and
 * not whitespace-only, and the password must match its confirmation.
 */
using FluentValidation;
using System.Linq;

using Welletec.Polynom.Web.Api.RequestValidation;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Auth
{
    /// <summary>
    /// Запрос на регистрацию администратора
    /// </summary>
    public class AdministratorSignUpRequest : BaseValidationModel
    {
        /// <summary>
        /// Токен
        /// </summary>
        public string Token { get; set; } = string.Empty;

        /// <summary>
        /// Логин администратора
        /// </summary>
        public string? Login { get; set; }

        /// <summary>
        /// Пароль администратора
        /// </summary>
        public string? Password { get; set; }

        /// <summary>
        /// Подтвержденный пароль администратора
        /// </summary>
        public string? ConfirmPassword { get; set; }
    }

    /// <summary>
    /// Класс валидации модели запроса <see cref="AdministratorSignUpRequest"/>
    /// </summary>
    public class AdministratorSignUpRequestValidation : AbstractValidator<AdministratorSignUpRequest>
    {
        /// <summary>
        /// Класс валидации модели запроса <see cref="AdministratorSignUpRequest"/>
        /// </summary>
        public AdministratorSignUpRequestValidation()
        {
            // There is no stop cascade here, so Must still runs after NotNull fails, and its own
            // null check keeps a null from throwing. An empty string fails, because All on no
            // characters returns true.
            RuleFor(e => e.Login)
                .NotNull()
                    .Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
                    .WithMessage(x => ErrorStrings.LoginCannotBeEmpty);

            // The same check as for login: a value of "   " fails with the password message, while
            // "a b" passes.
            RuleFor(e => e.Password)
                .NotNull()
                    .Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
                    .WithMessage(x => ErrorStrings.PasswordCannotBeEmpty);

            RuleFor(e => e.ConfirmPassword)
                .NotNull()
                    .Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
                    .WithMessage(x => ErrorStrings.PasswordCannotBeEmpty);

            // Runs independently of the checks above. Password "abc" with confirmation "abd" fails
            // with this message.
            RuleFor(e => e.Password).
                Equal(e => e.ConfirmPassword)
                    .WithMessage(x => ErrorStrings.PasswordCannotBeEqual);
        }
    }
}
