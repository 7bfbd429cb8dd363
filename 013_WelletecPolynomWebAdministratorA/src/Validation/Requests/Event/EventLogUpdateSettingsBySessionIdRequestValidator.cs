/*
 * Requires the session id of a request that updates event settings to be non-null, non-empty and
 * not only whitespace.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Event;

/// <summary>
/// Валидатор запроса обновления настроек подсистемы событий.
/// </summary>
public class EventLogUpdateSettingsBySessionIdRequestValidator : AbstractValidator<IEventLogUpdateSettingsBySessionIdRequest>
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public EventLogUpdateSettingsBySessionIdRequestValidator()
    {
        // Both checks report default library text. An empty id fails because All over zero
        // characters is true.
        RuleFor(e => e.SessionId).NotNull().Must(userName => userName == null || !userName.All(char.IsWhiteSpace));
    }
}
