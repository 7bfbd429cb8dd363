using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Event;

/// <summary>
/// Валидатор запроса получения изменений в сессии хранилища.
/// </summary>
public class IdentifiableObjectBySessionRequestValidator : AbstractValidator<IIdentifierBySessionRequest>
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public IdentifiableObjectBySessionRequestValidator()
    {
        // The session id is rejected when it is null, empty or made only of whitespace.
        RuleFor(e => e.SessionId).Cascade(CascadeMode.Stop).NotNull().Must(sessionId => !sessionId.All(char.IsWhiteSpace));
    }
}
