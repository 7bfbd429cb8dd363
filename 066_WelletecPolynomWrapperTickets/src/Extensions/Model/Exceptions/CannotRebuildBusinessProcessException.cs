/*
 * Signals that a business process could not be rebuilt; only a message is kept, and the inner
 * exception is null.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Exceptions
{
    public class CannotRebuildBusinessProcessException : WrappersException
    {
        public CannotRebuildBusinessProcessException(string message)
            : base(message, (Exception)null)
        {
        }
    }
}
