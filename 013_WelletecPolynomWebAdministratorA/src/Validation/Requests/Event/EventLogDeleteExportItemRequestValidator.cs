/*
 * Rejects an event export file deletion request unless SessionId and Name are both non-null and
 * hold a non-whitespace character.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using FluentValidation;
namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Event;
/// <summary>
/// Валидатор запроса на удаление файла экспорта событий
/// </summary>
public class EventLogDeleteExportItemRequestValidator : AbstractValidator<IEventLogDeleteExportItemRequest>
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public EventLogDeleteExportItemRequestValidator()
    {
        // Null passes the Must lambda, so only NotNull reports it. An empty string fails because
        // All over no characters is true.
        RuleFor(e => e.SessionId)
            .NotNull()
            .Must(userName => userName == null || !userName.All(c => char.IsWhiteSpace(c)));

        RuleFor(e => e.Name)
            .NotNull()
            .Must(userName => userName == null || !userName.All(c => char.IsWhiteSpace(c)));
    }
}
