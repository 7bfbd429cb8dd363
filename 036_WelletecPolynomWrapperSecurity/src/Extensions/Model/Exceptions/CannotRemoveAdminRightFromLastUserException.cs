using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions
{
    /// <summary>
    /// Нельзя снять с последнего пользователя признак Администратор.
    /// </summary>
    public class CannotRemoveAdminRightFromLastUserException : WrappersException
    {
        /// <summary>
        /// The last user cannot lose the Administrator flag.
        /// </summary>
        public CannotRemoveAdminRightFromLastUserException(string message) : base(message)
        { }
    }
}
