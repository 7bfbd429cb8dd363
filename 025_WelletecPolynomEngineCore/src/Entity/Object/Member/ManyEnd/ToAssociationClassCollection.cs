/*
 * Holds the many end of a relation that runs through association-class objects. Each entry maps a
 * key, the identifier an association-class object references through the key association end, to
 * that object's own identifier. A second set holds the object identifiers for value lookups.
 * Adding and removing go through AddInner and RemoveInner, which update both structures and tell
 * the object it joined or left this collection; every access locks the key dictionary, which
 * guards the set too. When a target member is present, positions and order come from its item
 * list, whose identifiers are the keys here; otherwise dictionary enumeration order is used.
 */
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Concurrency.Exceptions;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd
{
    /// <summary>
    /// Keys are referenced-object identifiers and values are association-class object identifiers;
    /// members taking a CoreObjectIdentifier differ in which of the two they expect, as noted on
    /// each.
    /// </summary>
    internal class ToAssociationClassCollection : IManyEndCollection
    {
        private readonly ToAssociationClassEndMember _associationEndMember;
        private readonly CoreObjectManager _coreObjectManager;



        /// <summary>
        /// Member on the opposite side whose item list supplies order and positions; it may be
        /// null, and then the collection falls back to its own dictionary order.
        /// </summary>
        private IManyEndMember TargetMember => _associationEndMember.TargetMember;
        /// <summary>
        /// Maps each key identifier to the identifier of the association-class object stored under
        /// it.
        /// </summary>
        readonly Dictionary<CoreObjectIdentifier, CoreObjectIdentifier> _items = new Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>();
        /// <summary>
        /// Same object identifiers as the dictionary values, kept for direct Contains checks by
        /// object identifier; guarded by the lock on _items.
        /// </summary>
        readonly HashSet<CoreObjectIdentifier> _identifiers = new HashSet<CoreObjectIdentifier>();

        public ToAssociationClassCollection(CoreObjectManager coreObjectManager, ToAssociationClassEndMember associationEndMember)
        {
            _coreObjectManager = coreObjectManager;
            _associationEndMember = associationEndMember;
            // Attaches OnEventProcessing so that right-changed events reach ItemRightChanged.
            EventProcessing += OnEventProcessing; 
        }

        /// <summary>
        /// Without a target member the index counts through dictionary values; with one, the index
        /// selects the target's item and that item's identifier is used as the key here, so a
        /// target item without a matching entry raises KeyNotFoundException. The object is fetched
        /// after the lock is released.
        /// </summary>
        private ICoreObject ReferenceAt(int index)
        {
            CoreObjectIdentifier id;
            lock (_items)
            {
                if (TargetMember == null)
                    id = _items.Values.ElementAt(index);
                else
                {
                    var item = ((ICoreObjectIdentifierCollection)TargetMember.GetItems())[index];
                    id = _items[item.Identifier];
                }
            }
            return _coreObjectManager.GetObject(id);
        }

        /// <summary>
        /// The result is the identifier of whatever obj references through the named role, not
        /// obj's own identifier.
        /// </summary>
        private static CoreObjectIdentifier GetIdentifier(ICoreObject obj, string keyMemberName)
        {
            var runTimeMember = (IRunTimeRole)obj.GetRunTimeMember(keyMemberName);
            return obj.GetMemberReference(runTimeMember).ToCoreObjectIdentifier();
        }

        public void OnItemRightChanged()
        {
            ItemRightChanged?.Invoke();
        }

        public void CheckConsistency()
        {
        }

        public ICoreObject this[int index]
        {
            get
            {
                var reference = ReferenceAt(index);
                return _coreObjectManager.GetObject((IIdentificable)reference, false);
            }
        }

        /// <summary>
        /// Looks up by key; a missing key makes the dictionary throw KeyNotFoundException.
        /// </summary>
        public ICoreObject this[CoreObjectIdentifier key]
        {
            get
            {
                lock (_items)
                    return _coreObjectManager.GetObject(_items[key]);
            }
        }

        /// <summary>
        /// Returns end B of the A-to-C association when its classifier is the target member's
        /// classifier, otherwise end B of the B-to-C association. It dereferences TargetMember, so
        /// the overloads that rely on it fail without a target member.
        /// </summary>
        private IRunTimeAssociationEnd KeyAssociationEnd
        {
            get
            {
                var association = TargetMember.TypeInfo.Association;
                if (association.AssociationAToC.EndB.Classifier != TargetMember.TypeInfo.Classifier)
                    return association.AssociationBToC.EndB;
                return association.AssociationAToC.EndB;
            }
        }

        public int Count
        {
            get
            {
                lock (_items)
                    return _items.Count;
            }
        }


        /// <summary>
        /// The key is derived from obj through the given end's name inside the lock, so computing
        /// the key and inserting happen as one step.
        /// </summary>
        public void Add(IRunTimeAssociationEnd keyMemberName, ICoreObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            try
            {
                lock (_items)
                {
                    var id = GetIdentifier(obj, keyMemberName.Name);
                    AddInner(id, obj);
                }
            }
            catch (Exception e)
            {
                throw Global.ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Caller holds the lock. A duplicate key makes Dictionary.Add throw before the set or the
        /// object is touched, keeping both structures in step; the set silently ignores a repeated
        /// object identifier.
        /// </summary>
        private void AddInner(CoreObjectIdentifier id, ICoreObject coreObject)
        {
            _items.Add(id, coreObject.Identifier);
            _identifiers.Add(coreObject.Identifier);
            ((CoreObject)coreObject).AddedToCollection(this);
        }

        /// <summary>
        /// Uses the key end derived from the target member.
        /// </summary>
        public void AddRange(IEnumerable<ICoreObject> collection)
        {
            AddRange(KeyAssociationEnd, collection);
        }

        /// <summary>
        /// Adds in enumeration order; if one item fails, for example on a duplicate key, the items
        /// before it stay added.
        /// </summary>
        public ICoreObjectCollectionPrivate AddRange(IRunTimeAssociationEnd keyMemberName, IEnumerable<ICoreObject> collection)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            try
            {
                lock (_items)
                {
                    foreach (ICoreObject coreObject in collection)
                    {
                        var id = GetIdentifier(coreObject, keyMemberName.Name);
                        AddInner(id, coreObject);
                    }
                }
                return this;
            }
            catch(Exception e)
            {
                throw Global.ExceptionHandler(e);
            }
        }

        /// <summary>
        /// The key is the referenced identifier, not the object's own; an unknown key returns
        /// false.
        /// </summary>
        public bool Remove(CoreObjectIdentifier key)
        {
            try
            {
                lock (_items)
                {
                    return RemoveInner(key);
                }
            }
            catch (Exception e)
            {
                throw Global.ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Caller holds the lock. The object is looked up with GetObject(identifier, false) and
        /// notified only if that returns an object.
        /// </summary>
        private bool RemoveInner(CoreObjectIdentifier key)
        {
            if (!_items.TryGetValue(key, out var identifier))
                return false;
            _items.Remove(key);
            _identifiers.Remove(identifier);
            ((CoreObject)_coreObjectManager.GetObject(identifier, false))?.RemovedFromCollection(this);
            return true;
        }
        public void RemoveRange(IReadOnlyCollection<ICoreObject> collection)
        {
            RemoveRange(KeyAssociationEnd, collection);
        }

        /// <summary>
        /// An object whose key reference is empty throws ArgumentException, and removals done
        /// earlier in the loop are kept. Keys that are not present are skipped by RemoveInner.
        /// </summary>
        public ICoreObjectCollectionPrivate RemoveRange(IRunTimeAssociationEnd keyMemberName, IEnumerable<ICoreObject> collection)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));
            try
            {
                lock (_items)
                {
                    foreach (ICoreObject coreObject in collection)
                    {
                        IRunTimeRole runTimeMember = (IRunTimeRole) coreObject.GetRunTimeMember(keyMemberName);
                        var id = coreObject.GetMemberReference(runTimeMember).ToCoreObjectIdentifier();
                        if (id.IsEmpty)
                            throw new ArgumentException("reference");
                        RemoveInner(id);
                    }
                }
                return this;
            }
            catch (Exception e)
            {
                throw Global.ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Always reports true; the result does not reflect whether anything changed.
        /// </summary>
        public bool Assign(IReadOnlyCollection<ICoreObject> collection)
        {
            Assign(KeyAssociationEnd, collection);
            return true;
        }

        /// <summary>
        /// Clear takes the same lock again, which Monitor allows on the same thread, so clearing
        /// and refilling happen without another thread seeing the emptied state. Exceptions here
        /// are not routed through Global.ExceptionHandler.
        /// </summary>
        public void Assign(IRunTimeAssociationEnd keyMemberName, IEnumerable<ICoreObject> collection)
        {
            lock (_items)
            {
                Clear();
                foreach (ICoreObject coreObject in collection)
                {
                    var id = GetIdentifier(coreObject, keyMemberName.Name);
                    AddInner(id, coreObject);
                }
            }
        }

        public bool Any()
        {
            return Count > 0;
        }

        /// <summary>
        /// Checks object identifiers, the values, unlike ContainsKey, which checks keys.
        /// </summary>
        public bool Contains(CoreObjectIdentifier id)
        {
            lock (_items)
            {
                return _identifiers.Contains(id);
            }
        }

        public bool ContainsKey(CoreObjectIdentifier key)
        {
            lock (_items)
            {
                return _items.ContainsKey(key);
            }
        }

        public void CopyTo(Array array, int index)
        {
            lock (_items)
            {
                // Copies all values starting at array[index]; the array must have room for all
                // of them from index onwards.
                if (index >= 0 && index <= array.Length - _items.Count)
                {
                    // Copies the stored object identifiers rather than objects, so the target
                    // array must accept CoreObjectIdentifier elements.
                    Array.Copy(_items.Values.ToArray(), 0, array, index, _items.Count);
                }
                else
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }
            }
        }

        public ICoreObject Move(int oldIndex, int newIndex)
        {
            return null;
        }

        /// <summary>
        /// A null object returns false here, whereas Contains(ICoreObject) throws on null.
        /// </summary>
        public bool Contains(string keyMemberName, ICoreObject obj)
        {  
            if (obj == null)
                return false;
            var key = GetIdentifier(obj, keyMemberName);
            return ContainsKey(key);
        }
        /// <summary>
        /// Notifies each entry whose object resolves to a CoreObject before emptying both
        /// structures; entries whose object cannot be resolved are dropped without notice.
        /// </summary>
        public void Clear()
        {
            lock (_items)
            {
                foreach (var coreObject in _items.Values.Select(t => _coreObjectManager.GetObject(t, false)).OfType<CoreObject>())
                {
                    coreObject.RemovedFromCollection(this);
                }
                _items.Clear();
                _identifiers.Clear();
            }
        }

        public IReadOnlyList<ICoreObject> ToList()
        {
            return GetObjects(DataObjectLoadType.Undefined);
        }

        /// <summary>
        /// Without a target member, or when its type is unordered, objects come in dictionary value
        /// order; ordered targets dictate the sequence.
        /// </summary>
        public IReadOnlyList<ICoreObject> GetObjects(DataObjectLoadType loadType = DataObjectLoadType.Undefined)
        {
            if (TargetMember == null || !TargetMember.TypeInfo.IsOrdered)
                return GetItems(loadType);
            return GetOrderedItems(loadType);
        }

        /// <summary>
        /// Resolves all stored object identifiers in one object-manager call with the given load
        /// type.
        /// </summary>
        public IReadOnlyList<ICoreObject> GetSource(DataObjectLoadType loadType = DataObjectLoadType.Undefined)
        {
            lock (_items)
            {
                return _coreObjectManager.GetObjects(_items.Values, loadType);
            }
        }
        private IReadOnlyList<ICoreObject> GetItems(DataObjectLoadType loadType = DataObjectLoadType.Undefined)
        {
            return GetSource(loadType);
        }

        /// <summary>
        /// Loads all objects once, indexes them by their own identifier, then re-keys them by this
        /// collection's keys. Example: entries k1→o1 and k2→o2 where only o1 loads give {k1: o1}.
        /// The intermediate dictionary is disposed when the using block ends.
        /// </summary>
        public IDictionary<CoreObjectIdentifier, ICoreObject> ToDictionary(DataObjectLoadType loadType = DataObjectLoadType.Undefined)
        {
            lock (_items)
            {
                using (var dict = GetSource(loadType).ToManagedDictionary(t => t.Identifier, t => t))
                {
                    var rezult = new Dictionary<CoreObjectIdentifier, ICoreObject>(dict.Count);
                    foreach (var entry in _items)
                    {
                        if (dict.TryGetValue(entry.Value, out var item))
                            rezult.Add(entry.Key, item);
                    }
                    return rezult;
                }
            }
        }

        /// <summary>
        /// Reads the target's key identifiers in order. If their count differs from ours, for
        /// example 3 entries against 2 target items, the unordered list is returned instead. With
        /// equal counts each target key must map to a loaded object; target [k2, k1, k3] yields the
        /// objects for k2, k1, k3 in that order.
        /// </summary>
        private IReadOnlyList<ICoreObject> GetOrderedItems(DataObjectLoadType loadType = DataObjectLoadType.Undefined)
        {            
            lock (_items)
            {
                var collection = ((ICoreObjectIdentifierCollection)TargetMember.GetItems(true, loadType)).GetIdentifiers();
                if (_items.Count != collection.Count)
                    return GetItems(loadType);
                var rezult = new List<ICoreObject>(_items.Count);
                var dict = ToDictionary(loadType);
                foreach (var id in collection)
                {
                    if (dict.TryGetValue(id, out var item))
                        rezult.Add(item);
                    else
                    {
                        // A target key with no loaded object marks the transaction failed before
                        // NeedRefreshObjectSpaceCoreException is thrown.
                        _coreObjectManager.FailureTransaction();
                        throw new NeedRefreshObjectSpaceCoreException();
                    }
                }
                return rezult;
            }
        }

        public event Action ItemRightChanged;

        public void Add(ICoreObject reference)
        {
            Add(KeyAssociationEnd, reference);
        }


        /// <summary>
        /// The caller supplies the key directly; it must differ from obj's own identifier, since
        /// keys name the referenced object, and a duplicate key fails in AddInner.
        /// </summary>
        public void Add(CoreObjectIdentifier key, ICoreObject obj)
        {
            try
            {
                if (obj == null)
                    throw new ArgumentNullException("obj");
                if (key.Equals(obj.Identifier))
                    throw new InvalidArgument("key");
                lock (_items)
                {
                    AddInner(key, obj);
                }
            }
            catch (Exception exception)
            {
                throw Global.ExceptionHandler(exception);
            }
        }
        /// <summary>
        /// Returns false when the key is absent or the object manager gives null for the stored
        /// identifier.
        /// </summary>
        public bool TryGetValue(CoreObjectIdentifier key, out ICoreObject obj)
        {
            try
            {
                lock (_items)
                {
                    if (_items.TryGetValue(key, out var reference))
                    {
                        obj = _coreObjectManager.GetObject(reference);
                        return obj != null;
                    }
                    obj = null;
                    return false;
                }
            }
            catch (Exception e)
            {
                throw Global.ExceptionHandler(e);
            }
        }

        public bool Remove(ICoreObject reference)
        {
            return Remove(KeyAssociationEnd, reference);
        }
        /// <summary>
        /// Failures here are logged and rethrown unchanged rather than passed to
        /// Global.ExceptionHandler.
        /// </summary>
        public bool Remove(IRunTimeAssociationEnd keyMemberName, ICoreObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            try
            {
                CoreObjectIdentifier id = GetIdentifier(obj, keyMemberName.Name);
                return Remove(id);
            }
            catch (Exception e)
            {
                Logger.Current.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Without a target member the object's own identifier is searched among the values; with
        /// one, the key it references is located in the target's item list.
        /// </summary>
        public int IndexOf(ICoreObject obj)
        {
            if (TargetMember == null)
                return IndexOf(null, obj);
            return IndexOf(KeyAssociationEnd, obj);
        }

        private int IndexOf(IRunTimeAssociationEnd keyMemberName, ICoreObject obj)
        {
            if (TargetMember == null || keyMemberName == null)
                return IndexOf(obj.Identifier);
            CoreObjectIdentifier key = GetIdentifier(obj, keyMemberName.Name);
            return ((ICoreObjectIdentifierCollection) this).IndexOf(key);
        }

        /// <summary>
        /// Throws on null. Without a target member it tests the object's own identifier; otherwise
        /// it tests the key the object references through KeyAssociationEnd.
        /// </summary>
        public bool Contains(ICoreObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            try
            {
                if (TargetMember == null)
                    return Contains(obj.Identifier);
                CoreObjectIdentifier key = GetIdentifier(obj, KeyAssociationEnd.Name);
                return ContainsKey(key);
            }
            catch (Exception e)
            {
                Logger.Current.Error(e);
                throw;
            }
        }
        /// <summary>
        /// Returns the identifier of the object at that position, resolved as in ReferenceAt.
        /// </summary>
        public CoreObjectIdentifier IdentifierAt(int index)
        {
            try
            {
                return ReferenceAt(index).Identifier;
            }
            catch (Exception e)
            {
                Logger.Current.Error(e);
                throw;
            }
        }

        /// <summary>
        /// The argument's meaning depends on the target member: with one, it is searched as a key
        /// in the target's item list; without one, it is matched against object identifiers in
        /// dictionary value order, returning -1 when absent.
        /// </summary>
        public int IndexOf(CoreObjectIdentifier identifier)
        {
            if (TargetMember != null)
            {
                return ((ICoreObjectIdentifierCollection)TargetMember.GetItems(true)).IndexOf(identifier);
            }
            lock (_items)
            {
                var index = 0;
                foreach (var item in _items.Values)
                {
                    if (item.Equals(identifier))
                    {
                        return index;
                    }
                    index++;
                }
                return -1;
            }
        }

        /// <summary>
        /// Core objects go through the key-based lookup; other identificables fall back to their
        /// identifier.
        /// </summary>
        public int IndexOf(IIdentificable identificable)
        {
            if (identificable is ICoreObject obj)
                return IndexOf(obj);
            return IndexOf(identificable.GetIdentifier());
        }


        public void Add(IIdentificable identificable)
        {
            try
            {
                throw new NotImplementedException();
            }
            catch (Exception e)
            {
                throw Global.ExceptionHandler(e);
            }
        }

        /// <summary>
        /// The cast happens before Add runs, so an argument that is not an ICoreObject throws
        /// InvalidCastException outside Add's handler.
        /// </summary>
        public void Add(CoreObjectIdentifier key, IIdentificable identifier)
        {
            Add(key, (ICoreObject) identifier);
        }

        /// <summary>
        /// Same lookup as the ICoreObject overload, with the result returned as IIdentificable.
        /// </summary>
        public bool TryGetValue(CoreObjectIdentifier key, out IIdentificable identifier)
        {
            identifier = null;
            try
            {
                lock (_items)
                {
                    if (_items.TryGetValue(key, out var reference))
                    {
                        identifier = _coreObjectManager.GetObject(reference);
                        return identifier != null;
                    }
                }
            }
            catch (Exception e)
            {
                throw Global.ExceptionHandler(e);
            }
            return false;
        }

        /// <summary>
        /// The identifier built from the argument is removed as a key, not as an object identifier.
        /// </summary>
        public bool Remove(IIdentificable identifier)
        {
            try
            {
                return Remove(CoreObjectIdentifier.Create(identifier));
            }
            catch (Exception e)
            {
                throw Global.ExceptionHandler(e);
            }
        }

        /// <summary>
        /// For an ordered target, the target's keys are mapped to object identifiers in target
        /// order, throwing KeyNotFoundException for a key not stored here. Otherwise the set's
        /// contents are returned, in an order HashSet does not guarantee.
        /// </summary>
        public IReadOnlyList<CoreObjectIdentifier> GetIdentifiers()
        {
            lock (_items)
            {
                if (TargetMember != null && TargetMember.TypeInfo.IsOrdered)
                    return ((ICoreObjectIdentifierCollection)TargetMember.GetItems()).GetIdentifiers().Select(t=> _items[t]).ToList();
                return _identifiers.ToList();
            }
        }

        /// <summary>
        /// Null when no object manager was supplied.
        /// </summary>
        public ISubscriptionsManager SubscriptionsManager => _coreObjectManager?.SubscriptionsManager;
        
        public EventProcessing EventProcessing { get; }
        public IReadOnlyCollection<IPublisher> Publishers { get; set; }

        /// <summary>
        /// Only RightChangedEvent is acted on; other events are ignored.
        /// </summary>
        private void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            if (@event is RightChangedEvent)
                OnItemRightChanged();
        }
    }
}
