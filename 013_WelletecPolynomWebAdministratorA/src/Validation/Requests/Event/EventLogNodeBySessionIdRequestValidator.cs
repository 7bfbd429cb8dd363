/*
 * Checks that a request for the event list carries a SessionId that is non-null, non-empty and not
 * all whitespace.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using FluentValidation;
namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Event;
/// <summary>
/// Валидатор запроса списка событий без пути
/// </summary>
public class EventLogNodeBySessionIdRequestValidator : AbstractValidator<IEventLogNodeBySessionIdRequest>
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public EventLogNodeBySessionIdRequestValidator()
    {
        // An empty string fails because All over zero characters returns true.
        RuleFor(e => e.SessionId)
            .NotNull()
            .Must(userName => userName == null || !userName.All(c => char.IsWhiteSpace(c)));
    }
}
