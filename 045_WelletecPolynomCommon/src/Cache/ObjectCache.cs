using Welletec.Polynom.Common.ManagedRef;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Welletec.Polynom.Common.Cache
{
    /// <summary>
    /// Cache whose entries are ObjectCacheItem soft references. The cache is the holder of its own
    /// items, so a released item comes back through RemoveSoftReference.
    /// </summary>
    public class ObjectCache<TKey, TObject> : ISoftReferenceHolder, IObjectCache<TKey, TObject> where TObject : class
    {
        /// <summary>
        /// Guards _items and _releasedKeys. The Inner helpers, DirectUpdate and ReleaseKey assume
        /// the caller already holds it.
        /// </summary>
        private readonly object _lock = new object();
        private readonly ManagedDictionary<TKey, ObjectCacheItem<TKey, TObject>> _items = new ManagedDictionary<TKey, ObjectCacheItem<TKey, TObject>>(0, true);
        /// <summary>
        /// Keys released by expiry or by a non-hard Remove, kept until CleanUp hands them to its
        /// action.
        /// </summary>
        private readonly ManagedBag<TKey> _releasedKeys = new ManagedBag<TKey>(0, true);
        private readonly bool _trackReleasedKeys;
        private bool _disposed;
        private WeakReference<ISoftReferenceHolder> _referenceHolder;

        public ObjectCache(TimeSpan? timeSpan = default, ObjectCacheOptions options = ObjectCacheOptions.None)
        {
            _trackReleasedKeys = options.HasFlag(ObjectCacheOptions.TrackReleasedKeys);
            // A null delay falls back to one minute.
            Delay = timeSpan ?? TimeSpan.FromMinutes(1);
        }

        /// <summary>
        /// Delay goes through the shared processor on every create and read, so the value items get
        /// can differ from Delay.
        /// </summary>
        private TimeSpan ActualDelay => SoftReferenceProcessorStatic.Instance.CalculateTimeSpan(Delay);

        public TimeSpan Delay { get; }

        public IDictionary<TKey, TObject> GetAllObjects()
        {
            lock (_lock)
                return _items.ToDictionary(t => t.Key, t => t.Value.StoredObject);
        }

        private bool TryGetObjectWithUpdate(ObjectCacheItem<TKey, TObject> cacheItem, out TObject obj)
        {
            // A null result counts as a miss even though the key is still present.
            obj = cacheItem.GetStoredObject(ActualDelay);
            return obj != null;
        }

        private bool InnerContainsKey(TKey key)
        {
            // A key whose object has already gone counts as absent.
            return _items.TryGetValue(key, out var value) && value.StoredObject != null;
        }

        public TObject Get(TKey key)
        {
            return TryGet(key, out var result) ? result : default;
        }

        /// <summary>
        /// Created once on first use. Items reach the cache only through this weak reference, so
        /// they do not keep it reachable.
        /// </summary>
        private WeakReference<ISoftReferenceHolder> ReferenceHolder => _referenceHolder ?? (_referenceHolder = new WeakReference<ISoftReferenceHolder>(this));

        /// <summary>
        /// Добавляет новую ячейку кэша, либо обновляет ссылку имеющейся
        /// </summary>
        private void InnerUpdate(TKey key, TObject obj)
        {
            if (_items.TryGetValue(key, out var cacheItem))
                cacheItem?.Dispose();
            DirectUpdate(key, obj);
        }

        private void DirectUpdate(TKey key, TObject obj)
        {
            _items[key] = new ObjectCacheItem<TKey, TObject>(ReferenceHolder, key, obj, ActualDelay);
        }

        public void Reset(TKey key, TObject obj)
        {
            lock (_lock)
                InnerUpdate(key, obj);
        }

        public TObject Set(TKey key, TObject obj)
        {
            lock (_lock)
            {
                // A live object already under the key wins: obj is ignored and the cached one is
                // returned.
                if (_items.TryGetValue(key, out var cacheItem) && TryGetObjectWithUpdate(cacheItem, out var result))
                    return result;
                cacheItem?.Dispose();   // Сборка мусора не произошла, но таймер если был выбран уже все
                DirectUpdate(key, obj);
                return obj;
            }
        }

        private void ReleaseKey(TKey key, bool trackReleasedKeys)
        {
            if (_items.TryGetValue(key, out var cacheItem))
                cacheItem?.Dispose();
            // Removal and recording run even when no entry exists, so a missing key can still be
            // recorded as released.
            _items.Remove(key);
            if (trackReleasedKeys)
                _releasedKeys.Add(key);
        }

        public bool TryGet(TKey key, out TObject obj)
        {
            lock (_lock)
                if (_items.TryGetValue(key, out var cacheItem) && TryGetObjectWithUpdate(cacheItem, out obj))
                    return true;
            obj = default;
            return false;
        }

        /// <summary>
        /// Данный метод устарел, вместо него следует использовать Set(key, obj), который появился в версии 6.1.6. 
        /// В общем случае перевод на использование метода Set выглядит следующим образом:
        /// Замена строки:
        ///     cache.GetOrCreate(key, () => new MyObject(id));
        /// на:
        ///     if (!cache.TryGet(key, out var obj))
        ///         cache.Set(key, obj = new MyObject(id));
        /// или:
        ///     TObject obj = cache.SafeGet(t => t.Key == key, true);
        ///     if (obj == null)
        ///         cache.Set(key, obj = new MyObject());
        /// </summary>
        [Obsolete("Метод устарел, используйте метод Set() или комбинацию методов Get()/Set()")]
        public TObject GetOrCreate(TKey key, Func<TObject> createFunc)
        {
            lock (_lock)
                return _items.TryGetValue(key, out var cacheItem) && TryGetObjectWithUpdate(cacheItem, out var obj) ? obj : InnerCreateAndAdd(key, createFunc);
        }

        /// <summary>
        /// Для того, чтобы пара "ключ-объект" попадала в кэш, полученный из класса ObjectCache<TKey, TObject>
        /// необходимо реализовать в создаваемом ключем объекте методы Equals(object obj) и GetHashCode()
        /// Следует иметь ввиду, что данный метод не является потокобезопасным
        /// </summary>
        private TObject InnerCreateAndAdd(TKey key, Func<TObject> createFunc)
        {
            // createFunc runs inside the lock. The lock is reentrant, so a nested GetOrCreate for
            // the same key on this thread succeeds, and its stored object is returned instead of
            // createdObject.
            var createdObject = createFunc();
            // Рекурсивный вызов метода GetOrCreate
            if (_items.TryGetValue(key, out var cacheItem) && cacheItem.StoredObject != null)
                return cacheItem.StoredObject;
            // A null from createFunc throws only when no live entry appeared during creation.
            if (createdObject == null)
                throw new ArgumentNullException(nameof(createdObject));
            InnerUpdate(key, createdObject);
            return createdObject;
        }

        public void CleanUp(Action<TKey> cleanAction)
        {
            try
            {
                if (!_trackReleasedKeys)
                    return;
                ManagedBag<TKey> cleanedKeys;
                lock (_lock)
                {
                    if (_releasedKeys.Count == 0)
                        return;
                    // Выбираем все оставшиеся элементы
                    cleanedKeys = new ManagedBag<TKey>(_releasedKeys.Count, true);
                    // Keys set again since release are skipped. The list is emptied either way: if
                    // released keys are 1 and 2 and key 2 was set again, only 1 reaches
                    // cleanAction.
                    foreach (var key in _releasedKeys.Where(key => !InnerContainsKey(key)))
                        cleanedKeys.Add(key);
                    _releasedKeys.Clear();
                }
                // cleanAction runs in parallel after the lock is released. Any exception is
                // swallowed, and keys already cleared are not offered again.
                using (cleanedKeys)
                    Parallel.ForEach(cleanedKeys, cleanAction);
            }
            catch (Exception)
            {
            }
        }

        public void ClearHardReferences()
        {
            ManagedBag<ObjectCacheItem<TKey, TObject>> cacheItems;
            // Items are copied under the lock and made weak after it is released.
            lock (_lock)
                cacheItems = _items.Values.ToManagedBag();
            Parallel.ForEach(cacheItems, cacheItem => cacheItem.MakeWeak());
            cacheItems.Dispose();
        }

        public int Count
        {
            get
            {
                lock (_lock)
                    return _items.Count;
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                foreach (var cacheItem in _items.Values)
                    cacheItem.Dispose();
                _items.Clear();
                // Released keys are forgotten too, so a later CleanUp reports none of them.
                _releasedKeys.Clear();
            }
        }

        public void Remove(TKey key, bool hard)
        {
            if (_disposed)
                return;
            // A hard removal never records the key. A soft one records it only when
            // TrackReleasedKeys was set.
            lock (_lock)
                ReleaseKey(key, !hard && _trackReleasedKeys);
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            // The flag is set before Clear, so Remove calls during teardown return at once.
            _disposed = true;
            Clear();
            lock (_lock)
            {
                _items.Dispose();
                _releasedKeys.Dispose();
            }
        }

        public bool ContainsKey(TKey key)
        {
            lock (_lock)
                return InnerContainsKey(key);
        }

        public void RemoveSoftReference(ISoftReference softReference)
        {
            var t = (ObjectCacheItem<TKey, TObject>)softReference;
            var key = t.Data;
            // Items with a default key are never released here.
            if (EqualityComparer<TKey>.Default.Equals(key, default))
                return;
            // Acts only if this item is still the one stored under its key, so a late callback
            // from a replaced item leaves the newer entry alone.
            lock (_lock)
                if (_items.TryGetValue(key, out var value) && t == value)
                    ReleaseKey(key, _trackReleasedKeys);
        }
    }
}
