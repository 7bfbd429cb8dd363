using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;

/// <summary>
/// Запрос на создание хранилища из шаблона
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CreateFromTemplateRequest))]
public interface ICreateFromTemplateRequest
{
    /// <summary>
    /// Id хранилища базы данных
    /// </summary>
    string StorageId { get; set; }
    
    /// <summary>
    /// Имя каталога для которого необходимо создать хранилище
    /// </summary>
    string InitialCatalog { get; set; }
    
    /// <summary>
    /// Шаблон базы данных
    /// </summary>
    IDatabaseTemplate DatabaseTemplate { get; set; }
}
