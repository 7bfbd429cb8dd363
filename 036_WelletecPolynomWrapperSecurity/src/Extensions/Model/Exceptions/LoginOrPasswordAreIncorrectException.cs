/*
 * A WrappersException subtype with one constructor that forwards its message unchanged to the base
 * class and adds no fields.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions
{
    /// <summary>
    /// Неверный пользователь или пароль.
    /// </summary>
    public class LoginOrPasswordAreIncorrectException : WrappersException
    {
        public LoginOrPasswordAreIncorrectException(string message) : base(message)
        { }
    }
}
