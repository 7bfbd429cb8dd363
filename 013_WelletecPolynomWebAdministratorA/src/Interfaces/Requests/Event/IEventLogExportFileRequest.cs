using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;

/// <summary>
/// Запрос на выгрузку события в Pdm
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EventLogExportFileRequest))]
public interface IEventLogExportFileRequest
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
    
    /// <summary>
    /// Name of the file the event export is written to, sent together with the session id; the code
    /// sets no rule on its format.
    /// </summary>
    string Name { get; set; }
}
