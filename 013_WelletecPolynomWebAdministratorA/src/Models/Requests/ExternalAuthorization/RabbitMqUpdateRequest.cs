/*
 * Request model for updating message-broker connection settings within a session. Besides the
 * plain nullable session id, all nine settings are wrapped in `Optional` around a nullable value:
 * host data, credentials, port, SSL use and certificate details.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.ExternalAuthorization
{
    public class RabbitMqUpdateRequest : WebApiRequest, IRabbitMqUpdateRequest
    {
        public string? SessionId { get; set; }

        public Optional<string?> VirtualHost { get; set; }

        public Optional<string?> Host { get; set; }

        public Optional<string?> Login { get; set; }

        public Optional<string?> Password { get; set; }

        /// <summary>
        /// The port is a nullable int, unlike the string ports used by the service configuration.
        /// </summary>
        public Optional<int?> Port { get; set; }

        public Optional<bool?> UseSsl { get; set; }

        public Optional<string?> CertificatePath { get; set; }

        public Optional<string?> CertificatePassphrase { get; set; }

        public Optional<string?> ServerName { get; set; }
    }
}
