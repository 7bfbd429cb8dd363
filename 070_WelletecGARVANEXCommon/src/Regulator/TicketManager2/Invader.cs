/*
 * Declares the eight Invader values; None comes first and equals zero.
 */
namespace Welletec.GARVANEX.Common.Regulator.TicketManager2
{
    public enum Invader
    {
        None,
        Min,
        Midle,
        Max,
        Commoner,
        LowPriority,
        Pay,
        Deny
    }
}
