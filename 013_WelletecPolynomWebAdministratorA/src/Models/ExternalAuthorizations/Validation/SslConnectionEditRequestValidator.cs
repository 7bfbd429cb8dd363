using FluentValidation;


namespace Welletec.Polynom.Web.Administrator.Api.Models.ExternalAuthorizations.Validation
{
    /// <summary>
    /// Класс валидации модели запроса <see cref="SslConnectionEditRequest"/>
    /// </summary>
    public class SslConnectionEditRequestValidator : AbstractValidator<SslConnectionEditRequest>
    {
        /// <summary>
        /// Класс валидации модели запроса <see cref="SslConnectionEditRequest"/>
        /// </summary>
        public SslConnectionEditRequestValidator()
        {
            // NotEmpty rejects a null, empty or whitespace-only session id. The certificate and
            // server fields may be null, so each can be left unset.
            RuleFor(x => x.SessionId).NotEmpty();
            RuleFor(x => x.CertificatePassphrase);
            RuleFor(x => x.CertificatePath);
            RuleFor(x => x.IgnoreRemoteCertificateChainErrors);
            RuleFor(x => x.ServerName);
        }
    }
}
