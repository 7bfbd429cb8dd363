using FluentValidation;


namespace Welletec.Polynom.Web.Administrator.Api.Models.ExternalAuthorizations.Validation
{
    /// <summary>
    /// Класс валидации модели запроса <see cref="RabbitMqUseSslRequest"/>
    /// </summary>
    public class RabbitMqUseSslRequestValidator : AbstractValidator<RabbitMqUseSslRequest>
    {
        /// <summary>
        /// Класс валидации модели запроса <see cref="RabbitMqUseSslRequest"/>
        /// </summary>
        public RabbitMqUseSslRequestValidator()
        {
            // NotEmpty rejects a null, empty or whitespace-only session id. UseSsl is a
            // non-nullable bool, so it defaults to false.
            RuleFor(x => x.SessionId).NotEmpty();
            RuleFor(x => x.UseSsl);
        }
    }
}
