/*
 * Hands the message and the login together to the two-argument WrappersException constructor.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions
{
    public class UserIsNotRegisteredException : WrappersException
    {
        public UserIsNotRegisteredException(string message, string login) : base(message, login)
        {
        }
    }
}
