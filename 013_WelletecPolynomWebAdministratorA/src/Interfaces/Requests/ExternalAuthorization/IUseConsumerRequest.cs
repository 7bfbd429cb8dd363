using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.ExternalAuthorization;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;

/// <summary>
/// Запрос на установку необходимости в потреблении сообщений с сервера
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UseConsumerRequest))]
public interface IUseConsumerRequest
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
    
    /// <summary>
    /// необходимость в потреблении сообщений с сервера
    /// </summary>
    bool UseServerForConsume { get; set; }
}
