/*
 * Byte-sized ticket message kind. None (0) is the default.
 */
namespace Welletec.Polynom.Web.Api.Data.Tickets;

public enum TicketMessageType : byte
{
    None = 0,

    Comment = 1,

    SystemEvent = 2
}
