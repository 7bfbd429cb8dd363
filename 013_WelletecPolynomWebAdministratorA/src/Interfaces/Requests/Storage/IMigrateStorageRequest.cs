using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;

/// <summary>
/// Запрос на миграцию хранилища
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(MigrateStorageRequest))]
public interface IMigrateStorageRequest
{
    /// <summary>
    /// Id хранилища базы данных
    /// </summary>
    string StorageId { get; set; }
}
