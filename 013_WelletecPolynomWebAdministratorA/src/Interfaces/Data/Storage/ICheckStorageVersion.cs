using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage
{
    /// <summary>
    /// AreEqual is carried as its own value rather than computed here from the two versions.
    /// Nothing in this type keeps them consistent.
    /// </summary>
    [JsonDerivedType(typeof(CheckStorageVersion))]
    [JsonPolymorphic(UnknownDerivedTypeHandling =  JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface ICheckStorageVersion
    {
        /// <summary>
        /// Истина, если версии равны
        /// </summary>
        public bool AreEqual {get; set;}

        /// <summary>
        /// Версия хранилища
        /// </summary>
        public Version StorageVersion {get; set;}

        /// <summary>
        /// Версия сборки сервиса
        /// </summary>
        public Version BuildVersion {get; set;}
    }
}
