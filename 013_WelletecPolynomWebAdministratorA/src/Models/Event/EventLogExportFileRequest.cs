namespace Welletec.Polynom.Web.Administrator.Api.Models.Event
{
    /// <summary>
    /// Запрос на получение экспортированного файла
    /// </summary>
    public class EventLogExportFileRequest
    {
        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        public string SessionId { get; set; } = string.Empty;

        /// <summary>
        /// Имя экспортированного файла
        /// </summary>
        public string Name { get; set; } = string.Empty;
    }
}
