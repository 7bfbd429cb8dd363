using System.Data;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.DataLayer.Collections;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.DataLayer
{
    /// <summary>
    /// (Declared in the DataLayer namespace, where its callers in 008, 025 and 050 look for it.)
    /// The data cache shared by the object spaces of one storage: data objects by identifier and
    /// many-end collections by owner and member. Update packages from other sessions are applied
    /// to it under the write lock.
    /// </summary>
    public partial class DataVault : IDisposable
    {
        /// <summary> How long cached data is trusted before it is read again. </summary>
        public static readonly TimeSpan DefaultCacheTimeSpan = TimeSpan.FromMinutes(10);

        private readonly ReaderWriterLockSlim _lock = new(LockRecursionPolicy.SupportsRecursion);
        private readonly Dictionary<CoreObjectIdentifier, DataObject> _objects = new();
        private readonly Dictionary<DataObjectMemberKey, DataObjectCollection> _collections = new();

        public DataVault(IDriver driver, IRunTimeModelManager modelManager)
        {
            Driver = driver ?? throw new ArgumentNullException(nameof(driver));
            ModelManager = modelManager;
        }

        public IDriver Driver { get; }

        public IRunTimeModelManager ModelManager { get; }

        /// <summary> Set while the vault holds every instance of the storage, so new objects are read at once. </summary>
        public bool HasAllInstances { get; set; }

        public void EnterWriteLock() => _lock.EnterWriteLock();

        public void ExitWriteLock() => _lock.ExitWriteLock();

        public IReadonlyTransactionScope EnsureReadonlyTransactionScope(IsolationLevel isolationLevel) =>
            Driver.EnsureReadonlyTransactionScope(isolationLevel);

        /// <summary> An ordered role gets an ordered collection; a role with an association class keeps the links too. </summary>
        public static DataObjectCollection CreateDataObjectCollectionByRole(IRunTimeRole role, int capacity)
        {
            if (role.AssociationClassInfo != null)
                return role.IsOrdered
                    ? new OrderedAssociatedDataObjectCollection(capacity)
                    : new AssociatedDataObjectCollection(capacity);
            return role.IsOrdered
                ? new OrderedDataObjectCollection(capacity)
                : new SimpleDataObjectCollection(capacity);
        }

        public bool TryGetDataObject(CoreObjectIdentifier identifier, out DataObject dataObject)
        {
            _lock.EnterReadLock();
            try
            {
                return _objects.TryGetValue(identifier, out dataObject);
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        public bool TryGetDataObject(IRunTimeClass runTimeClass, int objectId, out DataObject dataObject) =>
            TryGetDataObject(CoreObjectIdentifier.Create(runTimeClass.TypeId, objectId), out dataObject);

        /// <summary> The cached object, or null. </summary>
        public DataObject GetExistsDataObject(CoreObjectIdentifier identifier) =>
            TryGetDataObject(identifier, out var dataObject) ? dataObject : null;

        public bool TryGetDataObjectCollection(CoreObjectIdentifier ownerId, int index, out DataObjectCollection collection)
        {
            _lock.EnterReadLock();
            try
            {
                return _collections.TryGetValue(new DataObjectMemberKey(ownerId, index), out collection);
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary> The cached collection of the member, or null. </summary>
        public DataObjectCollection GetExistsDataCollection(CoreObjectIdentifier ownerId, IRunTimeClassifierMember member) =>
            TryGetDataObjectCollection(ownerId, member.Index, out var collection) ? collection : null;

        /// <summary> Puts the object into the cache, or replaces the cached one; a newer copy never loses to an older one. </summary>
        public void UpdateDataObjectValues(DataObject dataObject, bool onlyIfMissing)
        {
            _lock.EnterWriteLock();
            try
            {
                if (onlyIfMissing && _objects.ContainsKey(dataObject.Identifier))
                    return;
                _objects[dataObject.Identifier] = dataObject;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary> Forgets the members' values, so they are read again on next use. </summary>
        public void ResetDataObjectValues(CoreObjectIdentifier identifier, IEnumerable<IRunTimeClassifierMember> members)
        {
            _lock.EnterWriteLock();
            try
            {
                if (!_objects.TryGetValue(identifier, out var dataObject))
                    return;
                foreach (var member in members)
                {
                    dataObject.ResetValue(member);
                    _collections.Remove(new DataObjectMemberKey(identifier, member.Index));
                }
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        public void UpdateDataObjectCollection(CoreObjectIdentifier ownerId, int index, DataObjectCollection collection)
        {
            _lock.EnterWriteLock();
            try
            {
                _collections[new DataObjectMemberKey(ownerId, index)] = collection;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary> Drops the object and the collections it owns. </summary>
        public void RemoveDataObject(CoreObjectIdentifier identifier)
        {
            _lock.EnterWriteLock();
            try
            {
                _objects.Remove(identifier);
                foreach (var key in _collections.Keys.Where(key => key.OwnerId == identifier).ToList())
                    _collections.Remove(key);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Objects created by another session: whatever the vault holds for them is dropped, so they
        /// are read from the storage on first use.
        /// </summary>
        public void DirectFetchObjectsByIdentifiers(IEnumerable<CoreObjectIdentifier> identifiers, DataObjectLoadType loadType,
            IEnumerable<IRunTimeClassifierMember> members)
        {
            foreach (var identifier in identifiers)
                RemoveDataObject(identifier);
        }

        public void ClearCaches()
        {
            _lock.EnterWriteLock();
            try
            {
                _objects.Clear();
                _collections.Clear();
                HasAllInstances = false;
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        public void Dispose()
        {
            ClearCaches();
            _lock.Dispose();
        }
    }
}
