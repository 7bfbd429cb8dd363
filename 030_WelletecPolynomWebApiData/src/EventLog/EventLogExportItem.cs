/*
 * Names one exported event log item with its size and optional path.
 */
namespace Welletec.Polynom.Web.Api.Data.EventLog;

public class EventLogExportItem
{
    public string Name { get; set; } = string.Empty;

    public double Size { get; set; }

    public string? Path { get; set; }
}
