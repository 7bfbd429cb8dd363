/*
 * Signals that a ticket could not be activated; it keeps a message, and the base gets a null inner
 * exception.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Exceptions
{
    public class CannotActivateTicketException : WrappersException
    {
        public CannotActivateTicketException(string message)
            : base(message, (Exception)null)
        {
        }
    }
}
