/*
 * Validates a consumer refresh request by requiring a SessionId that is non-null and not empty or
 * whitespace-only.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;
using FluentValidation;
namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.ExternalAuthorization;

/// <summary>
/// Валидатор запроса на обновление consumer
/// </summary>
public class RefreshConsumerRequestValidator : AbstractValidator<IRefreshConsumerRequest>
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public RefreshConsumerRequestValidator()
    {
        // The Must lambda lets null through, so NotNull reports it once.
        RuleFor(x => x.SessionId)
            .NotNull()
            .Must(userName => userName == null || !userName.All(c => char.IsWhiteSpace(c)));
    }
}
