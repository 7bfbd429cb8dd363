/*
 * Exception type carrying a message, optionally wrapping the exception that caused the failure.
 */
using System;

namespace Welletec.Common.Web.Client
{
    public class CryptoProException : Exception
    {
        public CryptoProException(string message) : base(message)
        {
        }

        /// <summary>
        /// Passes the cause to the base class so callers can read it as InnerException.
        /// </summary>
        public CryptoProException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
