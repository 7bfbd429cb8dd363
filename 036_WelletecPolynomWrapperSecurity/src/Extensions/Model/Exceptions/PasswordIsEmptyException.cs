using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions
{
    /// <summary>
    /// Пароль не может быть пустым.
    /// </summary>
    public class PasswordIsEmptyException : WrappersException
    {
        /// <summary>
        /// Raised when a password is set empty.
        /// </summary>
        public PasswordIsEmptyException(string message) : base(message)
        { }
    }
}
