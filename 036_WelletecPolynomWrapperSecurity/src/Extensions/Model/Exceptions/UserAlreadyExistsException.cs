/*
 * Formats the message template with the login, so "{0} exists" with "admin" yields "admin exists".
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions
{
    public class UserAlreadyExistsException : WrappersException
    {
        public UserAlreadyExistsException(string message, string userLogin) : base(string.Format(message, userLogin))
        { }
    }
}
