/*
 * Validates an external authorization settings update: SessionId must be non-null and not blank,
 * and Url must be a bare server address checked by a regular expression.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;
using FluentValidation;
using System.Text.RegularExpressions;
namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.ExternalAuthorization;

/// <summary>
/// Валидатор запроса на обновление настроек внешней авторизации
/// </summary>
public class ExternalAuthorizationUpdateRequestValidator : AbstractValidator<IExternalAuthorizationUpdateRequest>
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public ExternalAuthorizationUpdateRequestValidator()
    {
        RuleFor(x => x.SessionId)
            .NotNull()
            .Must(userName => userName == null || !userName.All(c => char.IsWhiteSpace(c)));

        RuleFor(x => x.Url)
            .NotNull()
            .NotEmpty()
            .Must(url =>
            {
                // An absent or null wrapped value fails here, so the regex never receives null.
                if (!url.HasValue || url.Value == null)
                    return false;

                return Regex.IsMatch(
                    input: url.Value,
                    pattern: @"^https?://[A-Za-z0-9.-]+(?::[0-9]+)?(?:/)?$"
                );
            })
            .WithMessage("Адрес сервера не должен содержать путь (например, /v1/api), query параметры (например, ?test=1). Укажите только протокол (http://, https://), IP/домен и порт.");

        RuleFor(x => x.Usage);
    }
}
