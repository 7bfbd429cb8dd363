using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Administrator.Api.Models.ExternalAuthorizations
{
    /// <summary>
    /// Запрос на редактирование url внешней авторизации, запись в файл
    /// </summary>
    public class ExternalAuthorizationEditRequest : WebApiRequest
    {
        /// <inheritdoc />
        public string? SessionId { get; set; }

        /// <summary>
        /// Adfs url для внешней авторизации
        /// </summary>
        public string? Url { get; set; }
    }
}
