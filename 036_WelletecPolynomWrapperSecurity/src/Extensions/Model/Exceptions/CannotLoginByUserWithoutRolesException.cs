/*
 * A WrappersException subtype whose single constructor hands its message unchanged to the base
 * class; it adds no state of its own.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions
{
    /// <summary>
    /// Нельзя залогиниться пользователем без ролей.
    /// </summary>
    public class CannotLoginByUserWithoutRolesException : WrappersException
    {
        public CannotLoginByUserWithoutRolesException(string message) : base(message)
        { }
    }
}
