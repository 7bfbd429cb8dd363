/*
 * Byte codes rising from Low at 1 to Maximum at 4, with None kept at zero.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Приоритет запроса
    /// </summary>
    public enum TicketPriority : byte
    {
        None = 0x00,

        Low = 0x01,

        Medium = 0x02,

        High = 0x03,

        Maximum = 0x04
    }
}
