/*
 * Declares a callback taking a ticket object and an internal parameterless callback.
 */
namespace Welletec.GARVANEX.Common.Regulator
{
    public delegate void TicketCallback(object ticket);
    internal delegate void EmptyDelegate();
}
