/*
 * Wraps a cause, whose message goes into the concurrency-error format through the protected base
 * constructor.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Engine.Concurrency.Exceptions
{
    public class ObjectSpaceShouldBeClosedException: ConcurrencyException
    {
        public ObjectSpaceShouldBeClosedException(Exception innerException) : base(innerException)
        {
        }
    }
}
