/*
 * Exception derived from WrappersException that only passes its message straight to the base
 * constructor.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions
{
    public class CannotDeleteCurrentUserException : WrappersException
    {
        public CannotDeleteCurrentUserException(string message) : base(message)
        {
        }
    }
}
