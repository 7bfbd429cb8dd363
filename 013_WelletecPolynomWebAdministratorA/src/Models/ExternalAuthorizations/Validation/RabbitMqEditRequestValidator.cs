using FluentValidation;


namespace Welletec.Polynom.Web.Administrator.Api.Models.ExternalAuthorizations.Validation
{
    /// <summary>
    /// Класс валидации модели запроса <see cref="RabbitMqEditRequest"/>
    /// </summary>
    public class RabbitMqEditRequestValidator : AbstractValidator<RabbitMqEditRequest>
    {
        /// <summary>
        /// Класс валидации модели запроса <see cref="RabbitMqEditRequest"/>
        /// </summary>
        public RabbitMqEditRequestValidator()
        {
            // NotEmpty rejects a null, empty or whitespace-only session id. Host, login, password
            // and virtual host may be null or empty.
            RuleFor(x => x.SessionId).NotEmpty();
            RuleFor(x => x.Host);
            RuleFor(x => x.Login);
            RuleFor(x => x.Password);
            RuleFor(x => x.VirtualHost);
        }
    }
}
