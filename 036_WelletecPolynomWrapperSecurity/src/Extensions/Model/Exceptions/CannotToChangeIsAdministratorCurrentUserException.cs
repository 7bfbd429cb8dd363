using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions
{
    /// <summary>
    /// Нельзя изменить характеристику Администратор у текущего пользователя.
    /// </summary>
    public class CannotToChangeIsAdministratorCurrentUserException : WrappersException
    {
        /// <summary>
        /// The signed-in user cannot change their own Administrator flag.
        /// </summary>
        public CannotToChangeIsAdministratorCurrentUserException(string message) : base(message)
        { }
    }
}
