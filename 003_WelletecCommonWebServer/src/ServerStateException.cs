/*
 * Exception type with the three usual constructors: bare, with a message, or wrapping the inner
 * exception that caused it.
 */
using System;

namespace Welletec.Common.Web.Server
{
    /// <summary>
    /// Возникает при неверном состоянии сервера.
    /// </summary>
    public class ServerStateException : Exception
    {
        public ServerStateException()
        {
        }

        public ServerStateException(string message)
            : base(message)
        {
        }

        public ServerStateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
