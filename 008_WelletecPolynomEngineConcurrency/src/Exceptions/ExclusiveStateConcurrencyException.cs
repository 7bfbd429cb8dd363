/*
 * Concurrency exception for storage in an exclusive state, with a fixed resource message passed
 * unformatted and no inner exception.
 */
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Resources;

namespace Welletec.Polynom.Engine.Concurrency.Exceptions
{
    public class ExclusiveStateConcurrencyException : ConcurrencyException
    {
        public ExclusiveStateConcurrencyException()
            : base(Engine.Concurrency.Resources.ErrorStrings.StorageExclusiveState)
        {
        }
    }
}
