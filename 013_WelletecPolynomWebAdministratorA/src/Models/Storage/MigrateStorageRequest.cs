using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Storage
{
    /// <summary>
    /// Миграция хранилища
    /// </summary>
    public class MigrateStorageRequest
    {
        /// <summary>
        /// Идентификатор хранилища
        /// </summary>
        public string? StorageId { get; set; }
    }
}
