using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;

/// <summary>
/// Запрос на обновление настроек событий по id сессии
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EventLogUpdateSettingsBySessionIdRequest))]
public interface IEventLogUpdateSettingsBySessionIdRequest : IEventLogSettings
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
}
