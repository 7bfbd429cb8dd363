using FluentValidation;
using System.Linq;

using Welletec.Polynom.Web.Api.RequestValidation;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Auth
{
    /// <summary>
    /// Запрос на авторизацию администратора
    /// </summary>
    public class AdministratorSignInRequest : BaseValidationModel
    {
        /// <summary>
        /// Логин администратора
        /// </summary>
        public string? Login { get; set; }

        /// <summary>
        /// Пароль администратора
        /// </summary>
        public string? Password { get; set; }
    }

    /// <summary>
    /// Класс валидации модели запроса <see cref="AdministratorSignInRequest"/>
    /// </summary>
    public class AdministratorSignInRequestValidation : AbstractValidator<AdministratorSignInRequest>
    {
        /// <summary>
        /// Класс валидации модели запроса <see cref="AdministratorSignInRequest"/>
        /// </summary>
        public AdministratorSignInRequestValidation()
        {
            // WithMessage applies only to the Must check, so a null login gets the default NotNull
            // message. All is true for an empty string, so "" and "   " fail, but " a" passes.
            RuleFor(e => e.Login)
                .Cascade(CascadeMode.Stop)
                .NotNull()
                    .Must(userName => !userName.All(char.IsWhiteSpace))
                    .WithMessage(x => ErrorStrings.LoginCannotBeEmpty);

            // Password follows the same rule as login: only null, empty or whitespace-only values
            // are rejected. Leading or trailing spaces are kept and allowed.
            RuleFor(e => e.Password)
                .Cascade(CascadeMode.Stop)
                .NotNull()
                    .Must(userName => !userName.All(char.IsWhiteSpace))
                    .WithMessage(x => ErrorStrings.PasswordCannotBeEmpty);

        }
    }
}
