using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.DataLayer.Collections
{
    /// <summary>
    /// Ordered many-end items: position matters and items can be moved.
    /// </summary>
    public class OrderedDataObjectCollection : DataObjectCollection
    {
        private readonly List<CoreObjectIdentifierEx> _items;

        public OrderedDataObjectCollection(int capacity)
        {
            _items = new List<CoreObjectIdentifierEx>(capacity);
        }

        public override int Count
        {
            get { lock (SyncRoot) return _items.Count; }
        }

        public CoreObjectIdentifierEx this[int index]
        {
            get { lock (SyncRoot) return _items[index]; }
        }

        /// <summary>
        /// Inserts at index; a negative or too large index appends.
        /// </summary>
        public void Add(int index, CoreObjectIdentifierEx item)
        {
            lock (SyncRoot)
            {
                if (index < 0 || index > _items.Count)
                    _items.Add(item);
                else
                    _items.Insert(index, item);
            }
        }

        public void Add(CoreObjectIdentifierEx item) => Add(-1, item);

        public void Add(CoreObjectIdentifier identifier) => Add(-1, new CoreObjectIdentifierEx(identifier));

        public int IndexOf(CoreObjectIdentifierEx item)
        {
            lock (SyncRoot) return _items.IndexOf(item);
        }

        public override bool Contains(CoreObjectIdentifierEx item)
        {
            lock (SyncRoot) return _items.Contains(item);
        }

        public override bool Remove(CoreObjectIdentifierEx item)
        {
            lock (SyncRoot) return _items.Remove(item);
        }

        /// <summary>
        /// Moves the item to newIndex; false when the item is not held.
        /// </summary>
        public bool Move(CoreObjectIdentifierEx item, int newIndex)
        {
            lock (SyncRoot)
            {
                var oldIndex = _items.IndexOf(item);
                // A removal is recorded as a move to -1 (no position): the item stays until it is removed.
                if (oldIndex < 0 || newIndex < 0)
                    return false;
                if (newIndex >= _items.Count)
                    throw new ArgumentOutOfRangeException(nameof(newIndex));
                _items.RemoveAt(oldIndex);
                _items.Insert(newIndex, item);
                return true;
            }
        }

        public bool Replace(CoreObjectIdentifierEx oldItem, CoreObjectIdentifierEx newItem)
        {
            lock (SyncRoot)
            {
                var index = _items.IndexOf(oldItem);
                if (index < 0)
                    return false;
                _items[index] = newItem;
                return true;
            }
        }

        public override void Clear()
        {
            lock (SyncRoot) _items.Clear();
        }

        public override void SetCapacity(int capacity)
        {
            lock (SyncRoot)
            {
                if (capacity > _items.Capacity)
                    _items.Capacity = capacity;
            }
        }

        public override DataObjectCollection Clone()
        {
            lock (SyncRoot)
            {
                var clone = new OrderedDataObjectCollection(_items.Count);
                clone._items.AddRange(_items);
                return clone;
            }
        }

        protected override IReadOnlyList<CoreObjectIdentifierEx> Snapshot()
        {
            lock (SyncRoot) return _items.ToArray();
        }
    }
}
