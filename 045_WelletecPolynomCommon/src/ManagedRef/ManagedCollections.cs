namespace Welletec.Polynom.Common.ManagedRef
{
    /// <summary>
    /// Disposable collections for short-lived work sets (used with <c>using</c>). Disposing empties
    /// the collection; with <c>clear</c> set it also gives its storage back.
    /// </summary>
    public class ManagedBag<T> : List<T>, IManagedBlockingCollection<T>, IDisposable
    {
        private readonly bool _clear;

        public ManagedBag(int capacity = 0, bool clear = false) : base(capacity)
        {
            _clear = clear;
        }

        public void Enqueue(T item)
        {
            lock (this)
                Add(item);
        }

        public virtual T Dequeue()
        {
            lock (this)
            {
                if (Count == 0)
                    throw new InvalidOperationException("The collection is empty.");
                var item = this[Count - 1];
                RemoveAt(Count - 1);
                return item;
            }
        }

        public void Dispose()
        {
            Clear();
            if (_clear)
                TrimExcess();
        }
    }

    /// <summary>
    /// Last in, first out.
    /// </summary>
    public class ManagedStack<T> : ManagedBag<T>
    {
    }

    /// <summary>
    /// First in, first out.
    /// </summary>
    public class ManagedConcurentQueue<T> : ManagedBag<T>
    {
        public override T Dequeue()
        {
            lock (this)
            {
                if (Count == 0)
                    throw new InvalidOperationException("The collection is empty.");
                var item = this[0];
                RemoveAt(0);
                return item;
            }
        }
    }

    public class ManagedList<T> : ManagedBag<T>
    {
        public ManagedList(int capacity = 0, bool clear = false) : base(capacity, clear)
        {
        }
    }

    public class ManagedSet<T> : HashSet<T>, IDisposable
    {
        private readonly bool _clear;

        public ManagedSet(int capacity = 0, bool clear = false) : base(capacity)
        {
            _clear = clear;
        }

        public void Dispose()
        {
            Clear();
            if (_clear)
                TrimExcess();
        }
    }

    public class ManagedDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IDisposable
    {
        private readonly bool _clear;

        public ManagedDictionary(int capacity = 0, bool clear = false) : base(capacity)
        {
            _clear = clear;
        }

        public void Dispose()
        {
            Clear();
            if (_clear)
                TrimExcess();
        }
    }

    public static class ManagedCollectionExtensions
    {
        public static ManagedBag<T> ToManagedBag<T>(this IEnumerable<T> source, bool clear = false)
        {
            var bag = new ManagedBag<T>(source is ICollection<T> collection ? collection.Count : 0, clear);
            bag.AddRange(source);
            return bag;
        }

        public static ManagedList<T> ToManagedList<T>(this IEnumerable<T> source, bool clear = false)
        {
            var list = new ManagedList<T>(source is ICollection<T> collection ? collection.Count : 0, clear);
            list.AddRange(source);
            return list;
        }

        public static ManagedSet<T> ToManagedSet<T>(this IEnumerable<T> source, bool clear = false)
        {
            var set = new ManagedSet<T>(0, clear);
            set.UnionWith(source);
            return set;
        }

        public static ManagedDictionary<TKey, TValue> ToManagedDictionary<TSource, TKey, TValue>(this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector, bool clear = false)
        {
            var dictionary = new ManagedDictionary<TKey, TValue>(0, clear);
            foreach (var item in source)
                dictionary.Add(keySelector(item), valueSelector(item));
            return dictionary;
        }

        /// <summary>
        /// Groups the items by key; each group is a bag of the selected values, in source order.
        /// </summary>
        public static ManagedDictionary<TKey, ManagedBag<TValue>> GroupToManagedDictionary<TSource, TKey, TValue>(this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector, bool clear = false)
        {
            var dictionary = new ManagedDictionary<TKey, ManagedBag<TValue>>(0, clear);
            foreach (var item in source)
            {
                var key = keySelector(item);
                if (!dictionary.TryGetValue(key, out var bag))
                    dictionary.Add(key, bag = new ManagedBag<TValue>(0, clear));
                bag.Add(valueSelector(item));
            }
            return dictionary;
        }
    }
}
