/*
 * Byte codes for what a ticket asks for: add, change or delete; None is zero.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Тип запроса
    /// </summary>
    public enum TicketNature : byte
    {
        None = 0x00,

        Addition = 0x01,

        Changing = 0x02,

        Deletion = 0x03
    }
}
