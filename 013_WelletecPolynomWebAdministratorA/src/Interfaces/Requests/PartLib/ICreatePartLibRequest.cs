using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.PartLib;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.PartLib;

/// <summary>
/// Запрос на создание библиотеки компонентов
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CreatePartLibRequest))]
public interface ICreatePartLibRequest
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
