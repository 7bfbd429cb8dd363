/*
 * Holds the pairs of a many-end that runs through an association class, and resolves identifiers
 * to objects through the owning member's object cache. Each pair maps a key identifier to a value
 * identifier; indexing and GetObjects resolve the value identifiers. Storage is copy-on-write: a
 * collection handed in by FromDataCollection stays shared until the first change, when CopyOnWrite
 * clones it, and a missing collection is created empty on first use. Each change runs under _lock
 * and then resets or clears the owner's cached objects, which the owner forwards to its target
 * member. Key lookups try the non-transient form of an identifier first and the transient form
 * second.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.DataLayer.Collections;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd
{
    internal class AssociationClassManyEndCollection : ManyEndCollection, IAssociationClassCollection
    {
        /// <summary>
        /// Guards _collection and the IsCopy flag so that a copy check, a clone and the change that
        /// follows happen as one step.
        /// </summary>
        private readonly object _lock;
        /// <summary>
        /// Null until first use or until FromDataCollection assigns a collection; while IsCopy is
        /// false it may be shared with the caller and must not be changed in place.
        /// </summary>
        private BaseAssociatedDataObjectCollection _collection;
        /// <summary>
        /// Read once from the member's type info; it picks the ordered collection type when no
        /// role-based one can be created, and it selects GetOrderedItems in GetObjects.
        /// </summary>
        private readonly bool _ordered;

        public AssociationClassManyEndCollection(AssociationClassManyEndMember associationManyEndMember) : base(associationManyEndMember)
        {
            _lock = new object();
            _ordered = associationManyEndMember.TypeInfo.IsOrdered;
        }

        /// <summary>
        /// Целевой member.
        /// </summary>
        private IManyEndMember TargetMember => AssociationManyEndMember?.TargetMember;

        /// <summary>
        /// Read-side access: it creates an empty collection on first use but never clones, so reads
        /// of a shared collection see it as it was handed in.
        /// </summary>
        private BaseAssociatedDataObjectCollection Collection
        {
            get
            {
                if (_collection == null)
                    CopyOnWrite();
                return _collection;
            }
        }

        /// <summary>
        /// Makes _collection private to this instance before a change: once IsCopy is true it does
        /// nothing, an existing and possibly shared collection is cloned, and a missing one is
        /// created empty. Callers hold _lock.
        /// </summary>
        private void CopyOnWrite()
        {
            if (IsCopy)
                return;

            IsCopy = true;
            if (_collection != null)
                _collection = (BaseAssociatedDataObjectCollection)_collection.Clone();
            else
            {
                var dataVault = Manager?.Repository.Vault;
                var roleInfo = ((IRoleMember)Owner)?.TypeInfo;
                // With both a vault and role info, the role decides the concrete collection type;
                // otherwise _ordered chooses between the ordered and plain types, all with initial
                // capacity 0.
                _collection = dataVault != null && roleInfo != null
                    ? (BaseAssociatedDataObjectCollection)DataVault.CreateDataObjectCollectionByRole(roleInfo, 0)
                    : _ordered ? (BaseAssociatedDataObjectCollection)new OrderedAssociatedDataObjectCollection(0)
                    : new AssociatedDataObjectCollection(0);
            }
        }


        private AssociationClassManyEndMember AssociationManyEndMember => (AssociationClassManyEndMember)Owner;

        /// <summary>
        /// Adopts the given collection by reference and marks it as shared, so the next change
        /// clones it first. The owner's cached objects, and through it those of the target member,
        /// are cleared because they no longer match.
        /// </summary>
        public override void FromDataCollection(DataObjectCollection dataCollection)
        {
            lock (_lock)
            {
                _collection = (BaseAssociatedDataObjectCollection)dataCollection;
                IsCopy = false;
                ((ManyEndMember)Owner)?.ClearCoreObjects();
            }
        }

        /// <summary>
        /// Copies before replacing so a shared collection stays untouched, then resets cached
        /// objects because one identifier changed.
        /// </summary>
        public override void Replace(CoreObjectIdentifierEx oldIndextifierEx, CoreObjectIdentifierEx newIndentifierEx)
        {
            lock (_lock)
            {
                CopyOnWrite();
                _collection.Replace(oldIndextifierEx, newIndentifierEx);
                ((ManyEndMember)Owner)?.ResetCoreObjects();
            }
        }

        /// <summary>
        /// Reads the value identifier of the pair at index under the lock and resolves it through
        /// the owner's cache after the lock is released.
        /// </summary>
        private ICoreObject ReferenceAt(int index)
        {
            CoreObjectIdentifierEx id;
            lock (_lock)
            {
                id = Collection.GetPair(index).Value;
            }
            return ((ManyEndMember)Owner)?.ObjectCache.GetCoreObject(id.Identifier, Manager);
        }

        #region Key Methods

        /// <summary>
        /// Возвращает элемент с заданным ключом
        /// </summary>
        /// <param name="keyMemberName">Имя свойства, в котором хранится ключ</param>
         private static ICoreObject GetKeyMemberObject(ICoreObject obj, string keyMemberName) =>
            (ICoreObject)obj.GetMemberValue((IRunTimeRole)obj.GetRunTimeMember(keyMemberName));

        public override ICoreObject this[int index] => ReferenceAt(index);

        /// <summary>
        /// Looks the key up first as non-transient, then as transient, and resolves the matching
        /// value identifier; returns null when neither form is present.
        /// </summary>
        public override ICoreObject this[CoreObjectIdentifier key]
        {
            get
            {
                lock (_lock)
                {
                    if (Collection.TryGetValue(new CoreObjectIdentifierEx(key, false), out CoreObjectIdentifierEx id))
                        return ((ManyEndMember)Owner)?.ObjectCache.GetCoreObject(id.Identifier, Manager);

                    return Collection.TryGetValue(new CoreObjectIdentifierEx(key, true), out id)
                        ? ((ManyEndMember)Owner)?.ObjectCache.GetCoreObject(id.Identifier, Manager)
                        : null;
                }
            }
        }

        /// <summary>
        /// Chooses the association end whose name is used to read the key object off an item in
        /// Remove(ICoreObject): AssociationAToC.EndB when its classifier equals the target member's
        /// classifier, otherwise AssociationBToC.EndB.
        /// </summary>
        private IRunTimeAssociationEnd KeyAssociationEnd
        {
            get
            {
                var association = ((IRoleMember)TargetMember).TypeInfo.Association;
                return association.AssociationAToC.EndB.Classifier != ((IRoleMember)TargetMember).TypeInfo.Classifier
                    ? association.AssociationBToC.EndB
                    : association.AssociationAToC.EndB;
            }
        }



        #endregion


        #region Collection
        public override int RawCount
        {
            get
            {
                lock (_lock)
                {
                    return Collection.Count;
                }
            }
        }

        #region Internal Add/Remove
        /// <summary>
        /// Добавляет объект в коллекцию
        /// </summary>
        /// <param name="id">Ключ</param>
        /// <param name="coreObject">Объект</param>
        private void AddInner(ICoreObject id, ICoreObject coreObject)
        {
            // Both identifiers keep the objects' own transient flags, which is why lookups search
            // both forms; the two objects are then cached so later reads resolve them.
            InnerAdd(new CoreObjectIdentifierEx(id.Identifier, id.IsTransient), new CoreObjectIdentifierEx(coreObject.Identifier, coreObject.IsTransient));
            ((ManyEndMember)Owner)?.ObjectCache.AddCoreObject(id);
            ((ManyEndMember)Owner)?.ObjectCache.AddCoreObject(coreObject);
        }

        /// <summary>
        /// Callers hold _lock; the copy must come before Add so that a collection shared through
        /// FromDataCollection is not changed.
        /// </summary>
        private void InnerAdd(CoreObjectIdentifierEx id, CoreObjectIdentifierEx objIdenifier)
        {
            CopyOnWrite();
            _collection.Add(id, objIdenifier);
            ((ManyEndMember)Owner)?.ResetCoreObjects();
        }
            

        public override void AddRange(IEnumerable<ICoreObject> collection)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Удаляет элемент из колекции
        /// </summary>
        /// <param name="key">Объект доступа</param>
        /// <returns>true, если элемент удалён</returns>
        public override bool Remove(CoreObjectIdentifier key)
        {
            lock (_lock)
            {
                return RemoveInner(key);
            }
        }

        /// <summary>
        /// Tries the non-transient form, then the transient one. Only a successful removal drops
        /// the key's object from the cache and resets the owner's list. Callers hold _lock.
        /// </summary>
        private bool RemoveInner(CoreObjectIdentifier id)
        {
            var tempId = new CoreObjectIdentifierEx(id, false);
            CopyOnWrite();
            if (!_collection.Remove(tempId))
            {
                tempId = new CoreObjectIdentifierEx(id, true);
                if (!_collection.Remove(tempId))
                    return false;
            }
            ((ManyEndMember)Owner)?.ObjectCache.RemoveCoreObject(id);
            ((ManyEndMember)Owner)?.ResetCoreObjects();
            return true;

            #endregion Internal Add/Remove
        }

        public override void RemoveRange(IEnumerable<ICoreObject> collection)
        {
            throw new NotImplementedException();
        }

        public override bool Any() => RawCount > 0;

        public override void Add(CoreObjectIdentifierEx identifier)
        {
            throw new NotImplementedException();
        }

        public override bool Assign(IReadOnlyCollection<ICoreObject> collection)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Scans every element and compares only Identifier, so the transient flag is ignored here,
        /// unlike ContainsKey; the cost grows with the count.
        /// </summary>
        public override bool Contains(CoreObjectIdentifier id)
        {
            lock (_lock)
            {
                return Collection.Any(t => t.Identifier.Equals(id));
            }
        }


        #endregion
        /// <summary>
        /// Tests both identifier forms, because the flag the key was stored with is not known.
        /// </summary>
        public bool ContainsKey(CoreObjectIdentifier key)
        {
            lock (_lock)
            {
                return Collection.Contains(new CoreObjectIdentifierEx(key, false))
                    || Collection.Contains(new CoreObjectIdentifierEx(key, true));
            }
        }


        /// <summary>
        /// Returns CoreObjectIdentifierEx.Empty without copying when the indices match, and the
        /// member's Move uses that to skip change tracking. Both indices must lie in 0..Count-1 and
        /// are checked before the copy. For example, with three pairs, moving 0 to 2 puts the first
        /// pair last and returns its key.
        /// </summary>
        internal CoreObjectIdentifierEx DirectMove(int oldIndex, int newIndex)
        {
            lock (_lock)
            {
                if (oldIndex == newIndex)
                    return CoreObjectIdentifierEx.Empty;

                if (oldIndex < 0 || oldIndex >= Collection.Count)
                    throw new ArgumentException(null, nameof(oldIndex));

                if (newIndex < 0 || newIndex >= Collection.Count)
                    throw new ArgumentException(null, nameof(newIndex));

                CopyOnWrite();

                ((ManyEndMember)Owner)?.ResetCoreObjects();

                var id = _collection.GetPair(oldIndex).Key;
                _collection.Move(id, newIndex);
                return id;
            }
        }

        public override CoreObjectIdentifierEx Move(int oldIndex, int newIndex) => DirectMove(oldIndex, newIndex);

        public override void InnerClear()
        {
            lock (_lock)
            {
                CopyOnWrite();
                _collection.Clear();
                ((ManyEndMember)Owner)?.ClearCoreObjects();
            }
        }

        public override IReadOnlyList<ICoreObject> ToList() => GetObjects(DataObjectLoadType.Interaction);

        /// <summary>
        /// Both branches resolve the value identifiers in stored order through the owner's cache;
        /// the ordered flag only selects the helper.
        /// </summary>
        public override IReadOnlyList<ICoreObject> GetObjects(DataObjectLoadType loadType = DataObjectLoadType.Interaction)
        {
            return _ordered ? GetOrderedItems(loadType) : GetItems(loadType);
        }

        public override IReadOnlyList<ICoreObject> GetSourceObjects(DataObjectLoadType loadType = DataObjectLoadType.Interaction)
        {
            lock (_lock)
            {
                // Resolution runs under _lock, so the cache sees a stable sequence; the result is
                // null when there is no owner.
                return ((ManyEndMember)Owner)?.ObjectCache.SetCoreObjects(Collection.AsKeyValuePairs().Select(t => t.Value.Identifier), Manager, loadType);
            }
        }
        private IReadOnlyList<ICoreObject> GetItems(DataObjectLoadType loadType = DataObjectLoadType.Interaction)
        {
            return GetSourceObjects(loadType);
        }

        private IReadOnlyList<ICoreObject> GetOrderedItems(DataObjectLoadType loadType = DataObjectLoadType.Interaction)
        {
            lock (_lock)
            {
                return ((ManyEndMember)Owner)?.ObjectCache.SetCoreObjects(Collection.AsKeyValuePairs().Select(t => t.Value.Identifier), Manager, loadType);
            }
        }


        #region Add/Remove
        public override void Add(ICoreObject reference)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only the value is null-checked here; a null key fails when AddInner reads its
        /// Identifier.
        /// </summary>
        private void AddAsObject(ICoreObject key, ICoreObject coreObject)
        {
            ArgumentNullException.ThrowIfNull(coreObject);

            lock (_lock)
            {
                AddInner(key, coreObject);
            }
        }

        public void Add(ICoreObject key, ICoreObject obj)
        {
            AddAsObject(key, obj);
        }

        /// <summary>
        /// Adds raw identifiers without putting any objects into the cache, unlike the object
        /// overload.
        /// </summary>
        public void Add(CoreObjectIdentifierEx key, CoreObjectIdentifierEx obj)
        {
            lock (_lock)
            {
                InnerAdd(key, obj);
            }
        }

        /// <summary>
        /// Stops at the first identifier form that matches: if the non-transient form is found but
        /// its value does not resolve, it returns false without trying the transient form.
        /// </summary>
        public bool TryGetValue(CoreObjectIdentifier key, out ICoreObject coreObject)
        {
            lock (_lock)
            {
                if (Collection.TryGetValue(new CoreObjectIdentifierEx(key, false), out CoreObjectIdentifierEx id))
                {
                    coreObject = ((ManyEndMember)Owner)?.ObjectCache.GetCoreObject(id.Identifier, Manager);
                    return coreObject != null;
                }
                if (Collection.TryGetValue(new CoreObjectIdentifierEx(key, true), out id))
                {
                    coreObject = ((ManyEndMember)Owner)?.ObjectCache.GetCoreObject(id.Identifier, Manager);
                    return coreObject != null;
                }
                coreObject = null;
                return false;
            }
        }

        /// <summary>
        /// Removes by key: it reads the key object from the item's member named by
        /// KeyAssociationEnd, then removes the pair under that key's identifier.
        /// </summary>
        public override bool Remove(ICoreObject reference)
        {
            return Remove(KeyAssociationEnd, reference);
        }

        private bool Remove(IRunTimeAssociationEnd keyMemberName, ICoreObject obj)
        {
            ArgumentNullException.ThrowIfNull(obj);

            var key = GetKeyMemberObject(obj, keyMemberName.Name);
            return Remove(key.Identifier);
        }

        #endregion

        #region OneToMany
        
        public override int IndexOf(ICoreObject obj)
        {
            return obj == null ? -1 : IndexOf(obj.Identifier);
        }
        public int IndexOfKey(ICoreObject obj)
        {
            return obj == null ? -1 : IndexOfKey(obj.Identifier);
        }

        /// <summary>
        /// Searches only the non-transient form, so a key stored as transient is not matched here.
        /// </summary>
        public int IndexOfKey(CoreObjectIdentifier key)
        {
            return Collection.IndexOfKey(new CoreObjectIdentifierEx(key, false));
        }

        public override bool Contains(ICoreObject obj)
        {
            ArgumentNullException.ThrowIfNull(obj);

            return Contains(obj.Identifier);
        }

        /// <summary>
        /// Searches only the non-transient form of the identifier.
        /// </summary>
        public override int IndexOf(CoreObjectIdentifier identifier)
        {
            lock (_lock)
            {
                return Collection.IndexOf(new CoreObjectIdentifierEx(identifier, false));
            }
        }

        /// <summary>
        /// Uses the same two-form search as the indexer but returns the value identifier without
        /// resolving it; on a miss it gives Empty and false.
        /// </summary>
        public bool TryGetValue(CoreObjectIdentifier key, out CoreObjectIdentifier identifier)
        {
            lock (_lock)
            {
                if (Collection.TryGetValue(new CoreObjectIdentifierEx(key, false), out CoreObjectIdentifierEx internalId))
                {
                    identifier = internalId.Identifier;
                    return true;
                }
                if (Collection.TryGetValue(new CoreObjectIdentifierEx(key, true), out internalId))
                {
                    identifier = internalId.Identifier;
                    return true;
                }
                identifier = CoreObjectIdentifier.Empty;
                return false;
            }
        }

        /// <summary>
        /// Returns a snapshot taken under the lock, so callers can enumerate it while the
        /// collection changes.
        /// </summary>
        public override IReadOnlyList<CoreObjectIdentifierEx> GetIdentifiers()
        {
            lock (_lock)
            {
                var result = new List<CoreObjectIdentifierEx>(Collection.Count);
                result.AddRange(Collection);
                return result;
            }
        }



        #endregion





        #region ClassAssociation

        /// <summary>
        /// Представляет элементы коллекции как пары исходный-целевой идентификатор
        /// </summary>
        public IEnumerable<KeyValuePair<CoreObjectIdentifierEx, CoreObjectIdentifierEx>> AsKeyValuePairs()
        {
            // Copies the pairs under the lock; the returned list does not reflect later changes.
            lock (_lock)
            {
                var result = new List<KeyValuePair<CoreObjectIdentifierEx, CoreObjectIdentifierEx>>(Collection.Count);
                result.AddRange(Collection.AsKeyValuePairs());
                return result;
            }
        }

        /// <summary>
        /// Reads the pair at index straight from the collection, creating it empty if needed.
        /// </summary>
        public KeyValuePair<CoreObjectIdentifierEx, CoreObjectIdentifierEx> GetPair(int index ) => Collection.GetPair(index);

        #endregion
    }
}
