/*
 * Rejects a storage sign-in request when the storage id, user name or password is null, empty or
 * only whitespace. Each field has its own message, and the rules are independent, so every blank
 * field is reported.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Auth;

/// <summary>
/// Валидатор запроса авторизации в хранилище.
/// </summary>
public class StorageSignInRequestValidator : AbstractValidator<IStorageSignInRequest>
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public StorageSignInRequestValidator()
    {
        // An empty string fails too, since All over zero characters is true. A null value gets the
        // default NotNull text, not the custom message.
        RuleFor(e => e.StorageId).NotNull().Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
            .WithMessage(x => ErrorStrings.StorageIdCannotBeEmpty);

        RuleFor(e => e.UserName).NotNull().Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
            .WithMessage(x => ErrorStrings.UserNameIsEmpty);

        RuleFor(e => e.Password).NotNull().Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
            .WithMessage(x => ErrorStrings.PasswordCannotBeEmpty);
    }
}
