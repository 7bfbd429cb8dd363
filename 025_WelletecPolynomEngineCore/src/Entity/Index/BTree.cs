namespace Welletec.Polynom.Engine.Core.Entity.Index
{
    /// <summary>
    /// Ordered multimap behind <see cref="CoreIndex"/>: keys kept sorted by their own comparison,
    /// each with the values stored under it. Callers lock around it.
    /// </summary>
    internal sealed class BTree<TKey, TValue> where TKey : IComparable<TKey>
    {
        private readonly List<KeyValuePair<TKey, List<TValue>>> _items = new();
        private readonly bool _allowDuplicates;

        public BTree(int degree, bool allowDuplicates)
        {
            _allowDuplicates = allowDuplicates;
        }

        private int Search(TKey key)
        {
            int lo = 0, hi = _items.Count - 1;
            while (lo <= hi)
            {
                var mid = (lo + hi) / 2;
                var cmp = _items[mid].Key.CompareTo(key);
                if (cmp == 0) return mid;
                if (cmp < 0) lo = mid + 1; else hi = mid - 1;
            }
            return ~lo;
        }

        public void Insert(TKey key, TValue value)
        {
            var index = Search(key);
            if (index >= 0)
            {
                if (!_allowDuplicates) throw new ArgumentException("Duplicate key");
                _items[index].Value.Add(value);
                return;
            }
            _items.Insert(~index, new KeyValuePair<TKey, List<TValue>>(key, new List<TValue> { value }));
        }

        public void Delete(TKey key, TValue value)
        {
            var index = Search(key);
            if (index < 0) return;
            var values = _items[index].Value;
            values.Remove(value);
            if (values.Count == 0) _items.RemoveAt(index);
        }

        public IEnumerable<TValue> Find(TKey key)
        {
            var index = Search(key);
            return index < 0 ? Array.Empty<TValue>() : _items[index].Value.ToList();
        }

        /// <summary>
        /// Every value whose key the given (possibly partial) key compares equal to.
        /// </summary>
        public IEnumerable<TValue> FindRange(TKey key)
        {
            return _items.Where(item => key.CompareTo(item.Key) == 0).SelectMany(item => item.Value).ToList();
        }
    }
}
