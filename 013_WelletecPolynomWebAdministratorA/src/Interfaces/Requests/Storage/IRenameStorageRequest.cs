using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;

/// <summary>
/// Запрос на переименование хранилища
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(RenameStorageRequest))]
public interface IRenameStorageRequest
{
    /// <summary>
    /// Id хранилища базы данных
    /// </summary>
    string StorageId { get; set; }
    
    /// <summary>
    /// Название хранилища
    /// </summary>
    string Name { get; set; }
}
