using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.PartLib;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.PartLib;

/// <summary>
/// Запрос на подключение библиотеки компонентов
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ConnectPartLibRequest))]
public interface IConnectPartLibRequest
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
    
    /// <summary>
    /// Название библиотеки компонентов
    /// </summary>
    string Name { get; set; }
}
