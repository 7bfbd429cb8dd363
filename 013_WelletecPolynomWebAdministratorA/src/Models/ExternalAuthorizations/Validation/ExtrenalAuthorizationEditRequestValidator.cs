using FluentValidation;


namespace Welletec.Polynom.Web.Administrator.Api.Models.ExternalAuthorizations.Validation
{
    /// <summary>
    /// Класс валидации модели запроса <see cref="ExternalAuthorizationEditRequest"/>
    /// </summary>
    public class ExtrenalAuthorizationEditRequestValidator : AbstractValidator<ExternalAuthorizationEditRequest>
    {
        /// <summary>
        /// Класс валидации модели запроса <see cref="ExternalAuthorizationEditRequest"/>
        /// </summary>
        public ExtrenalAuthorizationEditRequestValidator()
        {
            // NotEmpty rejects a null, empty or whitespace-only session id, so a request without a
            // session fails before the Url is looked at.
            RuleFor(x => x.SessionId).NotEmpty();
            RuleFor(x => x.Url);
        }
    }
}
