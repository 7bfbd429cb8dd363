using FluentValidation;
using System.Linq;

using Welletec.Polynom.Web.Api.RequestValidation;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Auth
{
    /// <summary>
    /// Запрос на изменение данных администратора
    /// </summary>
    public class AuthorizationInfoRequest : BaseValidationModel
    {
        /// <summary>
        /// Идентификатор хранилища
        /// </summary>
        public string? Id { get; set; }

        /// <summary>
        /// Логин пользователя
        /// </summary>
        public string? UserName { get; set; }

        /// <summary>
        /// Пароль пользователя
        /// </summary>
        public string? Password { get; set; }

        /// <summary>
        /// Подтвержденный пароль пользователя
        /// </summary>
        public string? ConfirmPassword { get; set; }
    }

    /// <summary>
    /// Класс валидации модели запроса <see cref="AuthorizationInfoRequest"/>
    /// </summary>
    public class AuthorizationInfoRequestValidation : AbstractValidator<AuthorizationInfoRequest>
    {
        /// <summary>
        /// Класс валидации модели запроса <see cref="AuthorizationInfoRequest"/>
        /// </summary>
        public AuthorizationInfoRequestValidation()
        {
            // The storage id must hold at least one non-whitespace character. Whitespace-only or
            // empty ids fail with the storage-id message, and null also gets the default message.
            RuleFor(e => e.Id)
                .NotNull()
                    .Must(userName => !string.IsNullOrWhiteSpace(userName))
                    .WithMessage(x => ErrorStrings.StorageIdCannotBeEmpty);

            // The password needs at least one non-whitespace character. UserName has no rule here,
            // so any value, including null, is accepted.
            RuleFor(e => e.Password)
                .NotNull()
                    .Must(userName => !string.IsNullOrWhiteSpace(userName))
                    .WithMessage(x => ErrorStrings.PasswordCannotBeEmpty);

            // ConfirmPassword has no own empty-check, so it is validated only through this
            // ordinal, case-sensitive comparison with Password.
            RuleFor(e => e.Password).
                Equal(e => e.ConfirmPassword)
                    .WithMessage(x => ErrorStrings.PasswordCannotBeEqual);
        }
    }
}
