using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Administrator.Api.Models.ExternalAuthorizations
{
    /// <summary>
    /// Запрос на изменение настроек SSL соединения
    /// </summary>
    public class SslConnectionEditRequest : WebApiRequest
    {
        /// <inheritdoc />
        public string? SessionId { get; set; }

        /// <summary>
        /// Путь до сертификата
        /// </summary>
        public string? CertificatePath { get; set; }

        /// <summary>
        /// Пароль от сертификата
        /// </summary>
        public string? CertificatePassphrase { get; set; }

        /// <summary>
        /// Самоподписанный ли сертификат
        /// </summary>
        public bool? IgnoreRemoteCertificateChainErrors { get; set; }

        /// <summary>
        /// Имя сервера для подключения SSL
        /// </summary>
        public string? ServerName { get; set; }
    }
}
