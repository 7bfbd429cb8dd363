namespace Welletec.Polynom.Web.Api.Data.Tickets;

/// <summary>
/// Ticket Priority
/// </summary>
public enum TicketPriority : byte
{
    /// <summary>
    /// Stored as a byte and ordered from None up to Maximum, so higher numbers mean higher
    /// priority.
    /// </summary>
    None = 0,

    /// <summary>
    /// Low Pririty.
    /// </summary>
    Low = 1,

    /// <summary>
    /// Medium Priority.
    /// </summary>
    Medium = 2,

    /// <summary>
    /// High Priority.
    /// </summary>
    High = 3,

    /// <summary>
    /// Maximum priority.
    /// </summary>
    Maximum = 4
}
