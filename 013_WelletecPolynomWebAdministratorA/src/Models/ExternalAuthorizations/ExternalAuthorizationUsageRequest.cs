using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Administrator.Api.Models.ExternalAuthorizations
{
    /// <summary>
    /// Запрос на изменения состояния использования внешней авторизации
    /// </summary>
    public class ExternalAuthorizationUsageRequest : WebApiRequest
    {
        /// <inheritdoc />
        public string? SessionId { get; set; }

        /// <summary>
        /// Используется ли внешняя авторизация
        /// </summary>
        public bool Usage { get; set; }
    }
}
