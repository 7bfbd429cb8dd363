using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Session;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Session;

/// <summary>
/// Запрос на Получение информации о сессии
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetByIdSessionRequest))]
public interface IGetByIdSessionRequest
{
    /// <summary>
    /// Id хранилища базы данных
    /// </summary>
    string StorageId { get; set; }
    
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
}
