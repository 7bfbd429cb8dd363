using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.DataLayer.Collections
{
    /// <summary>
    /// Many-end items of an association with an association class: each linked object (the key)
    /// comes with the association-class object that links it (the value). Enumerating gives the
    /// keys in order.
    /// </summary>
    public abstract class BaseAssociatedDataObjectCollection : DataObjectCollection
    {
        protected readonly List<KeyValuePair<CoreObjectIdentifierEx, CoreObjectIdentifierEx>> Pairs;

        protected BaseAssociatedDataObjectCollection(int capacity)
        {
            Pairs = new List<KeyValuePair<CoreObjectIdentifierEx, CoreObjectIdentifierEx>>(capacity);
        }

        public override int Count
        {
            get { lock (SyncRoot) return Pairs.Count; }
        }

        public CoreObjectIdentifierEx this[int index]
        {
            get { lock (SyncRoot) return Pairs[index].Key; }
        }

        public KeyValuePair<CoreObjectIdentifierEx, CoreObjectIdentifierEx> GetPair(int index)
        {
            lock (SyncRoot) return Pairs[index];
        }

        public IReadOnlyList<KeyValuePair<CoreObjectIdentifierEx, CoreObjectIdentifierEx>> AsKeyValuePairs()
        {
            lock (SyncRoot) return Pairs.ToArray();
        }

        /// <summary>
        /// Adds the pair, or replaces the value when the key is already held.
        /// </summary>
        public void Add(CoreObjectIdentifierEx key, CoreObjectIdentifierEx value)
        {
            lock (SyncRoot)
            {
                var index = InnerIndexOfKey(key);
                if (index >= 0)
                    Pairs[index] = new KeyValuePair<CoreObjectIdentifierEx, CoreObjectIdentifierEx>(key, value);
                else
                    Pairs.Add(new KeyValuePair<CoreObjectIdentifierEx, CoreObjectIdentifierEx>(key, value));
            }
        }

        public void Add(CoreObjectIdentifier key, CoreObjectIdentifier value) =>
            Add(new CoreObjectIdentifierEx(key), new CoreObjectIdentifierEx(value));

        public bool TryGetValue(CoreObjectIdentifierEx key, out CoreObjectIdentifierEx value)
        {
            lock (SyncRoot)
            {
                var index = InnerIndexOfKey(key);
                value = index >= 0 ? Pairs[index].Value : CoreObjectIdentifierEx.Empty;
                return index >= 0;
            }
        }

        public int IndexOfKey(CoreObjectIdentifierEx key)
        {
            lock (SyncRoot) return InnerIndexOfKey(key);
        }

        /// <summary>
        /// Position of the pair whose key or whose association object is item.
        /// </summary>
        public int IndexOf(CoreObjectIdentifierEx item)
        {
            lock (SyncRoot)
            {
                var index = InnerIndexOfKey(item);
                return index >= 0 ? index : Pairs.FindIndex(pair => pair.Value.Equals(item));
            }
        }

        public override bool Contains(CoreObjectIdentifierEx key)
        {
            lock (SyncRoot) return InnerIndexOfKey(key) >= 0;
        }

        public override bool Remove(CoreObjectIdentifierEx key)
        {
            lock (SyncRoot)
            {
                var index = InnerIndexOfKey(key);
                if (index < 0)
                    return false;
                Pairs.RemoveAt(index);
                return true;
            }
        }

        /// <summary>
        /// Puts newKey in place of oldKey, keeping the association object.
        /// </summary>
        public bool Replace(CoreObjectIdentifierEx oldKey, CoreObjectIdentifierEx newKey)
        {
            lock (SyncRoot)
            {
                var index = InnerIndexOfKey(oldKey);
                if (index < 0)
                    return false;
                Pairs[index] = new KeyValuePair<CoreObjectIdentifierEx, CoreObjectIdentifierEx>(newKey, Pairs[index].Value);
                return true;
            }
        }

        /// <summary>
        /// Moves the pair with this key to newIndex; false when the key is not held.
        /// </summary>
        public bool Move(CoreObjectIdentifierEx key, int newIndex)
        {
            lock (SyncRoot)
            {
                var oldIndex = InnerIndexOfKey(key);
                // A removal is recorded as a move to -1 (no position): the item stays until it is removed.
                if (oldIndex < 0 || newIndex < 0)
                    return false;
                if (newIndex >= Pairs.Count)
                    throw new ArgumentOutOfRangeException(nameof(newIndex));
                var pair = Pairs[oldIndex];
                Pairs.RemoveAt(oldIndex);
                Pairs.Insert(newIndex, pair);
                return true;
            }
        }

        public override void Clear()
        {
            lock (SyncRoot) Pairs.Clear();
        }

        public override void SetCapacity(int capacity)
        {
            lock (SyncRoot)
            {
                if (capacity > Pairs.Capacity)
                    Pairs.Capacity = capacity;
            }
        }

        public override DataObjectCollection Clone()
        {
            lock (SyncRoot)
            {
                var clone = CreateEmpty(Pairs.Count);
                clone.Pairs.AddRange(Pairs);
                return clone;
            }
        }

        protected abstract BaseAssociatedDataObjectCollection CreateEmpty(int capacity);

        protected override IReadOnlyList<CoreObjectIdentifierEx> Snapshot()
        {
            lock (SyncRoot) return Pairs.Select(pair => pair.Key).ToArray();
        }

        private int InnerIndexOfKey(CoreObjectIdentifierEx key) => Pairs.FindIndex(pair => pair.Key.Equals(key));
    }

    /// <summary>
    /// Unordered items with association objects.
    /// </summary>
    public class AssociatedDataObjectCollection : BaseAssociatedDataObjectCollection
    {
        public AssociatedDataObjectCollection(int capacity) : base(capacity) { }

        protected override BaseAssociatedDataObjectCollection CreateEmpty(int capacity) => new AssociatedDataObjectCollection(capacity);
    }

    /// <summary>
    /// Ordered items with association objects.
    /// </summary>
    public class OrderedAssociatedDataObjectCollection : BaseAssociatedDataObjectCollection
    {
        public OrderedAssociatedDataObjectCollection(int capacity) : base(capacity) { }

        protected override BaseAssociatedDataObjectCollection CreateEmpty(int capacity) => new OrderedAssociatedDataObjectCollection(capacity);
    }
}
