/*
 * Concurrency exception for a write lock that ran out of time, with a fixed resource message.
 */
using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Engine.Concurrency.Exceptions
{
    public class WriteLockConcurrencyException : ConcurrencyException
    {
        public WriteLockConcurrencyException()
            : base(Engine.Concurrency.Resources.ErrorStrings.WriteLockOutOfTime)
        {
        }
    }
}
