/*
 * Validates a get-session-by-id request: StorageId and SessionId must both be non-null and not
 * blank.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Session;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;
namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Session;

/// <summary>
/// Валидатор запроса сессии по идентификатору
/// </summary>
public class SessionQueryParamsRequestValidator : AbstractValidator<IGetByIdSessionRequest>
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public SessionQueryParamsRequestValidator()
    {
        // WithMessage replaces only the Must failure text with the localized ErrorStrings entry.
        // Under the default cascade, a null StorageId fails both NotNull, with its default
        // message, and Must.
        RuleFor(e => e.StorageId)
            .NotNull()
            .Must(userName => userName != null && !userName.All(c => char.IsWhiteSpace(c)))
            .WithMessage(x => ErrorStrings.StorageIdCannotBeEmpty);

        RuleFor(x => x.SessionId)
            .NotNull()
            .Must(userName => userName != null && !userName.All(c => char.IsWhiteSpace(c)));
    }
}
