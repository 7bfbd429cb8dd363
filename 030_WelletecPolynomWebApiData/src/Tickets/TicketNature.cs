namespace Welletec.Polynom.Web.Api.Data.Tickets;

/// <summary>
/// What the ticket concerns, stored as a byte; None means not set.
/// </summary>
public enum TicketNature : byte
{
    None = 0,

    /// <summary>
    /// Ticket concerning creation of the object.
    /// </summary>
    Addition = 1,

    /// <summary>
    /// Ticket concerning modification of the object.
    /// </summary>
    Changing = 2,

    /// <summary>
    /// Ticket concerning deletion of the object.
    /// </summary>
    Deletion = 3
}
