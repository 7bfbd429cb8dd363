/*
 * Implicit values 0–5, so Inactive, not All, is the default.
 */
namespace Welletec.Polynom.Web.Api.Data.Tickets;

public enum TicketTableType
{
    Inactive,
    OutBox,
    Finished,
    InBox,
    Completed,
    All
}
