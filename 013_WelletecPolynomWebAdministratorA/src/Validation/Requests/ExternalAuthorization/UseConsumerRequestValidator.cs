/*
 * Validates a consumer configuration request by requiring a SessionId that is non-null and
 * contains a non-whitespace character.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;
using FluentValidation;
namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.ExternalAuthorization;

/// <summary>
/// Валидатор запроса на настройку consumer
/// </summary>
public class UseConsumerRequestValidator : AbstractValidator<IUseConsumerRequest>
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public UseConsumerRequestValidator()
    {
        // "" fails the Must check because All is true on an empty sequence, and null is reported
        // only by NotNull.
        RuleFor(x => x.SessionId)
            .NotNull()
            .Must(userName => userName == null || !userName.All(c => char.IsWhiteSpace(c)));

        RuleFor(x => x.UseServerForConsume);
    }
}
