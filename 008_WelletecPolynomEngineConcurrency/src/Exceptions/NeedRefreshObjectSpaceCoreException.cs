/*
 * Concurrency exception asking for an object space refresh, carrying a fixed resource message
 * passed unformatted.
 */
using Welletec.Polynom.Engine.Concurrency.Resources;

namespace Welletec.Polynom.Engine.Concurrency.Exceptions
{
    public class NeedRefreshObjectSpaceCoreException : ConcurrencyException
    {
        public NeedRefreshObjectSpaceCoreException()
            : base(Engine.Concurrency.Resources.ErrorStrings.NeedRefreshObjectSpace)
        {
        }
    }
}
