using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.ExternalAuthorization;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;

/// <summary>
/// Запрос на обновление настроек в БД потребителя сообщений
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(RefreshConsumerRequest))]
public interface IRefreshConsumerRequest
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
}
