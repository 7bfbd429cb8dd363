using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage
{
    /// <summary>
    /// Unlike IStorage, ProviderType here is a string, not DbmsTypes. Version is also a string, not
    /// System.Version as in ICheckStorageVersion, so the same facts arrive in different shapes.
    /// </summary>
    [JsonDerivedType(typeof(StorageInfo))]
    [JsonPolymorphic(UnknownDerivedTypeHandling =  JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IStorageInfo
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
