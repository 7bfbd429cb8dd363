using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.PartLib;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.PartLib;

/// <summary>
/// Запрос на получение каталога библиотеки компонентов
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetPartLibPathRequest))]
public interface IGetPartLibPathRequest
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
}
