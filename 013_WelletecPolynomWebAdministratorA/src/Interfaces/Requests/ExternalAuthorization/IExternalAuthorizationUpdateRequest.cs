using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.ExternalAuthorization;
using Welletec.Polynom.Web.Api.Data;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;

/// <summary>
/// Запрос на обновление настроек в БД внешней авторизации
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ExternalAuthorizationUpdateRequest))]
public interface IExternalAuthorizationUpdateRequest
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
    
    /// <summary>
    /// Адрес сервиса аутентификации
    /// </summary>
    Optional<string> Url { get; set; }
    
    /// <summary>
    /// Признак необходимости использовать внешнюю аутентификацию
    /// </summary>
    Optional<bool?> Usage { get; set; }
}
