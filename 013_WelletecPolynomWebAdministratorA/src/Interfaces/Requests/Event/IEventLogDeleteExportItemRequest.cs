using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;

/// <summary>
/// Запрос на удаление выгруженного cобытия в Pdm
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EventLogDeleteExportItemRequest))]
public interface IEventLogDeleteExportItemRequest
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
    
    /// <summary>
    /// Name sent with the session id to choose which exported event file to delete. The code sets
    /// no format or length limit on it.
    /// </summary>
    string Name { get; set; }
}
