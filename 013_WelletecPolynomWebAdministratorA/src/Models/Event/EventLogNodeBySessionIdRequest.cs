namespace Welletec.Polynom.Web.Administrator.Api.Models.Event
{
    using Welletec.Polynom.Web.Api.Models.Tree;

    /// <summary>
    /// Модель запроса для для получения ноды
    /// </summary>
    public class EventLogNodeBySessionIdRequest : EventLogNodeRequest
    {
        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        public string? SessionId { get; set; }
    }
}
