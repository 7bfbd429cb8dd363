using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage
{
    /// <summary>
    /// Unset values stay at their defaults: Port 0, DateOfCreation DateTime.MinValue, and the
    /// strings null.
    /// </summary>
    public class StorageInfo : IStorageInfo
    {
        /// <summary>
        /// Тип провайдера
        /// </summary>
        public string? ProviderType {get; set;}

        /// <summary>
        /// Сервер базы данных
        /// </summary>
        public string? DataSource {get; set;}

        /// <summary>
        /// Порт
        /// </summary>
        public int Port {get; set;}

        /// <summary>
        /// База данных
        /// </summary>
        public string? InitialCatalog {get; set;}

        /// <summary>
        /// Дата создания
        /// </summary>
        public DateTime DateOfCreation {get; set;}

        /// <summary>
        /// Версия
        /// </summary>
        public string? Version {get; set;}
    }
}
