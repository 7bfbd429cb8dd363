/*
 * Keeps an unordered set of object identifiers for a many-end member, stored in a
 * SimpleDataObjectCollection that is created lazily and copied before its first write. Each change
 * runs under _lock and goes through CopyOnWrite. It then updates the owner's object cache, and
 * most public changes raise their change notification after the lock is released. Reads copy the
 * identifiers under the lock and resolve them to objects through the owner's ObjectCache or the
 * manager. Index-based operations throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.DataLayer.Collections;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd
{
    /// <summary>
    /// Конечное множество ссылочных объектов.
    /// </summary>
    internal class UnorderedManyEndCollection : ManyEndCollection
    {
        /// <summary>
        /// May be null until first use; after FromDataCollection it can refer to the caller's
        /// collection, with IsCopy false, until the next write clones it.
        /// </summary>
        private SimpleDataObjectCollection _collection;
        /// <summary>
        /// Guards every access to _collection; the nested lock calls from InnerAssign and
        /// FromDataCollection work because C# locks are reentrant.
        /// </summary>
        private readonly object _lock = new();

        public UnorderedManyEndCollection(IManyEndMember owner)
            : base(owner)
        {
        }
        
        public UnorderedManyEndCollection(CoreObjectManager objectManager, IRunTimeClassifier classifier)
            : base(objectManager, classifier)
        {
        }

        /// <summary>
        /// When no collection is held yet, CopyOnWrite is asked to create one, so reads of a
        /// never-filled member see an empty collection.
        /// </summary>
        private SimpleDataObjectCollection Collection
        {
            get
            {
                if (_collection is null)
                    CopyOnWrite();
                return _collection;
            }
        }

        /// <summary>
        /// IsCopy marks that _collection belongs to this instance; once it is set, further calls do
        /// nothing, so at most one clone or creation happens per adoption.
        /// </summary>
        private void CopyOnWrite()
        {
            if (IsCopy)
                return;
            IsCopy = true;
            if (_collection is not null)
            {
                // An adopted collection is cloned, so later Add, Remove or Clear calls do not
                // change the collection passed to FromDataCollection.
                _collection = (SimpleDataObjectCollection) _collection.Clone();
            }
            else
            {
                // The manager or owner may be absent, for example with the second constructor, and
                // then a plain collection with zero capacity is used instead of a role-specific
                // one.
                var v = Manager?.Repository.Vault;
                var r = ((IRoleMember) Owner)?.TypeInfo;
                if (v is null || r is null)
                    _collection = new SimpleDataObjectCollection(0);
                else
                    _collection = (SimpleDataObjectCollection) DataVault.CreateDataObjectCollectionByRole(r, 0);
            }
        }


        public override int RawCount
        {
            get
            {
                lock (_lock)
                    return Collection.Count;
            }
        }

        #region Добавление объектов

        /// <summary>
        /// Предназначен для внутреннего использования.
        /// </summary>
        public override void InnerClear()
        {
            lock (_lock)
            {
                // The copy is made first, so clearing does not empty a shared source collection;
                // the owner's resolved objects are dropped as well.
                CopyOnWrite();
                _collection.Clear();
                ((ManyEndMember)Owner)?.ClearCoreObjects();
            }
        }

        public override bool Any()
        {
            return RawCount > 0;
        }
        
        public override void Add(CoreObjectIdentifierEx identifier)
        {
            lock (_lock)
                AddInner(identifier);
            // The notification is raised outside the lock.
            NotifyAddCollectionChanged(identifier.Identifier);
        }
        
        private void InnerAssign(IReadOnlyCollection<ICoreObject> collection)
        {
            ArgumentNullException.ThrowIfNull(collection);
            lock (_lock)
            {
                // InnerClear and SetCapacity take _lock again, which is allowed while it is
                // already held.
                InnerClear();
                // The capacity is sized to the incoming count before adding, e.g. 50 objects
                // reserve 50 slots.
                SetCapacity(collection.Count);
                foreach (var o in collection)
                    AddInner(o);
            }
        }

        public override bool Assign(IReadOnlyCollection<ICoreObject> collection)
        {
            InnerAssign(collection);
            // Assign reports true for every call that does not throw.
            return true;
        }

        public override IReadOnlyList<ICoreObject> GetObjects(DataObjectLoadType loadType = DataObjectLoadType.Full)
        {
            return GetSourceObjects(loadType);
        }

        public override int IndexOf(CoreObjectIdentifier identifier)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Registers the instance in the owner's cache before storing its identifier with the
        /// object's transient flag.
        /// </summary>
        private void AddInner(ICoreObject coreObject)
        {
            ArgumentNullException.ThrowIfNull(coreObject);
            ((ManyEndMember)Owner)?.ObjectCache.AddCoreObject(coreObject);
            AddInner(new CoreObjectIdentifierEx(coreObject.Identifier, coreObject.IsTransient));
        }

        private void AddInner(CoreObjectIdentifierEx objIdentifier)
        {
            // An empty identifier is rejected with ArgumentNullException even though the argument
            // is not null.
            if (objIdentifier.Identifier.IsEmpty)
                throw new ArgumentNullException(nameof(objIdentifier));
            // ResetCoreObjects runs before the add, so the owner rebuilds its resolved list and
            // that list includes the new identifier.
            CopyOnWrite();
            ((ManyEndMember)Owner)?.ResetCoreObjects();
            _collection.Add(objIdentifier);
        }

        public override bool Contains(ICoreObject obj)
        {
            return Contains(obj.ToCoreObjectIdentifier());
        }

        /// <summary>
        /// An identifier may be stored with either transient flag, so both variants are looked up.
        /// </summary>
        public override bool Contains(CoreObjectIdentifier id)
        {
            lock (_lock)
                return Collection.Contains(new CoreObjectIdentifierEx(id)) || Collection.Contains(new CoreObjectIdentifierEx(id, true));
        }

        public override IReadOnlyList<CoreObjectIdentifierEx> GetIdentifiers()
        {
            lock (_lock)
            {
                // A snapshot list is returned, so callers can enumerate it without holding _lock.
                var r = new List<CoreObjectIdentifierEx>(Collection.Count);
                r.AddRange(Collection);
                return r;
            }
        }

        public override ICoreObject this[int index]
        {
            get { throw new NotSupportedException(); }
        }

        public override IReadOnlyList<ICoreObject> ToList()
        {
            return GetSourceObjects();
        }
        #endregion
        #region Добавление элементов
        /// <summary>
        /// Добавляет объект в множество.
        /// </summary>
        /// <param name="obj">Инстанциированный объект.</param>
        public override void Add(ICoreObject obj)
        {
            lock (_lock)
                AddInner(obj);
            NotifyAddCollectionChanged(obj.ToCoreObjectIdentifier());
        }

        /// <summary>
        /// Добавляет множество объектов в коллекцию.
        /// </summary>
        /// <param name="collection">Коллекция объектов.</param>
        public override void AddRange(IEnumerable<ICoreObject> collection)
        {
            // A null input is ignored and raises no notification.
            if (collection is null)
                return;
            // The input is materialized once, so the same sequence feeds both the adds and the
            // notification.
            var collect = collection as IReadOnlyCollection<ICoreObject> ?? collection.ToList();
            lock (_lock)
                foreach (var o in collect)
                    AddInner(o);
            NotifyAddRangeCollectionChanged(collect.Select(i => i.Identifier).ToList());
        }

        #endregion Добавление элементов
        
        #region Удаление элементов
        public override bool Remove(ICoreObject obj)
        {
            ArgumentNullException.ThrowIfNull(obj);
            lock (_lock)
                if (!RemoveInner(((IObjectIdentifier) obj).Identifier)) return false;
            NotifyRemoveCollectionChanged(obj);
            return true;
        }

        /// <summary>
        /// Removal tries the non-transient form, then the transient one; for a key stored as
        /// transient, the first Remove returns false and the second returns true, and then the
        /// cache entry is removed. The copy is made even when nothing is removed.
        /// </summary>
        private bool RemoveInner(CoreObjectIdentifier key)
        {
            CopyOnWrite();
            if (!_collection.Remove(new CoreObjectIdentifierEx(key)) && !_collection.Remove(new CoreObjectIdentifierEx(key, true)))
                return false;
            ((ManyEndMember)Owner)?.ObjectCache.RemoveCoreObject(key);
            return true;
        }

        public override void RemoveRange(IEnumerable<ICoreObject> collection)
        {
            var removed = InnerRemoveRange(collection);
            // A notification is raised only when at least one object was actually removed.
            if (removed.Count > 0)
                NotifyRemoveRangeCollectionChanged(removed);
        }

        private List<CoreObjectIdentifier> InnerRemoveRange(IEnumerable<ICoreObject> collection)
        {
            var res = new List<CoreObjectIdentifier>();
            ArgumentNullException.ThrowIfNull(collection, nameof(collection));
            lock (_lock)
                res.AddRange(collection.Where(obj => RemoveInner(((IObjectIdentifier) obj).Identifier)).Select(obj => ((IObjectIdentifier) obj).Identifier));
            return res;
        }

        public override int IndexOf(ICoreObject obj)
        {
            throw new NotSupportedException();
        }

        public override CoreObjectIdentifierEx Move(int oldIndex, int newIndex)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Возвращает элемент по идентификатору.
        /// </summary>
        public override ICoreObject this[CoreObjectIdentifier key]
        {
            get { return GetObject(key); }
        }

        /// <summary>
        /// Unlike Remove(ICoreObject), removal by key raises no notification.
        /// </summary>
        public override bool Remove(CoreObjectIdentifier key)
        {
            lock (_lock)
                return RemoveInner(key);
        }

        #endregion
        #region Сеттер и Геттеры
        public override IReadOnlyList<ICoreObject> GetSourceObjects(DataObjectLoadType loadType = DataObjectLoadType.Full)
        {
            IReadOnlyList<ICoreObject> res;
            // The identifiers are taken under the lock and loaded outside it: loading adds the objects to the
            // all-instances collections on other threads, which ask Contains of this collection.
            List<CoreObjectIdentifier> identifiers;
            lock (_lock)
                identifiers = Collection.Select(t => t.Identifier).ToList();
            // With an owner, objects are resolved and cached through its ObjectCache; without an
            // owner the manager loads them; with neither, an empty array is returned.
            var owner = (ManyEndMember)Owner;
            if (owner is not null)
                res = owner.ObjectCache.SetCoreObjects(identifiers, Manager, loadType);
            else
                res = Manager?.GetObjects(identifiers, loadType, true) ?? Array.Empty<ICoreObject>();
            return res;
        }


        #endregion
        
        public override void FromDataCollection(DataObjectCollection dataCollection)
        {
            lock (_lock)
            {
                ((ManyEndMember)Owner)?.ClearCoreObjects();
                // A SimpleDataObjectCollection is adopted by reference with IsCopy false, so the
                // next write clones it instead of changing the caller's collection.
                if (dataCollection is SimpleDataObjectCollection sd)
                {
                    _collection = sd;
                    IsCopy = false;
                    return;
                }

                InnerClear();
                SetCapacity(dataCollection.Count);
                // For associated collections, only the keys of the pairs are stored.
                if (dataCollection is BaseAssociatedDataObjectCollection ba)
                {
                    foreach (var o in ba.AsKeyValuePairs().Select(t => t.Key))
                        AddInner(o);
                }
                else
                {
                    foreach (var o in dataCollection)
                        AddInner(o);
                }
            }
        }
        
        public override void Replace(CoreObjectIdentifierEx oldIndextifierEx, CoreObjectIdentifierEx newIndentifierEx)
        {
            lock (_lock)
            {
                CopyOnWrite();
                // The new identifier is added only when the old one matched exactly, including its
                // transient flag; no notification is raised.
                if (_collection.Remove(oldIndextifierEx)) _collection.Add(newIndentifierEx);
            }
        }

        private void SetCapacity(int capacity)
        {
            // This can be called from code that already holds _lock; the copy precedes resizing,
            // so an adopted collection is not resized.
            lock (_lock)
            {
                CopyOnWrite();
                _collection.SetCapacity(capacity);
            }
        }
    }
}
