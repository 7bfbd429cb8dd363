using System.Collections;

namespace Welletec.Polynom.Common.ManagedRef
{
    /// <summary>
    /// An immutable set of one or more items: a single item is held without an array. Adding or
    /// removing builds a new value.
    /// </summary>
    public readonly struct Pluribus<T> : IReadOnlyCollection<T>
    {
        private readonly T _single;
        private readonly T[] _many;

        public Pluribus(T item)
        {
            _single = item;
            _many = null;
            Count = 1;
        }

        private Pluribus(T[] items)
        {
            _single = default;
            _many = items.Length == 1 ? null : items;
            if (items.Length == 1)
                _single = items[0];
            Count = items.Length;
        }

        /// <summary>
        /// Remove drops the first item equal to item (by comparer, or the default one); Add appends it.
        /// </summary>
        public Pluribus(Pluribus<T> source, T item, PluribusOperation operation, IEqualityComparer<T> comparer)
            : this(Apply(source, item, operation, comparer ?? EqualityComparer<T>.Default))
        {
        }

        private static T[] Apply(Pluribus<T> source, T item, PluribusOperation operation, IEqualityComparer<T> comparer)
        {
            var items = source.ToList();
            if (operation == PluribusOperation.Add)
            {
                items.Add(item);
            }
            else
            {
                var index = items.FindIndex(t => comparer.Equals(t, item));
                if (index >= 0)
                    items.RemoveAt(index);
            }
            return items.ToArray();
        }

        public int Count { get; }

        public IEnumerator<T> GetEnumerator()
        {
            if (_many != null)
                return ((IEnumerable<T>)_many).GetEnumerator();
            return Count == 1 ? ((IEnumerable<T>)new[] { _single }).GetEnumerator() : Enumerable.Empty<T>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
