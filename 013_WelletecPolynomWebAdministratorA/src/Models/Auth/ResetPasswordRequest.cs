using FluentValidation;
using System.Linq;

using Welletec.Polynom.Web.Api.RequestValidation;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Auth
{
    /// <summary>
    /// Запрос на сброс пароля администратора
    /// </summary>
    public class ResetPasswordRequest : BaseValidationModel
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
    /// Класс валидации модели запроса <see cref="ResetPasswordRequest"/>
    /// </summary>
    public class ResetPasswordRequestValidation : AbstractValidator<ResetPasswordRequest>
    {
        /// <summary>
        /// Класс валидации модели запроса <see cref="ResetPasswordRequest"/>
        /// </summary>
        public ResetPasswordRequestValidation()
        {
            // Login must be non-null and contain a non-whitespace character. The message is
            // attached only to the Must check, not to NotNull.
            RuleFor(e => e.Login)
                .NotNull()
                    .Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
                    .WithMessage(x => ErrorStrings.LoginCannotBeEmpty);

            // The new password is rejected only when it is null, empty or all whitespace. Spaces
            // around it are kept as part of the value.
            RuleFor(e => e.Password)
                .NotNull()
                    .Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
                    .WithMessage(x => ErrorStrings.PasswordCannotBeEmpty);

            // The confirmation is checked on its own, so an empty confirmation reports the
            // empty-password message even when Password is filled.
            RuleFor(e => e.ConfirmPassword)
                .NotNull()
                    .Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
                    .WithMessage(x => ErrorStrings.PasswordCannotBeEmpty);

            // Ordinal, case-sensitive equality means "Abc" and "abc" do not match. This rule runs
            // in addition to the empty checks above.
            RuleFor(e => e.Password)
                .Equal(e => e.ConfirmPassword)
                    .WithMessage(x => ErrorStrings.PasswordCannotBeEqual);
        }
    }
}
