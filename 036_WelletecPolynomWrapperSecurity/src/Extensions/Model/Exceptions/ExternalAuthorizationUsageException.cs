using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions
{
    /// <summary>
    /// Нельзя изменить признак использования внешней аутентификации.
    /// </summary>
    public class ExternalAuthorizationUsageException : WrappersException
    {
        /// <summary>
        /// Raised when the flag for using external sign-on may not be changed.
        /// </summary>
        public ExternalAuthorizationUsageException(string message) 
            : base(message)
        { }
    }
}
