using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions
{
    /// <summary>
    /// Нельзя залогиниться, как анонимный, когда есть какой-нибудь пользователь.
    /// </summary>
    public class CannotLoginAnonymousWhenIsSomeUserException : WrappersException
    {
        /// <summary>
        /// Anonymous sign-in is refused while some user exists.
        /// </summary>
        public CannotLoginAnonymousWhenIsSomeUserException(string message) : base(message)
        { }
    }
}
