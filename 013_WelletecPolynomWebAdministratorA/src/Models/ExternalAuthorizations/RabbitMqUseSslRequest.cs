using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Administrator.Api.Models.ExternalAuthorizations
{
    /// <summary>
    /// Запрос на выбор типа защиты соединения
    /// </summary>
    public class RabbitMqUseSslRequest : WebApiRequest
    {
        /// <inheritdoc />
        public string? SessionId { get; set; }

        /// <summary>
        /// Защитить соединение с помощью SSL
        /// </summary>
        public bool UseSsl { get; set; }
    }
}
