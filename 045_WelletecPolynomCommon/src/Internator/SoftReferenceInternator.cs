using System.Collections;
using Welletec.Polynom.Common.ManagedRef;

namespace Welletec.Polynom.Common.Internator
{
    /// <summary>
    /// Keeps one instance per equal value through soft references; an entry goes when its object
    /// has been collected. Entries are grouped by the object's hash code.
    /// </summary>
    public class SoftReferenceInternator<TObj, TData> : Internator<TObj>, ISoftReferenceHolder, IEnumerable<TObj>, IDisposable where TObj : class
    {
        private readonly IEqualityComparer<TObj> _comparer;
        private readonly TimeSpan _timeSpan;
        private readonly Dictionary<int, Pluribus<SoftReferenceInternatorItem<TObj, TData>>> _items = new();
        private readonly WeakReference<ISoftReferenceHolder> _holder;

        /// <summary>
        /// timeSpan is how long an object is held strongly after its last Add; null or zero means
        /// only weakly.
        /// </summary>
        public SoftReferenceInternator(IEqualityComparer<TObj> comparer, TimeSpan? timeSpan)
        {
            _comparer = comparer ?? EqualityComparer<TObj>.Default;
            _timeSpan = SoftReferenceProcessorStatic.Instance.CalculateTimeSpan(timeSpan ?? TimeSpan.Zero);
            _holder = new WeakReference<ISoftReferenceHolder>(this);
        }

        public override TObj Add(TObj value) => Add(value, default);

        public TObj Add(TObj obj, TData data)
        {
            if (obj == null)
                return null;
            var hash = obj.GetHashCode();
            lock (_items)
            {
                if (_items.TryGetValue(hash, out var bucket))
                {
                    foreach (var item in bucket)
                    {
                        var stored = item.GetStoredObject(_timeSpan);
                        if (stored != null && _comparer.Equals(stored, obj))
                            return stored;
                    }
                }
                var newItem = new SoftReferenceInternatorItem<TObj, TData>(_holder, data, obj, _timeSpan);
                _items[hash] = bucket.Count == 0
                    ? new Pluribus<SoftReferenceInternatorItem<TObj, TData>>(newItem)
                    : new Pluribus<SoftReferenceInternatorItem<TObj, TData>>(bucket, newItem, PluribusOperation.Add, null);
                return obj;
            }
        }

        public int Count
        {
            get
            {
                lock (_items)
                    return _items.Values.Sum(t => t.Count);
            }
        }

        public void RemoveSoftReference(ISoftReference softReference)
        {
            if (softReference is not SoftReferenceInternatorItem<TObj, TData> item)
                return;
            lock (_items)
            {
                if (!_items.TryGetValue(item.Hash, out var bucket))
                    return;
                bucket = new Pluribus<SoftReferenceInternatorItem<TObj, TData>>(bucket, item, PluribusOperation.Remove, ReferenceEqualityComparer.Instance);
                if (bucket.Count == 0)
                    _items.Remove(item.Hash);
                else
                    _items[item.Hash] = bucket;
            }
            item.Dispose();
        }

        public IEnumerator<TObj> GetEnumerator()
        {
            List<TObj> result;
            lock (_items)
                result = _items.Values.SelectMany(t => t).Select(t => t.StoredObject).Where(t => t != null).ToList();
            return result.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
            lock (_items)
            {
                foreach (var item in _items.Values.SelectMany(t => t))
                    item.Dispose();
                _items.Clear();
            }
        }
    }
}
