/*
 * Accepts a request for an event export file only when SessionId and Name are non-null and not
 * made solely of whitespace.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using FluentValidation;
namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Event;
/// <summary>
/// Валидатор запроса файла экспорта событий
/// </summary>
public class EventLogExportFileRequestValidator : AbstractValidator<IEventLogExportFileRequest>
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public EventLogExportFileRequestValidator()
    {
        RuleFor(e => e.SessionId)
            .NotNull()
            .Must(userName => userName == null || !userName.All(c => char.IsWhiteSpace(c)));

        // Examples for either field: "" and "  " fail the Must check, while " a " passes because
        // one character is not whitespace.
        RuleFor(e => e.Name)
            .NotNull()
            .Must(userName => userName == null || !userName.All(c => char.IsWhiteSpace(c)));
    }
}
