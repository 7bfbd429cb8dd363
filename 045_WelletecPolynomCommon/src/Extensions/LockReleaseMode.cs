/*
 * Two modes, Read and Write, for releasing a lock.
 */
using Welletec.Polynom.Common.ManagedRef;

namespace Welletec.Polynom.Common.Extensions
{
    public enum LockReleaseMode
    {
        Read,
        Write
    }
}
