/*
 * Binds a cache key to a stored object as a soft reference. ObjectCache creates one per Set or
 * Reset and passes it its holder and delay.
 */
using Welletec.Polynom.Common.ManagedRef;
using System;

namespace Welletec.Polynom.Common.Cache
{
	public class ObjectCacheItem<TKey, TObj> : SoftReference<TObj, TKey> where TObj : class
    {
        public ObjectCacheItem(WeakReference<ISoftReferenceHolder> holder, TKey key, TObj storedObject, TimeSpan timeSpan)
			: base(holder, key, storedObject, timeSpan)
		{
		}
    }
}
