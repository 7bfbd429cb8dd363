namespace Welletec.Polynom.Web.Administrator.Api.Models.Event
{
    using Welletec.Polynom.Web.Api.Models.Tree;

    /// <summary>
    /// Модель запроса для получения дерева документов
    /// </summary>
    public class EventLogTreeBySessionIdRequest : EventLogTreeRequest
    {
        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        public string? SessionId { get; set; }
    }
}
