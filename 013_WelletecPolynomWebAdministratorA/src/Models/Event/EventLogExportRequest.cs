using Welletec.Polynom.Web.Api.Models.Tree;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Event
{
    /// <summary>
    /// Запрос на получение страницы журнала событий
    /// </summary>
    public class EventLogExportRequest: EventLogTreeRequest
    {
        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        public string SessionId { get; set; } = string.Empty;

        /// <summary>
        /// Выгрузить фильтрованный журнал событий
        /// </summary>
        public bool All { get; set; }
    }
}
