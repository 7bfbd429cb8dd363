/*
 * Signals that no path to a business-process node was found; it holds a message and no inner
 * exception.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Exceptions
{
    public class CannotFindPathToBusinessProcessNodeException : WrappersException
    {
        public CannotFindPathToBusinessProcessNodeException(string message)
            : base(message, (Exception)null)
        {
        }
    }
}
