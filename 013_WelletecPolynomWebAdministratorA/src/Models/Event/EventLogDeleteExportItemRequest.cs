namespace Welletec.Polynom.Web.Administrator.Api.Models.Event
{
    /// <summary>
    /// Запрос на удаления
    /// </summary>
    public class EventLogDeleteExportItemRequest
    {
        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        public string SessionId { get; set; } = string.Empty;

        /// <summary>
        /// Название элемента для удаления
        /// </summary>
        public string Name { get; set; } = string.Empty;
    }
}
