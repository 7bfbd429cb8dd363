/*
 * Event argument types: GroupSizeEventArgs reports the old and new sizes of a named group, and
 * TicketEventArgs carries an untyped payload with event and ticket text taken from its primary
 * constructor.
 */
namespace Welletec.GARVANEX.Common;

public class GroupSizeEventArgs : EventArgs
{
    public int NewSize { get; set; }
    public int OldSize { get; set; }
    public int NewFullSize { get; set; }
    public string GroupName { get; set; } = "";
}

public class TicketEventArgs(object data, string eventInformation, string ticketInformation) : EventArgs
{
    public object? EventData { get; set; } = data;
    public string EventInformation { get; set; } = eventInformation;
    public string TicketInformation { get; set; } = ticketInformation;
}
