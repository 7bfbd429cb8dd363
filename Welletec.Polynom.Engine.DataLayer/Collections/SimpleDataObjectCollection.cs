using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.DataLayer.Collections
{
    /// <summary>
    /// Unordered many-end items; an item is held once.
    /// </summary>
    public class SimpleDataObjectCollection : DataObjectCollection
    {
        private readonly List<CoreObjectIdentifierEx> _items;
        private readonly HashSet<CoreObjectIdentifierEx> _set;

        public SimpleDataObjectCollection(int capacity)
        {
            _items = new List<CoreObjectIdentifierEx>(capacity);
            _set = new HashSet<CoreObjectIdentifierEx>(capacity);
        }

        public override int Count
        {
            get { lock (SyncRoot) return _items.Count; }
        }

        /// <summary>
        /// Adds the item unless it is already held; false when it was.
        /// </summary>
        public bool Add(CoreObjectIdentifierEx item)
        {
            lock (SyncRoot)
            {
                if (!_set.Add(item))
                    return false;
                _items.Add(item);
                return true;
            }
        }

        public bool Add(CoreObjectIdentifier identifier) => Add(new CoreObjectIdentifierEx(identifier));

        public override bool Contains(CoreObjectIdentifierEx item)
        {
            lock (SyncRoot) return _set.Contains(item);
        }

        public override bool Remove(CoreObjectIdentifierEx item)
        {
            lock (SyncRoot)
            {
                if (!_set.Remove(item))
                    return false;
                _items.Remove(item);
                return true;
            }
        }

        public override void Clear()
        {
            lock (SyncRoot)
            {
                _items.Clear();
                _set.Clear();
            }
        }

        public override void SetCapacity(int capacity)
        {
            lock (SyncRoot)
            {
                if (capacity > _items.Capacity)
                    _items.Capacity = capacity;
                _set.EnsureCapacity(capacity);
            }
        }

        public override DataObjectCollection Clone()
        {
            lock (SyncRoot)
            {
                var clone = new SimpleDataObjectCollection(_items.Count);
                foreach (var item in _items)
                    clone.Add(item);
                return clone;
            }
        }

        protected override IReadOnlyList<CoreObjectIdentifierEx> Snapshot()
        {
            lock (SyncRoot) return _items.ToArray();
        }
    }
}
