using FluentValidation;


namespace Welletec.Polynom.Web.Administrator.Api.Models.ExternalAuthorizations.Validation
{
    /// <summary>
    /// Класс валидации модели запроса <see cref="ExternalAuthorizationUsageRequest"/>
    /// </summary>
    public class ExternalAuthorizationUsageRequestValidator : AbstractValidator<ExternalAuthorizationUsageRequest>
    {
        /// <summary>
        /// Класс валидации модели запроса <see cref="ExternalAuthorizationUsageRequest"/>
        /// </summary>
        public ExternalAuthorizationUsageRequestValidator()
        {
            // NotEmpty rejects a null, empty or whitespace-only session id. Usage is a
            // non-nullable bool, so a missing value binds as false.
            RuleFor(x => x.SessionId).NotEmpty();
            RuleFor(x => x.Usage);
        }
    }
}
