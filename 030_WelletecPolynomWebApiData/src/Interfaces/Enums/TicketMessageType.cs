/*
 * Kind of ticket message, one byte: comment or system event; None is zero.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    public enum TicketMessageType : byte
    {
        None = 0x00,

        Comment = 0x01,

        SystemEvent = 0x02
    }
}
