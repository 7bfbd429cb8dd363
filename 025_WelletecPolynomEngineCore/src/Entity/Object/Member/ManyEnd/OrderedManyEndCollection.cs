/*
 * Holds the ordered list of object identifiers behind a many-end member, with copy-on-write. A
 * collection received from FromDataCollection is kept as is until the first change, which clones
 * it first. Lookups try an identifier without its oid, then with it. Objects are resolved through
 * the owning member's ObjectCache, and that member is told to reset or clear its cached objects
 * after each change. Change notifications are raised after _lock is released.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.DataLayer.Collections;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;

internal class OrderedManyEndCollection : ManyEndCollection
{
    /// <summary>
    /// Either shared with a data collection, when IsCopy is false, or owned by this instance.
    /// </summary>
    private OrderedDataObjectCollection _collection;
    private readonly object _lock = new();
    public OrderedManyEndCollection(IManyEndMember owner)
        : base(owner)
    {
    }

    private OrderedDataObjectCollection Collection
    {
        get
        {
            if (_collection == null)
                CopyOnWrite();
            return _collection;
        }
    }

    /// <summary>
    /// Runs at most once per shared collection, while IsCopy stays true. It clones an adopted
    /// collection. With no collection, it creates an empty one: typed by role when both a vault and
    /// a role are available, and a plain one with capacity 0 otherwise.
    /// </summary>
    private void CopyOnWrite()
    {
        if (IsCopy)
            return;
        IsCopy = true;
        if (_collection != null)
        {
            _collection = (OrderedDataObjectCollection)_collection.Clone();
            return;
        }

        var vault = Manager?.Repository.Vault;
        var role = ((IRoleMember)Owner)?.TypeInfo;
        if (vault == null || role == null)
            _collection = new OrderedDataObjectCollection(0);
        else
        {
            _collection = (OrderedDataObjectCollection)DataVault.CreateDataObjectCollectionByRole(role, 0);
        }
    }

    public override ICoreObject this[int index]
    {
        // Maps the position to its identifier, then resolves the object through the owner's cache.
        // The result is null when there is no owner.
        get { lock (_lock) return ((ManyEndMember)Owner)?.ObjectCache.GetCoreObject(Collection[index].Identifier, Manager); }
    }

    public override int RawCount
    {
        get { lock (_lock) return Collection.Count; }
    }

    public override ICoreObject this[CoreObjectIdentifier key]
    {
        get => GetObject(key);
    }

    /// <summary>
    /// Clearing raises a reset notification. The items that follow are added without any per-item
    /// notification.
    /// </summary>
    private void InnerAssign(IReadOnlyCollection<ICoreObject> collection)
    {
        ArgumentNullException.ThrowIfNull(collection);
        lock (_lock)
        {
            InnerClear();
            SetCapacity(collection.Count);
            foreach (var item in collection)
            {
                AddInner(item);
            }
        }
    }

    public override void Add(CoreObjectIdentifierEx identifier)
    {
        lock (_lock)
        {
            AddInner(identifier);
        }

        NotifyAddCollectionChanged(identifier.Identifier);
    }

    public override bool Assign(IReadOnlyCollection<ICoreObject> collection)
    {
        InnerAssign(collection);
        return true;
    }

    public override bool Any()
    {
        return Collection.Count > 0;
    }

    public override bool Contains(CoreObjectIdentifier id)
    {
        lock (_lock)
        {
            var identifier = new CoreObjectIdentifierEx(id);
            // A stored identifier may have been recorded with or without its oid, so both forms
            // are tested.
            return Collection.Contains(identifier) || Collection.Contains(new CoreObjectIdentifierEx(id, withOid: true));
        }
    }

    public override void Add(ICoreObject obj)
    {
        lock (_lock)
        {
            AddInner(obj);
        }
        NotifyAddCollectionChanged(obj.ToCoreObjectIdentifier());
    }

    private void AddInner(ICoreObject coreObject)
    {
        ArgumentNullException.ThrowIfNull(coreObject);
        ((ManyEndMember)Owner)?.ObjectCache.AddCoreObject(coreObject);
        // The transient flag is stored alongside the identifier.
        AddInner(new CoreObjectIdentifierEx(coreObject.Identifier, coreObject.IsTransient));
    }

    private void AddInner(CoreObjectIdentifierEx identifierEx)
    {
        CopyOnWrite();
        // Copy-on-write runs first so that an adopted shared collection is never changed in place.
        _collection.Add(-1, identifierEx);
        ((ManyEndMember)Owner)?.ResetCoreObjects();
    }

    public override void AddRange(IEnumerable<ICoreObject> collection)
    {
        if (collection == null)
            return;

        // Materialised once, so the items that are added and the identifiers in the notification
        // come from the same pass.
        var list = collection as IReadOnlyCollection<ICoreObject> ?? collection.ToList();
        lock (_lock)
        {
            foreach (var obj in list)
                AddInner(obj);
        }
        NotifyAddRangeCollectionChanged(list.Select(i => i.Identifier).ToList());
    }

    public override bool Remove(CoreObjectIdentifier key)
    {
        lock (_lock)
        {
            return RemoveInner(key);
        }
    }

    /// <summary>
    /// Tries the plain key, then the oid form. The cache entry is removed only if one of them was
    /// found, and false is returned when neither was present.
    /// </summary>
    private bool RemoveInner(CoreObjectIdentifier identifier)
    {
        var key = new CoreObjectIdentifierEx(identifier);
        CopyOnWrite();
        if (!_collection.Remove(key))
        {
            key = new CoreObjectIdentifierEx(identifier, withOid: true);
            if (!_collection.Remove(key))
                return false;
        }
        ((ManyEndMember)Owner)?.ObjectCache.RemoveCoreObject(identifier);
        return true;
    }

    private List<CoreObjectIdentifier> InnerRemoveRange(IEnumerable<ICoreObject> collection)
    {
        var removedIdentifier = new List<CoreObjectIdentifier>();
        ArgumentNullException.ThrowIfNull(collection);
        lock (_lock)
        {
            // The Where runs inside the lock as AddRange enumerates it, so RemoveInner is called
            // exactly once per item. Only the identifiers that were actually removed are kept.
            removedIdentifier.AddRange(collection.Where(obj => RemoveInner(obj.Identifier)).Select(obj => obj.Identifier));
        }

        return removedIdentifier;
    }

    public override bool Remove(ICoreObject obj)
    {
        ArgumentNullException.ThrowIfNull(obj);
        lock (_lock)
        {
            if (!RemoveInner(obj.Identifier))
                return false;
        }
        NotifyRemoveCollectionChanged(obj);
        return true;
    }

    public override void RemoveRange(IEnumerable<ICoreObject> collection)
    {
        var removedIdentifier = InnerRemoveRange(collection);
        // No notification is raised when nothing was removed.
        if (removedIdentifier.Count > 0)
            NotifyRemoveRangeCollectionChanged(removedIdentifier);
    }

    public override int IndexOf(ICoreObject obj)
    {
        if (obj == null)
            throw new ArgumentNullException(nameof(obj));

        return IndexOf(obj.GetIdentifier());
    }

    public override bool Contains(ICoreObject obj)
    {
        return Contains(obj.ToCoreObjectIdentifier());
    }

    public override CoreObjectIdentifierEx Move(int oldIndex, int newIndex)
    {
        var id = MoveInner(oldIndex, newIndex);
        if (!id.IsEmpty)
            NotifyMoveCollectionChanged(id.Identifier, oldIndex, newIndex);
        return id;
    }
    
    private CoreObjectIdentifierEx MoveInner(int oldIndex, int newIndex)
    {
        // Equal indices return Empty, so Move raises no notification.
        if (oldIndex == newIndex)
            return CoreObjectIdentifierEx.Empty;
        lock (_lock)
        {
            try
            {
                if (oldIndex < 0 || oldIndex >= Collection.Count)
                    throw new ArgumentException(null, nameof(oldIndex));
                if (newIndex < 0 || newIndex >= Collection.Count)
                    throw new ArgumentException(null, nameof(newIndex));
                var idt = Collection[oldIndex];
                CopyOnWrite();
                _collection.Move(idt, newIndex);
                ((ManyEndMember)Owner)?.ResetCoreObjects();
                return idt;
            }
            catch (Exception e)
            {
                // Range errors and any other failure are wrapped. For example, with count 3,
                // Move(0, 3) fails the newIndex check and throws "Can't move from 0 to 3 (count
                // 3)".
                throw new InvalidOperationException($"Can't move from {oldIndex} to {newIndex} (count {Collection.Count})", e);
            }
        }
    }

    public override void InnerClear()
    {
        lock (_lock)
        {
            CopyOnWrite();
            _collection!.Clear();
            ((ManyEndMember)Owner)?.ClearCoreObjects();
        }
        // Raised on every clear, including clears from InnerAssign and FromDataCollection.
        NotifyResetCollectionChanged();
    }

    public override int IndexOf(CoreObjectIdentifier identifier)
    {
        lock (_lock)
        {
            var key = new CoreObjectIdentifierEx(identifier);
            var ret = Collection.IndexOf(key);
            if (ret >= 0)
                return ret;
            key = new CoreObjectIdentifierEx(identifier, withOid: true);
            return Collection.IndexOf(key);
        }
    }

    public override IReadOnlyList<ICoreObject> GetObjects(DataObjectLoadType loadType = DataObjectLoadType.String)
    {
        return GetSourceObjects(loadType);
    }

    public override IReadOnlyList<ICoreObject> GetSourceObjects(DataObjectLoadType loadType = DataObjectLoadType.String)
    {
        if (Owner == null)
            return Array.Empty<ICoreObject>();

        // Loads the objects for all identifiers in one call to the cache and keys them by
        // identifier. The collection is then walked in order, keeping only objects that were found
        // and are not null. For example, identifiers [A, B, C] with B unresolved give [A, C]. With
        // no owner, the result is empty.
        lock (_lock)
        using (var objects =
               ((ManyEndMember)Owner)?.ObjectCache.SetCoreObjects(Collection.Select(t => t.Identifier), Manager, loadType)
               .ToManagedDictionary(t => t.Identifier, t => t, true)
               ?? new ManagedDictionary<CoreObjectIdentifier, ICoreObject>(0, true))
        {
            var select = new List<ICoreObject>(Collection.Count);
            foreach (CoreObjectIdentifierEx identifier in Collection)
            {
                if (objects.TryGetValue(identifier.Identifier, out var coreObject) && coreObject != null)
                    select.Add(coreObject);
            }

            return select;
        }
    }

    public override void FromDataCollection(DataObjectCollection dataCollection)
    {
        lock (_lock)
        {
            ((ManyEndMember)Owner)?.ClearCoreObjects();
            // An ordered source is adopted without copying and marked as shared, so the next
            // change clones it.
            if (dataCollection is OrderedDataObjectCollection x)
            {
                _collection = x;
                IsCopy = false;
                return;
            }

            InnerClear();
            SetCapacity(dataCollection.Count);

            // For associated collections, only the keys of the key/value pairs are used as
            // identifiers.
            var srcCollection = dataCollection is BaseAssociatedDataObjectCollection srcValues ? srcValues.AsKeyValuePairs().Select(t => t.Key) : dataCollection;
            foreach (var key in srcCollection)
            {
                AddInner(key);
            }
        }
    }

    public override void Replace(CoreObjectIdentifierEx oldIndextifierEx, CoreObjectIdentifierEx newIndentifierEx)
    {
        lock (_lock)
        {
            CopyOnWrite();
            _collection!.Replace(oldIndextifierEx, newIndentifierEx);
            ((ManyEndMember)Owner)?.ResetCoreObjects();
        }
    }

    private void SetCapacity(int capacity)
    {
        lock (_lock)
        {
            CopyOnWrite();
            _collection.SetCapacity(capacity);
        }
    }

    public override IReadOnlyList<CoreObjectIdentifierEx> GetIdentifiers()
    {
        lock (_lock)
        {
            // Returns a snapshot taken under the lock, so callers can enumerate it without holding
            // _lock.
            var ret = new List<CoreObjectIdentifierEx>(Collection.Count);
            ret.AddRange(Collection);
            return ret;
        }
    }

    public override IReadOnlyList<ICoreObject> ToList()
    {
        return GetSourceObjects();
    }
}
