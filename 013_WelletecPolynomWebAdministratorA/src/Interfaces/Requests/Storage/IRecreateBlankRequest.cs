using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;

/// <summary>
/// Запрос на пересоздание хранилища
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(RecreateBlankRequest))]
public interface IRecreateBlankRequest
{
    /// <summary>
    /// Id хранилища базы данных
    /// </summary>
    string StorageId { get; set; }
}
