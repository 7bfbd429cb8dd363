/*
 * Typed soft reference. ObjectCache calls GetStoredObject with its delay and treats a null result
 * as a missing entry.
 */
using System;

namespace Welletec.Polynom.Common.ManagedRef
{
    public interface ISoftReference<out T> : ISoftReference where T : class
    {
		T StoredObject { get; }
		T GetStoredObject(TimeSpan timeSpan);

    }
}
