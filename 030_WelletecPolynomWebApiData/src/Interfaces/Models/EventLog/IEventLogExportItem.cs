using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.EventLog.EventLogExportItem))]
public interface IEventLogExportItem
{
    string Name { get; set; }
    double Size { get; set; }
    string? Path { get; set; }
}
