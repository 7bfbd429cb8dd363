/*
 * Base exception for access-control violations, built either with no message or with a
 * caller-supplied message passed to CoreException.
 */
using Welletec.Polynom.Engine.Core.Exceptions;

namespace Welletec.Polynom.Engine.Core.AccessControl.Exceptions
{
    /// <summary>
    /// Нарушен контроль доступа. 
    /// </summary>
    public class AccessControlException : CoreException
    {
        #region Constructors

        public AccessControlException()
			: base()
        { 
        }

		public AccessControlException(string message)
			: base(message)
        { 
        }
        #endregion
    }
}
