/*
 * WrappersException subtype holding only a message, forwarded unchanged to the base constructor.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions
{
    public class UserStatusAuthorizationException : WrappersException
    {
        public UserStatusAuthorizationException(string message) 
            : base(message)
        { }
    }
}
