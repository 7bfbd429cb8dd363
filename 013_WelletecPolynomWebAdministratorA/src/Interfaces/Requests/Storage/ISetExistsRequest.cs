using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;

/// <summary>
/// Запрос на установку существования каталога установки
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SetExistsRequest))]
public interface ISetExistsRequest
{
    /// <summary>
    /// Id хранилища базы данных
    /// </summary>
    string StorageId { get; set; }
    
    /// <summary>
    /// Имя каталога для которого необходимо создать хранилище
    /// </summary>
    string InitialCatalog { get; set; }
}
