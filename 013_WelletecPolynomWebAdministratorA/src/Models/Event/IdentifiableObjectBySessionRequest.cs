using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Event
{
    /// <summary>
    /// Модель запроса для удаления объекта
    /// </summary>
    public class IdentifiableObjectBySessionRequest : IdentifiableObjectRequest
    {
        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        public string? SessionId { get; set; }
    }
}
