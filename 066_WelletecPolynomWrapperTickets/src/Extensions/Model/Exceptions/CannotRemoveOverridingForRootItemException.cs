/*
 * Signals that overriding cannot be removed for a root item; it keeps a message and a null inner
 * exception.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Exceptions
{
    public class CannotRemoveOverridingForRootItemException : WrappersException
    {
        public CannotRemoveOverridingForRootItemException(string message)
            : base(message, (Exception)null)
        {
        }
    }
}
