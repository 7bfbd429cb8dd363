/*
 * Exception for a denied write; its only constructor passes the AccessWriteDenied resource string
 * to CoreException as the message.
 */
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Resources;

namespace Welletec.Polynom.Engine.Core.AccessControl.Exceptions
{
    /// <summary>
    /// Недостаточно прав доступа для изменения объекта.
    /// </summary>
    public class AccessWriteDeniedException : CoreException
    {
        #region Constructors

        public AccessWriteDeniedException()
			: base(ErrorStrings.AccessWriteDenied)
        { 
        }

        #endregion
    }
}
