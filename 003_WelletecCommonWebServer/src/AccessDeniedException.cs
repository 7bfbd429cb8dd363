/*
 * Exception type with the three usual constructors: no arguments, a message, or a message plus an
 * inner exception.
 */
using System;

namespace Welletec.Common.Web.Server
{
    public class AccessDeniedException : Exception
    {
        public AccessDeniedException()
        {
        }

        public AccessDeniedException(string message)
            : base(message)
        {
        }

        public AccessDeniedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
