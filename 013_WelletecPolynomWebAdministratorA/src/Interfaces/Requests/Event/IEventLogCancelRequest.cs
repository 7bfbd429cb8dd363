using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;

/// <summary>
/// Интерфейс для отмены заданий mhs-менеджера
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EventLogCancelRequest))]
public interface IEventLogCancelRequest : IWebApiRequest
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
}
