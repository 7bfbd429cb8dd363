/*
 * Base exception for concurrency failures, built on OrmException. The two-argument form inserts
 * the message into the resource concurrency-error format, and the protected form reuses an inner
 * exception's message that way.
 */
using System;
using Welletec.Polynom.Engine.Orm.Exceptions;

namespace Welletec.Polynom.Engine.Concurrency.Exceptions
{
    public class ConcurrencyException : OrmException
    {
        /// <summary>
        /// Passes the message to the base unformatted, unlike the two-argument overload.
        /// </summary>
        public ConcurrencyException(string message)
            : base(message)
        {
        }

        public ConcurrencyException(string message, Exception innerException)
            : base(string.Format(Engine.Concurrency.Resources.ErrorStrings.ConcurrencyError, message), innerException)
        {
        }

        protected ConcurrencyException(Exception innerException)
            : this(innerException.Message, innerException)
        {
        }
    }
}
