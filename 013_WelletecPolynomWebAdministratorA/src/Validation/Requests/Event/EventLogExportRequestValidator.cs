/*
 * Validates an event export request: SessionId must be non-null and not blank, and All must be
 * present.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using FluentValidation;
namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Event;
/// <summary>
/// Валидатор запроса на экспорт событий
/// </summary>
public class EventLogExportRequestValidator : AbstractValidator<IEventLogExportRequest>
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public EventLogExportRequestValidator()
    {
        // Null is left to NotNull. The Must lambda returns true for it, so only one failure is
        // reported.
        RuleFor(e => e.SessionId)
            .NotNull()
            .Must(userName => userName == null || !userName.All(c => char.IsWhiteSpace(c)));
        RuleFor(e => e.All)
            .NotNull();
    }
}
