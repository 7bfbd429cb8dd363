/*
 * Plain data record for one event-log export entry, holding its name, size and optional path.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
namespace Welletec.Polynom.Web.Api.Data.Models.EventLog;

public class EventLogExportItem : IEventLogExportItem
{
    #region IEventLogExportItem

    /// <summary>
    /// Starts empty rather than null, so reading Name never yields null.
    /// </summary>
    public string Name { get; set; } = string.Empty;
    public double Size { get; set; }
    public string? Path { get; set; }
    /// <summary>
    /// Builds a new instance on every read; there is no base DefaultObject here, so no `new`
    /// modifier is needed.
    /// </summary>
    public static IEventLogExportItem DefaultObject => new EventLogExportItem();

    #endregion
}
