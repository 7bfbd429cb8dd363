/*
 * Keeps a set of core object identifiers, optionally in insertion order, and turns them into
 * objects through the CoreObjectManager when they are read. In ordered mode a list holds the
 * sequence, and a dictionary maps each identifier to an IndexedItem whose Index must equal its
 * list position. In unordered mode only the dictionary is used. Reads and writes of the item state
 * happen under the lock on _items, and the private helpers named with Inner assume that lock is
 * already held. Each membership change calls AddedToCollection or RemovedFromCollection on the
 * affected CoreObject, and a RightChangedEvent delivered through EventProcessing raises
 * ItemRightChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Core.Entity.Collection
{
    internal class CoreObjectCollectionPrivate : ICoreObjectCollectionPrivate
    {
        private readonly CoreObjectManager _coreObjectManager;
        private readonly bool _ordered;
        /// <summary>
        /// Identifier sequence used only when _ordered is true. It is also the lock object in both
        /// modes, since it is never reassigned, while InnerAssign replaces _itemsById.
        /// </summary>
        private readonly List<CoreObjectIdentifier> _items = new List<CoreObjectIdentifier>();
        /// <summary>
        /// Membership map in both modes and the source of Count. In ordered mode each entry's Index
        /// must equal the identifier's position in _items, which CheckConsistency verifies; for
        /// example, _items [A,B] means A has Index 0 and B has Index 1.
        /// </summary>
        private Dictionary<CoreObjectIdentifier, IndexedItem> _itemsById = new Dictionary<CoreObjectIdentifier, IndexedItem>();

        /// <summary>
        /// Pairs an identifier with its position. Index is mutable so removals and moves can shift
        /// positions in place without rebuilding entries.
        /// </summary>
        private class IndexedItem
        {
            public readonly CoreObjectIdentifier Identifier;
            public int Index;

            public IndexedItem(CoreObjectIdentifier identifier, int index)
            {
                Identifier = identifier;
                Index = index;
            }
        }

        public CoreObjectCollectionPrivate(CoreObjectManager coreObjectManager, bool ordered)
        {
            _coreObjectManager = coreObjectManager;
            _ordered = ordered;

            // Combining the handler here sets the get-only EventProcessing property, which can
            // only be assigned in the constructor.
            EventProcessing += OnEventProcessing;
        }

        public int Count
        {
            get
            {
                lock (_items)
                {
                    // Counts the dictionary rather than the list, so the value is right in
                    // unordered mode, where _items stays empty.
                    return _itemsById.Count;
                }
            }
        }

        /// <summary>
        /// Caller must hold the lock. Unordered mode walks the dictionary keys with ElementAt, so
        /// the position follows the dictionary's enumeration order and the cost grows with index.
        /// Ordered mode reads the list directly. An out-of-range index throws
        /// ArgumentOutOfRangeException in both modes.
        /// </summary>
        private CoreObjectIdentifier GetByIndex(int index)
        {
            if (!_ordered)
                return _itemsById.Keys.ElementAt(index);
            return _items[index];
        }

        public ICoreObject this[int index]
        {
            get
            {
                try
                {
                    lock (_items)
                    {
                        // The object is fetched with the true flag and a Lightweight load. Any
                        // failure, including a bad index, is logged and rethrown unchanged.
                        return _coreObjectManager.GetObject(GetByIndex(index), true, DataObjectLoadType.Lightweight);
                    }
                }
                catch (Exception e)
                {
                    Logger.Current.Error(e);
                    throw;
                }
            }
        }

        public ICoreObject this[CoreObjectIdentifier key] => GetObject(key);

        /// <summary>
        /// An absent identifier gives null rather than throwing, which TryGetValue and the key
        /// indexer rely on.
        /// </summary>
        private ICoreObject GetObject(CoreObjectIdentifier id)
        {
            lock (_items)
            {
                if (_itemsById.TryGetValue(id, out IndexedItem item))
                {
                    return _coreObjectManager.GetObject(item.Identifier, true, DataObjectLoadType.Lightweight);
                }
                return null;
            }
        }

        /// <summary>
        /// Replaces the contents with collection and reports through the out lists which
        /// identifiers left and which arrived. It returns false, with both lists empty, when
        /// nothing would change. Ordered mode compares the exact sequence, so [A,B] against [B,A]
        /// counts as a change, while unordered mode compares only membership and returns false for
        /// that pair.
        /// </summary>
        protected bool InnerAssign(IReadOnlyCollection<ICoreObject> collection, out List<CoreObjectIdentifier> oldItems, out List<CoreObjectIdentifier> newItems)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            oldItems = new List<CoreObjectIdentifier>();
            newItems = new List<CoreObjectIdentifier>();
            lock (_items)
            {
                if (_ordered && _items.Count == collection.Count)
                {
                    if (_items.SequenceEqual(collection.Select(t => t.Identifier)))
                    {
                        return false;
                    }
                }
                // Builds the replacement map before touching state, with indices in the
                // collection's order. A duplicate identifier in collection makes Dictionary.Add
                // throw ArgumentException here, leaving the collection unchanged.
                var itemsById = new Dictionary<CoreObjectIdentifier, IndexedItem>(collection.Count);
                int i = 0;
                foreach (var item in collection)
                {
                    itemsById.Add(item.Identifier, new IndexedItem(item.Identifier, i++));
                }
                // Equal counts plus no old key missing from the new map means the same set,
                // because the new map's keys are distinct.
                if (!_ordered && _itemsById.Count == itemsById.Count)
                {
                    if (!_itemsById.Keys.Except(itemsById.Keys).Any())
                        return false;
                }

                // Both diffs are taken against the old _itemsById, so they must run before it is
                // swapped at the end. Example: old {A,B} and new {B,C} give oldItems [A] and
                // newItems [C]; B gets no notification.
                oldItems.AddRange(_itemsById.Keys.Where(t => !itemsById.ContainsKey(t)));
                // Departed items are loaded with the false flag, and any that do not come back as
                // a CoreObject are skipped without notice.
                foreach (var oldItem in oldItems.Select(t => _coreObjectManager.GetObject(t, false, DataObjectLoadType.Lightweight)).OfType<CoreObject>())
                {
                    oldItem.RemovedFromCollection(this);
                }
                // The foreach casts each new element to CoreObject, so an ICoreObject of another
                // type throws InvalidCastException partway through, after earlier notifications
                // were already sent.
                foreach (CoreObject coreObject in collection.Where(coreObject => !_itemsById.ContainsKey(coreObject.Identifier)))
                {
                    newItems.Add(coreObject.Identifier);
                    coreObject.AddedToCollection(this);
                }

                if (_ordered)
                {
                    _items.Clear();
                    _items.AddRange(collection.Select(t => t.Identifier));
                }
                // The map is replaced rather than cleared, so the old one that the diff queries
                // read stays intact until this point.
                _itemsById = itemsById;
            }
            return true;
        }

        public virtual bool Assign(IReadOnlyCollection<ICoreObject> collection)
        {
            // Discards the diff lists; derived classes can call InnerAssign directly to receive
            // them.
            return InnerAssign(collection, out _, out _);
        }

        public bool Any()
        {
            lock (_items)
            {
                return _itemsById.Count > 0;
            }
        }

        public bool Contains(CoreObjectIdentifier id)
        {
            return ContainsKey(id);
        }

        public virtual void Add(ICoreObject obj)
        {
            lock (_items)
            {
                AddInner(obj);
            }
        }

        /// <summary>
        /// Caller must hold the lock. An identifier already present returns early without a
        /// notification, so repeated adds change nothing.
        /// </summary>
        private void AddInner(ICoreObject obj)
        {
            try
            {
                if (obj == null)
                    throw new ArgumentNullException(nameof(obj));
                if (_itemsById.ContainsKey(obj.Identifier))
                    return;
                // The new item's index is the current count, which is its position after the
                // append below, and in unordered mode its place in the dictionary's order.
                _itemsById.Add(obj.Identifier, new IndexedItem(obj.Identifier, _itemsById.Count));
                if (_ordered)
                {
                    _items.Add(obj.Identifier);
                }
                ((CoreObject)obj).AddedToCollection(this);
            }
            catch (Exception e)
            {
                Logger.Current.Error(e);
                throw;
            }
        }

        public void Add(CoreObjectIdentifier key, ICoreObject obj)
        {
            Add(obj);
        }

        /// <summary>
        /// A null sequence is ignored, unlike Add, which throws. All elements are added under one
        /// lock; if one fails, for example a null element, the ones before it stay added.
        /// </summary>
        public virtual void AddRange(IEnumerable<ICoreObject> collection)
        {
            if (collection == null)
                return;
            lock (_items)
            {
                foreach (var coreObject in collection)
                {
                    AddInner(coreObject);
                }
            }
        }

        public virtual bool Remove(ICoreObject obj)
        {
            try
            {
                if (obj == null)
                    throw new ArgumentNullException(nameof(obj));
                return Remove(obj.Identifier);
            }
            catch (Exception e)
            {
                Logger.Current.Error(e);
                throw;
            }
        }

        public bool Remove(CoreObjectIdentifier key)
        {
            lock (_items)
            {
                return RemoveInner(key);
            }
        }

        public IDictionary<CoreObjectIdentifier, ICoreObject> ToDictionary(DataObjectLoadType loadType = DataObjectLoadType.Full)
        {
            // Loads every member with the given load type, Full by default, and keys the result by
            // identifier.
            return GetObjects(loadType).ToDictionary(i => i.Identifier, i => i);
        }

        /// <summary>
        /// Caller must hold the lock. In ordered mode the stored Index locates the list slot
        /// directly. The removal notification is skipped when the manager returns null for the
        /// identifier.
        /// </summary>
        private bool RemoveInner(CoreObjectIdentifier key)
        {
            if (!_itemsById.TryGetValue(key, out IndexedItem indexedItem))
            {
                return false;
            }
            if (_ordered)
            {
                _items.RemoveAt(indexedItem.Index);
            }
            _itemsById.Remove(key);
            ((CoreObject)_coreObjectManager.GetObject(indexedItem.Identifier, false, DataObjectLoadType.Lightweight))?.RemovedFromCollection(this);

            if (_ordered)
            {
                // Only entries after the removed slot shift down, which keeps Index equal to list
                // position. Example: removing A from [A,B,C] leaves [B,C], with B going from 1 to
                // 0 and C from 2 to 1.
                foreach (var value in _itemsById.Where(t => t.Value.Index > indexedItem.Index))
                {
                    value.Value.Index--;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the identifiers actually removed, in collection order. Ones not present are
        /// skipped, and a duplicate is listed once because its second RemoveInner returns false.
        /// </summary>
        protected List<CoreObjectIdentifier> InnerRemoveRange(IReadOnlyCollection<ICoreObject> collection)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            var result = new List<CoreObjectIdentifier>(collection.Count);
            lock (_items)
            {
                // AddRange enumerates the lazy Where/Select at once, so every RemoveInner side
                // effect runs while the lock is still held.
                result.AddRange(collection.Where(obj => RemoveInner(obj.Identifier)).Select(obj => obj.Identifier));
            }
            return result;
        }

        public virtual void RemoveRange(IReadOnlyCollection<ICoreObject> collection)
        {
            try
            {
                InnerRemoveRange(collection);
            }
            catch (Exception e)
            {
                Logger.Current.Error(e);
                throw;
            }
        }

        public int IndexOf(ICoreObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return IndexOf(obj.GetIdentifier());
        }

        public bool Contains(ICoreObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            return ContainsKey(obj.Identifier);
        }

        public bool ContainsKey(CoreObjectIdentifier key)
        {
            lock (_items)
            {
                return _itemsById.ContainsKey(key);
            }
        }

        /// <summary>
        /// Returns null without changes when the indices are equal, otherwise returns the moved
        /// object. In ordered mode both indices are checked against the count before removal, so
        /// newIndex may be the last slot. Example: for [A,B,C,D], Move(0,2) removes A to leave B0
        /// C1 D2, inserts A at 2 to give [B,C,A,D], bumps D to 3 and stores A at 2.
        /// </summary>
        public virtual ICoreObject Move(int oldIndex, int newIndex)
        {
            if (oldIndex == newIndex)
                return null;
            lock (_items)
            {
                try
                {
                    if (_ordered)
                    {
                        if (oldIndex < 0 || oldIndex >= _items.Count)
                            throw new ArgumentException(nameof(oldIndex));
                        if (newIndex < 0 || newIndex >= _items.Count)
                            throw new ArgumentException(nameof(newIndex));
                    }
                    var id = GetByIndex(oldIndex);
                    // The move is done as a removal followed by an insert at newIndex. RemoveInner
                    // tells the object it left this collection; it is told below that it is back.
                    RemoveInner(id);
                    if (_ordered)
                    {
                        _items.Insert(newIndex, id);
                    }
                    // The moved identifier is absent from the map during this loop, so only the
                    // other entries at or after newIndex shift up; its own entry is written next.
                    foreach (var item in _itemsById)
                    {
                        if (item.Value.Index >= newIndex)
                        {
                            item.Value.Index++;
                        }
                    }
                    _itemsById[id] = new IndexedItem(id, newIndex);
                    ((CoreObject)_coreObjectManager.GetObject(id, false, DataObjectLoadType.Lightweight))?.AddedToCollection(this);

                    return _coreObjectManager.GetObject(id, true, DataObjectLoadType.Lightweight);
                }
                catch (Exception e)
                {
                    // Logs the requested indices and the current list count before the error, then
                    // rethrows.
                    Logger.Current.Info($"Can't move from {oldIndex} to {newIndex} (count {_items.Count})");
                    Logger.Current.Error(e);
                    throw;
                }
            }
        }

        public virtual void Clear()
        {
            lock (_items)
            {
                // Each member that loads as a CoreObject is told it was removed before the state
                // is emptied.
                foreach (var oldItem in _itemsById.Keys.Select(t => _coreObjectManager.GetObject(t, false, DataObjectLoadType.Lightweight)).OfType<CoreObject>())
                {
                    oldItem.RemovedFromCollection(this);
                }
                if (_ordered)
                {
                    _items.Clear();
                }
                _itemsById.Clear();
            }
        }

        public bool TryGetValue(CoreObjectIdentifier key, out ICoreObject obj)
        {
            obj = GetObject(key);
            return obj != null;
        }

        public IReadOnlyList<ICoreObject> ToList()
        {
            return GetSource(DataObjectLoadType.Full);
        }

        public CoreObjectIdentifier IdentifierAt(int index)
        {
            // Goes through the int indexer, so it loads the object only to read its identifier,
            // and an out-of-range index is logged and rethrown.
            return this[index].Identifier;
        }

        public int IndexOf(IIdentificable identificable)
        {
            // A null argument gives -1 instead of throwing, unlike IndexOf(ICoreObject).
            if (identificable != null)
                return IndexOf(identificable.GetIdentifier());
            return -1;
        }

        public void Add(IIdentificable identificable)
        {
            // Only ICoreObject instances can be added. Anything else, null included, is rejected
            // with ArgumentNullException.
            if (identificable is ICoreObject coreObject)
            {
                Add(coreObject);
                return;
            }
            throw new ArgumentNullException(nameof(identificable));
        }

        public void Add(CoreObjectIdentifier key, IIdentificable identifier)
        {
            // This keyed IIdentificable overload always throws and changes nothing.
            throw new InvalidOperationException();
        }

        public bool TryGetValue(CoreObjectIdentifier key, out IIdentificable identifier)
        {
            if (GetObject(key) is IIdentificable coreObject)
            {
                identifier = coreObject;
                return true;
            }
            identifier = null;
            return false;
        }

        public bool Remove(IIdentificable identifier)
        {
            // An identifier equal to CoreObjectIdentifier.Empty is rejected as if the argument
            // were null.
            if (identifier.GetIdentifier().Equals(CoreObjectIdentifier.Empty))
                throw new ArgumentNullException(nameof(identifier));
            return Remove(identifier.GetIdentifier());
        }

        public int IndexOf(CoreObjectIdentifier identifier)
        {
            lock (_items)
            {
                if (_itemsById.TryGetValue(identifier, out IndexedItem indexedItem))
                {
                    return indexedItem.Index;
                }
            }
            return -1;
        }

        public IReadOnlyList<ICoreObject> GetObjects(DataObjectLoadType loadType = DataObjectLoadType.Full)
        {
            return GetSource(loadType);
        }

        /// <summary>
        /// Loads all members in one call to the manager. Ordered mode then rebuilds the result in
        /// _items order through a managed dictionary that the using block disposes. Identifiers the
        /// manager does not return are left out, so the result can be shorter than Count. Unordered
        /// mode returns the manager's list as is.
        /// </summary>
        public IReadOnlyList<ICoreObject> GetSource(DataObjectLoadType loadType = DataObjectLoadType.Full)
        {
            lock (_items)
            {
                var idsLoaded = _coreObjectManager.GetObjects(_itemsById.Keys, loadType);
                if (!_ordered)
                    return idsLoaded;
                using (var dict = idsLoaded.ToManagedDictionary(t => t.Identifier, t => t))
                {
                    var result = new List<ICoreObject>(_items.Count);
                    foreach (var key in _items)
                    {
                        if (dict.TryGetValue(key, out ICoreObject id))
                        {
                            result.Add(id);
                        }
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Raised without arguments when a RightChangedEvent arrives through OnEventProcessing, or
        /// when OnItemRightChanged is called directly.
        /// </summary>
        public event Action ItemRightChanged;

        public void OnItemRightChanged()
        {
            ItemRightChanged?.Invoke();
        }

        public IReadOnlyList<CoreObjectIdentifier> GetIdentifiers()
        {
            lock (_items)
            {
                var items = new List<CoreObjectIdentifier>(_itemsById.Count);
                // Copies into a new list under the lock, so callers can enumerate the snapshot
                // while the collection keeps changing.
                items.AddRange(_ordered ? (IEnumerable<CoreObjectIdentifier>)_items : _itemsById.Keys);
                return items;
            }
        }

        public ISubscriptionsManager SubscriptionsManager => _coreObjectManager.SubscriptionsManager;

        public EventProcessing EventProcessing { get; }

        public IReadOnlyCollection<IPublisher> Publishers { get; set; }

        /// <summary>
        /// Runs for each event passed through EventProcessing; every event type other than
        /// RightChangedEvent is ignored.
        /// </summary>
        private void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            if (@event is RightChangedEvent)
            {
                OnItemRightChanged();
            }
        }

        /// <summary>
        /// Checks the ordered-mode invariant: the list and map have the same count, every listed
        /// identifier is in the map, and each stored Index equals its list position. Unordered mode
        /// has no list to check and returns at once.
        /// </summary>
        public void CheckConsistency()
        {
            lock (_items)
            {
                if (!_ordered)
                    return;
                if (_items.Count != _itemsById.Count)
                    throw new InvalidOperationException($"Expected count {_items.Count}, but actual count {_itemsById.Count}");
                for (int i = 0; i < _items.Count; i++)
                {
                    var key = _items[i];
                    if (!_itemsById.TryGetValue(key, out var indexedItem))
                        throw new InvalidOperationException($"Key {key} not exists");
                    if (indexedItem.Index != i)
                        throw new IndexOutOfRangeException($"Expected {i}, but found {indexedItem.Index} for object {key}");
                }
            }
        }
    }
}
