/*
 * Byte-sized ticket status codes 0–6. None is the default.
 */
namespace Welletec.Polynom.Web.Api.Data.Tickets;
   
public enum TicketStatus : byte
{
    None = 0,

    Inactive = 1,

    Canceled = 2,

    Active = 3,

    Returned = 4,

    Rejected = 5,

    Completed = 6,
}
