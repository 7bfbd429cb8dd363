using Welletec.Polynom.Web.Api.Data.EventLog;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Event
{
    /// <summary>
    /// Запрос на обновление настроек журнала событий
    /// </summary>
    public class EventLogUpdateSettingsBySessionIdRequest : EventLogSettings
    {
        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        public string? SessionId { get; set; }
    }
}
