using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage
{
    /// <summary>
    /// Both versions start as new Version(), that is 0.0, so an unset version serializes as 0.0
    /// rather than null.
    /// </summary>
    public class CheckStorageVersion : ICheckStorageVersion
    {
        /// <summary>
        /// Истина, если версии равны
        /// </summary>
        public bool AreEqual {get; set;}

        /// <summary>
        /// Версия хранилища
        /// </summary>
        public Version StorageVersion {get; set;} = new();

        /// <summary>
        /// Версия сборки сервиса
        /// </summary>
        public Version BuildVersion {get; set;} = new();
    }
}
