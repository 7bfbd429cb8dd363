/*
 * Validates a RabbitMQ settings update by requiring a SessionId that is non-null and not blank.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;
using FluentValidation;
namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.ExternalAuthorization;

/// <summary>
/// Валидатор запроса на обновление настроек RabbitMQ
/// </summary>
public class RabbitMqUpdateRequestValidator : AbstractValidator<IRabbitMqUpdateRequest>
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public RabbitMqUpdateRequestValidator()
    {
        // This lambda also fails on null, so under the default cascade a null SessionId yields two
        // failures, one from NotNull and one from Must.
        RuleFor(x => x.SessionId)
            .NotNull()
            .Must(userName => userName != null && !userName.All(c => char.IsWhiteSpace(c)));

        RuleFor(x => x.Host);
        RuleFor(x => x.Login);
        RuleFor(x => x.Password);
        RuleFor(x => x.VirtualHost);
    }
}
