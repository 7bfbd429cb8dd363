/*
 * Exception for a disconnected session. The parameterless form uses a fixed resource message, and
 * the other passes the caller's message and cause through unchanged.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Orm.Exceptions;

namespace Welletec.Polynom.Engine.Concurrency.Exceptions
{
    public class DisconnectException : OrmException
    {
        public DisconnectException() : base(Engine.Concurrency.Resources.ErrorStrings.SessionDisconnected)
        {
        }

        public DisconnectException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
