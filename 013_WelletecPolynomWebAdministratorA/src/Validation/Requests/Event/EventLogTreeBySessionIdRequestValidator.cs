/*
 * Requires the session id of an event-tree request to be non-null and not blank. No message is
 * set, so failures use the library's default text.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Event;

/// <summary>
/// Валидатор запроса извлечения дерева событий.
/// </summary>
public class EventLogTreeBySessionIdRequestValidator : AbstractValidator<IEventLogTreeBySessionIdRequest>
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public EventLogTreeBySessionIdRequestValidator()
    {
        // The null guard stops All from running on null after NotNull has already failed.
        RuleFor(e => e.SessionId).NotNull().Must(userName => userName == null || !userName.All(char.IsWhiteSpace));
    }
}
