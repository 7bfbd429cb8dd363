/*
 * Repository for core objects that sits between callers, the in-memory object cache, the shared
 * data vault and the storage mapper. Lookups try the class cache first, then a data object already
 * held by the vault, and only then a storage fetch through the mapper. New objects built from data
 * objects are filled, entered into the all-instances collections and then added to the class
 * cache. Per-classifier all-instances collections are kept in a timed cache, and registered
 * many-end collections are kept per classifier so that the collections holding an object can be
 * found. Most public operations route any exception through ExceptionHandler before rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Internator;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Manager.Cache;
using Welletec.Polynom.Engine.Core.Entity.Manager.Mapper;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Object.Member;
using Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Parallel = System.Threading.Tasks.Parallel;

namespace Welletec.Polynom.Engine.Core.Entity.Manager;

/// <summary>
/// Hides the base StorageBuilder, Mapper and TransactionManager with typed views, and adds the
/// vault, the object cache and the two all-instances and many-end collection stores.
/// </summary>
internal sealed class CoreObjectRepository : Repository
{
    /// <summary>
    /// Builds its helpers in a fixed order: the object cache gets this repository, the mapper is
    /// created from the storage builder, and the transaction manager gets both the object manager
    /// and this repository.
    /// </summary>
    public CoreObjectRepository(
        IDriver driver,
        CoreObjectManager objectManager,
        IRunTimeModelManager modelManager
    )
    {
        ArgumentNullException.ThrowIfNull(objectManager);

        // The guard tests the object manager's ModelManager, but the modelManager argument is what
        // gets stored and handed to the storage builder.
        if (objectManager.ModelManager is null)
        {
            throw new ArgumentNullException(nameof(modelManager));
        }

        ModelManager = modelManager;
        ObjectManager = objectManager;
        ObjectCache = new CoreObjectCache(this);
        // The storage builder must be set before the mapper, because the mapper is constructed
        // from the StorageBuilder property, which reads base.StorageBuilder.
        base.StorageBuilder = new CoreObjectStorageBuilder(driver, ModelManager);
        base.Mapper = new CoreObjectMapper(StorageBuilder);
        base.TransactionManager = new CoreObjectTransactionManager(ObjectManager, this);
    }

    /// <summary>
    /// Resolved on every access through the object manager's owner, so the repository keeps no
    /// reference of its own to the vault.
    /// </summary>
    public DataVault Vault => ObjectManager.Owner.ConcurrencyManager.Vault;

    public CoreObjectManager ObjectManager { get; }

    /// <summary>
    /// These casts hold only because the constructor assigns the matching concrete types to the
    /// base properties.
    /// </summary>
    public new CoreObjectStorageBuilder StorageBuilder =>
        (CoreObjectStorageBuilder)base.StorageBuilder;

    private new CoreObjectMapper Mapper => (CoreObjectMapper)base.Mapper;

    public new CoreObjectTransactionManager TransactionManager =>
        (CoreObjectTransactionManager)base.TransactionManager;

    public CoreObjectCache ObjectCache { get; }

    public IRunTimeModelManager ModelManager { get; }

    /// <summary>
    /// Per-classifier all-instances collections, kept with CoreObjectMember.DefaultCacheTimeSpan;
    /// entries are filled lazily by GetObjects, GetAllInstancesByClass and GetAllInstances.
    /// </summary>
    private readonly ObjectCache<IRunTimeClassifier, IManyEndCollection> _collectionsAllInstances =
        new(CoreObjectMember.DefaultCacheTimeSpan);

    /// <summary>
    /// Registered many-end collections grouped by classifier; the dictionary itself is the lock for
    /// every read and write of it.
    /// </summary>
    private readonly Dictionary<
        IRunTimeClassifier,
        SoftReferenceInternator<IManyEndCollection, byte>
    > _manyEndCollections = [];

    public bool HasAllInstances => _collectionsAllInstances.Count > 0;

    /// <summary>
    /// Disposes the object cache, then every internator under the dictionary lock, and only then
    /// the base repository.
    /// </summary>
    public override void Dispose()
    {
        ObjectCache?.Dispose();
        lock (_manyEndCollections)
        {
            foreach (var item in _manyEndCollections.Values)
            {
                item.Dispose();
            }

            _manyEndCollections.Clear();
        }

        base.Dispose();
    }

    /// <summary>
    /// Identifier overload: an empty identifier gives null without touching the model, while a type
    /// id that the model manager does not know throws ArgumentException.
    /// </summary>
    public ICoreObject? GetObject(
        CoreObjectIdentifier identifier,
        bool fetchMissing = true,
        DataObjectLoadType loadType = DataObjectLoadType.AllPersistentMembers
    )
    {
        if (identifier.IsEmpty)
        {
            return null;
        }

        if (!ModelManager.TryGetClass(identifier.TypeId, out var cls))
        {
            throw new ArgumentException(null, nameof(identifier));
        }

        return GetObject(cls, identifier.ObjectId, fetchMissing, loadType);
    }

    /// <summary>
    /// Resolution order is cache, then a data object the vault already holds, then a storage fetch
    /// through the mapper. With fetchMissing false, a cache miss is not looked up further. Objects
    /// that are disconnecting or disconnected come back as null.
    /// </summary>
    public ICoreObject GetObject(
        IRunTimeClass cls,
        int objectId,
        bool fetchMissing = true,
        DataObjectLoadType loadType = DataObjectLoadType.AllPersistentMembers
    )
    {
        ArgumentNullException.ThrowIfNull(cls);

        // An object id of zero is rejected with ArgumentNullException, since zero is not a valid
        // object id here.
        if (objectId == 0)
        {
            throw new ArgumentNullException(nameof(objectId));
        }

        try
        {
            if (!ObjectCache.TryGetObject(cls, objectId, out var obj) && fetchMissing)
            {
                // When the vault already holds the data object it is turned into a core object
                // without a storage round trip; only when the vault has none does the mapper fetch
                // by class and id.
                var dataObject = Vault.GetExistsDataObject(
                    CoreObjectIdentifier.Create(cls.TypeId, objectId)
                );
                obj =
                    dataObject is null
                        ? CoreObjectMapper.FetchObject(this, cls, objectId, loadType)
                        : TryCreateObject(this, dataObject);
            }

            // The cast to CoreObject assumes that every cached or created object is that concrete
            // type.
            return obj is null || ((CoreObject)obj).IsDisconnecting || obj.IsDisconnected
                ? null
                : obj;
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    /// <summary>
    /// Looks only in the object cache and never fetches.
    /// </summary>
    public bool TryGetObject(CoreObjectIdentifier identifier, out ICoreObject? obj)
    {
        return ObjectCache.TryGetObject(identifier, out obj);
    }

    /// <summary>
    /// Keeps only the identifiers found in the cache; missing ones are dropped without a
    /// placeholder, so the result can be shorter than the input.
    /// </summary>
    public IReadOnlyList<ICoreObject> TryGetObjects(
        IEnumerable<CoreObjectIdentifier> identifiers
    )
    {
        var list = new List<ICoreObject>();

        foreach (var t in identifiers)
        {
            if (TryGetObject(t, out var o))
            {
                list.Add(o);
            }
        }

        return list;
    }

    /// <summary>
    /// An unknown type id throws ClassNotFoundException. With cache set to true a cache hit answers
    /// at once; otherwise, or on a miss, the mapper checks storage.
    /// </summary>
    public bool ExistsObject(CoreObjectIdentifier identifier, bool cache)
    {
        if (!ModelManager.TryGetClass(identifier.TypeId, out var cls))
        {
            throw new ClassNotFoundException(identifier.TypeId);
        }

        if (cache && ObjectCache.TryGetObject(cls, identifier.ObjectId, out _))
        {
            return true;
        }

        return Mapper.ExistsObject(this, cls, identifier.ObjectId);
    }

    /// <summary>
    /// Static so it can be called from parallel loops and from the mapper with an explicit
    /// repository. A null data object gives null. An object already in the class cache is returned
    /// as is, and an identifier the transaction manager reports as deleted gives null instead of
    /// bringing the object back.
    /// </summary>
    public static ICoreObject? TryCreateObject(
        CoreObjectRepository repository,
        DataObject? dataObject
    )
    {
        if (dataObject is null)
        {
            return null;
        }

        var cacheCollection = repository.ObjectCache.GetCache(dataObject.RunTimeClass);
        if (cacheCollection.TryGet(dataObject.ObjectId, out var cachedObject))
        {
            return cachedObject;
        }

        if (repository.TransactionManager.CheckDeleted(dataObject.Identifier))
        {
            return null;
        }

        // The object stays Loading while its members are filled and it is entered into the
        // all-instances collections. It becomes Current and loaded only after that, and is then
        // added to the class cache.
        var coreObject = CoreObjectFactory.Create(
            repository.ObjectManager,
            dataObject.RunTimeClass,
            dataObject.Identifier,
            CoreObjectStorageType.Persistent,
            ObjectState.Loading
        );
        coreObject.FillThisFromDataObject(dataObject, false);
        repository.ObjectManager.AddToAllInstances(coreObject);
        coreObject.SetState(ObjectState.Current);
        coreObject.SetLoaded();

        // Returns whatever the class cache's Add returns, so callers should use this value rather
        // than the local coreObject.
        return cacheCollection.Add(coreObject);
    }

    /// <summary>
    /// Builds the objects in parallel: each worker fills its own list, and the lists are merged
    /// under a lock on the result. The order of the result does not follow the input, and null
    /// results are dropped.
    /// </summary>
    public IReadOnlyCollection<ICoreObject> TryCreateObjects(
        IEnumerable<DataObject> dataObjects
    )
    {
        var coreObjects = new List<ICoreObject>();

        Parallel.ForEach(
            dataObjects,
            () => new List<ICoreObject>(),
            (dataObject, _, list) =>
            {
                var obj = TryCreateObject(this, dataObject);
                if (obj != null)
                {
                    list.Add(obj);
                }

                return list;
            },
            list =>
            {
                lock (coreObjects)
                {
                    coreObjects.AddRange(list);
                }
            }
        );

        return coreObjects;
    }

    /// <summary>
    /// Starts from a snapshot of the cached objects of the class, keeping only those that are valid
    /// and not still being created; the HashSet removes duplicates when fetched objects are merged
    /// in.
    /// </summary>
    private IReadOnlyCollection<ICoreObject> GetObjects(
        CoreObjectManager manager,
        IRunTimeClass cls,
        bool fetchMissing = true,
        DataObjectLoadType loadType = DataObjectLoadType.AllPersistentMembers
    )
    {
        ArgumentNullException.ThrowIfNull(cls);

        try
        {
            var list = new HashSet<ICoreObject>(
                ObjectCache.GetCache(cls).ToList().Where(t => !t.IsCreating && t.IsValid)
            );

            // Without fetchMissing only cached objects are returned, and no all-instances
            // collection is read or created.
            if (!fetchMissing)
            {
                return list;
            }

            // A cached all-instances collection for the class is treated as complete, so the vault
            // is not asked again.
            var collection = _collectionsAllInstances.Get(cls);

            if (collection != null)
            {
                foreach (var item in collection.GetObjects(loadType))
                {
                    list.Add(item);
                }

                return list;
            }

            // On the first full fetch the vault loads all instances, and the merged set, cached
            // objects included, becomes the class's all-instances collection.
            var pkDataObjects = Vault.FetchAllInstances(cls, loadType);
            foreach (var coreObject in TryCreateObjects(pkDataObjects))
            {
                list.Add(coreObject);
            }

            collection = new UnorderedManyEndCollection(manager, cls);
            ((ManyEndCollection)collection).Assign(list);

            _collectionsAllInstances.Set(cls, collection);
            return list;
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    /// <summary>
    /// Adds the class's objects to the caller's list, skipping deleted and disconnected ones. A
    /// null list is a no-op, and by default only cached objects are used because fetchMissing
    /// defaults to false here. The ref parameter is never reassigned.
    /// </summary>
    internal void FillCollection(
        CoreObjectManager manager,
        IRunTimeClass cls,
        ref List<ICoreObject>? collection,
        bool fetchMissing = false,
        DataObjectLoadType loadType = DataObjectLoadType.AllPersistentMembers
    )
    {
        if (collection is null)
        {
            return;
        }

        foreach (var coreObject in GetObjects(manager, cls, fetchMissing, loadType))
        {
            if (coreObject != null)
            {
                if (!coreObject.IsDeleted && !coreObject.IsDisconnected)
                {
                    collection.Add(coreObject);
                }

                continue;
            }

            // Null entries are only logged and skipped, so a null in the source does not stop the
            // fill.
            Welletec.Polynom.Tools.Log.Logger.Current.Warn("[FillCollection] obj = null");
        }
    }

    /// <summary>
    /// Always asks the vault for all instances of the classifier, with no cache lookup, and does
    /// not store the result as an all-instances collection.
    /// </summary>
    private IReadOnlyCollection<ICoreObject> InnerGetObjects(
        IRunTimeClassifier classifier,
        DataObjectLoadType loadType = DataObjectLoadType.AllPersistentMembers
    )
    {
        ArgumentNullException.ThrowIfNull(classifier);

        var objects = new HashSet<ICoreObject>();

        try
        {
            var dataObjects = Vault.FetchAllInstances(classifier, loadType);
            foreach (var coreObject in TryCreateObjects(dataObjects))
            {
                objects.Add(coreObject);
            }

            return objects;
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    public ICoreObject Add(ICoreObject obj)
    {
        try
        {
            return ObjectCache.Add(obj);
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    /// <summary>
    /// A null object is ignored instead of being passed to the cache.
    /// </summary>
    internal void Remove(ICoreObject obj)
    {
        if (obj is null)
        {
            return;
        }

        try
        {
            ObjectCache.Remove(obj);
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    /// <summary>
    /// Abstract classes, non-persistent classes and objects without read access are skipped
    /// quietly, even when raiseException is set.
    /// </summary>
    public void RefreshDataObject(ICoreObject obj, bool raiseException, bool force)
    {
        try
        {
            var cls = obj.TypeInfo;
            if (cls.IsAbstract || !cls.IsPersistent || !obj.AccessRead)
            {
                return;
            }

            Mapper.RefreshDataObject(this, obj, raiseException, force);
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    /// <summary>
    /// Forwards to the mapper with force always false.
    /// </summary>
    public void RefreshObjects(
        Dictionary<IRunTimeClass, Dictionary<CoreObjectIdentifier, ICoreObject?>> collection,
        bool raiseException
    )
    {
        try
        {
            Mapper.RefreshObjects(this, collection, raiseException, false);
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    /// <summary>
    /// Fills the caller's list with the objects of one class for the given identifiers. Cache hits
    /// and fully loaded vault data objects are resolved in parallel, and every other identifier is
    /// collected and fetched from storage in one mapper call at the end. A null list or an empty
    /// identifier collection returns at once.
    /// </summary>
    public void FetchObjectByIdentifiers(
        IRunTimeClass cls,
        IReadOnlyCollection<CoreObjectIdentifier> identifierCollection,
        List<ICoreObject>? collection,
        DataObjectLoadType loadType = DataObjectLoadType.AllPersistentMembers
    )
    {
        if (collection is null)
        {
            return;
        }

        try
        {
            if (identifierCollection.Count == 0)
            {
                return;
            }

            var cacheCollection = ObjectCache.GetCache(cls);
            var fetchReferences = new List<CoreObjectIdentifier>();

            // Computed once before the loop: the members that the load type requires, used to
            // decide whether a vault data object is complete enough to build an object from.
            var members = Vault.GetMembersForFullLoad(loadType, cls).ToList();
            Parallel.ForEach(
                identifierCollection,
                objectId =>
                {
                    // Looks up the class's cache by object id alone, so every identifier is taken
                    // to belong to cls.
                    if (cacheCollection.TryGet(objectId.ObjectId, out var obj))
                    {
                        // A cache entry that holds null counts as not loaded and is sent to the
                        // storage fetch.
                        if (obj is null)
                        {
                            lock (fetchReferences)
                            {
                                fetchReferences.Add(objectId);
                            }
                        }
                        else if (!obj.InDeletedState)
                        {
                            lock (collection)
                            {
                                collection.Add(obj);
                            }
                        }
                    }
                    else
                    {
                        var dataObject = Vault.GetExistsDataObject(objectId);
                        // A data object missing any required member is not used, so a partly
                        // loaded vault entry leads to a storage fetch rather than an incomplete
                        // object.
                        if (dataObject != null && dataObject.IsLoaded(members))
                        {
                            obj = TryCreateObject(this, dataObject);
                        }

                        // A null here covers three cases: no data object, an incomplete one, or
                        // one TryCreateObject rejected as deleted in the transaction; all of them
                        // go to the storage fetch.
                        if (obj != null)
                        {
                            if (!obj.InDeletedState)
                            {
                                lock (collection)
                                {
                                    collection.Add(obj);
                                }
                            }
                        }
                        else
                        {
                            // Проблема кроется в том, что некоторые владельцы
                            // объектов основного класса принадлежат несколько
                            // другому.
                            // Если не будет загружена БД, то мы не получим объект,
                            // но получим идентификатор объекта.
                            lock (fetchReferences)
                            {
                                fetchReferences.Add(objectId);
                            }
                        }
                    }
                }
            );

            // The mapper adds to the same list, so collection ends up holding both the resolved
            // objects and the fetched ones.
            if (fetchReferences.Count > 0)
            {
                Mapper.FetchObjectByIdentifiers(this, cls, fetchReferences, collection, loadType);
            }
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    /// <summary>
    /// Fetches one class group and copies the results into the shared dictionary keyed by
    /// identifier. An unknown class id throws ArgumentException, and a later result for the same
    /// identifier overwrites an earlier one.
    /// </summary>
    private void FetchObjectsByIdentifiersOfClass(
        short classItem,
        ManagedDictionary<
            short,
            ManagedBag<CoreObjectIdentifier>
        > identifierGroupByClass,
        ManagedDictionary<
            CoreObjectIdentifier,
            ICoreObject
        > coreObjects,
        DataObjectLoadType loadType
    )
    {
        if (!ModelManager.TryGetClass(classItem, out var cls))
        {
            throw new ArgumentException(null, nameof(classItem));
        }

        // The bag for this class is disposed when the method returns, so each class group can be
        // processed only once.
        using var identifiers = identifierGroupByClass[classItem];

        var list = new List<ICoreObject>(identifiers.Count);
        FetchObjectByIdentifiers(cls, identifiers, list, loadType);

        // Locking is needed because several class groups may write into coreObjects at the same
        // time from different tasks.
        lock (coreObjects)
        {
            foreach (var t in list)
            {
                coreObjects[t.Identifier] = t;
            }
        }
    }

    // Этот метод склонен к созданию дубликатов (уже существующих в кэше
    // объектов) из-за отстутсвия единого места для добавления объекта в
    // кэш (см. метод Cache::Add).
    // Дубликат не является дублем объекта, а является новым объектом
    // (дубликат создается в кэше), который перекрывает существующий
    // в кэше объект и может стать причиной некорректного состояния кэша.
    public ManagedDictionary<
        CoreObjectIdentifier,
        ICoreObject
    > FetchObjectsByIdentifiers(
        IReadOnlyCollection<CoreObjectIdentifier> identifiers,
        DataObjectLoadType loadType = DataObjectLoadType.AllPersistentMembers
    )
    {
        // Groups the identifiers by type id and fetches each class group. For example, identifiers
        // (5,1), (5,2) and (7,3) make two groups, 5 and 7, so two tasks run and the caller waits
        // for both. An empty input returns an empty dictionary.
        try
        {
            var coreObjects = new ManagedDictionary<
                CoreObjectIdentifier,
                ICoreObject
            >();

            if (identifiers.Count == 0)
            {
                return coreObjects;
            }

            var identifierGroupByClass = identifiers.GroupToManagedDictionary(t => t.TypeId, t => t);

            try
            {
                // A single group is fetched on the calling thread, avoiding a task for the common
                // one-class case.
                if (identifierGroupByClass.Count == 1)
                {
                    FetchObjectsByIdentifiersOfClass(
                        identifierGroupByClass.First().Key,
                        identifierGroupByClass,
                        coreObjects,
                        loadType
                    );
                }
                else
                {
                    // Task.WaitAll reports failures as an AggregateException, which then goes
                    // through ExceptionHandler like any other error.
                    Task.WaitAll(
                        identifierGroupByClass.Keys.Select(classItem =>
                            Task.Run(() =>
                                FetchObjectsByIdentifiersOfClass(
                                    classItem,
                                    identifierGroupByClass,
                                    coreObjects,
                                    loadType
                                )
                            )
                        ).ToArray()
                    );
                }

                return coreObjects;
            }
            finally
            {
                // The grouping dictionary is disposed whether the fetch succeeds or throws; the
                // dictionary of results is returned and belongs to the caller.
                identifierGroupByClass.Dispose();
            }
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    #region Extensions for CoreObjectMember

    /// <summary>
    /// Returns the attribute value from the vault's data object when it holds one, and otherwise
    /// reads that single attribute from storage through the mapper.
    /// </summary>
    public object? FetchPrimitiveAttributeData(
        CoreObject coreObject,
        IRunTimeAttribute attribute
    )
    {
        ArgumentNullException.ThrowIfNull(attribute);

        try
        {
            if (
                Vault.TryGetDataObject(coreObject.TypeInfo, coreObject.ObjectId, out var dataObject)
                && dataObject.TryGetValue(attribute, out var value)
            )
            {
                return value;
            }

            return CoreObjectMapper.FetchPrimitiveAttributeData(
                this,
                coreObject.TypeInfo,
                coreObject.ObjectId,
                attribute
            );
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    /// <summary>
    /// The null checks sit inside the try, so their exceptions also go through ExceptionHandler.
    /// Nothing is fetched when the owner cannot fetch or the association is transient.
    /// </summary>
    public void FetchAssociatedObjects(
        ICoreObject? owner,
        IRunTimeRole? targetRole,
        IManyEndMember? manyEndMember,
        DataObjectLoadType loadType = DataObjectLoadType.AllPersistentMembers
    )
    {
        try
        {
            ArgumentNullException.ThrowIfNull(owner);
            ArgumentNullException.ThrowIfNull(targetRole);
            ArgumentNullException.ThrowIfNull(manyEndMember);

            if (!owner.CanFetch() || targetRole.Association.IsTransient)
            {
                return;
            }

            CoreObjectMapper.FetchAssociatedObjects(
                this,
                owner,
                targetRole,
                manyEndMember,
                loadType
            );
            // The transaction manager's selection step runs only after the mapper's fetch has
            // returned.
            TransactionManager.SelectAssociatedObjects(owner, targetRole, manyEndMember);
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    /// <summary>
    /// Only the owner is null-checked; the association class to load comes from the target end's
    /// association class info.
    /// </summary>
    public void FetchAssociationClassObjects(
        ICoreObject? owner,
        IRunTimeRole? ownerRole,
        IRunTimeAssociationEnd targetEnd,
        IManyEndMember? manyEndMember,
        DataObjectLoadType loadType = DataObjectLoadType.AllPersistentMembers
    )
    {
        try
        {
            ArgumentNullException.ThrowIfNull(owner);

            if (!owner.CanFetch() || targetEnd.Association.IsTransient)
            {
                return;
            }

            var cls = targetEnd.AssociationClassInfo.AssociationClass;
            CoreObjectMapper.FetchAssociationClassObjects(
                this,
                owner,
                ownerRole,
                cls,
                manyEndMember,
                loadType
            );
            TransactionManager.SelectAssociationClassObjects(owner, manyEndMember);
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    #endregion

    #region Extensions for transaction

    /// <summary>
    /// An empty or null list is a no-op; otherwise the mapper inserts the objects using the
    /// per-object role order index.
    /// </summary>
    public void InsertObjects(
        ITransactionScope scope,
        IReadOnlyList<ICoreObject> collection,
        ManagedDictionary<
            ICoreObject,
            ManagedDictionary<IRunTimeRole, int>
        > createObjectOrderIndex
    )
    {
        try
        {
            if (collection is null || collection.Count == 0)
            {
                return;
            }

            Mapper.InsertObjects(scope, collection, createObjectOrderIndex);
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    public void InsertAssociationClassObjects(
        ITransactionScope scope,
        IReadOnlyList<ICoreObject> collection,
        ManagedDictionary<
            ICoreObject,
            ManagedDictionary<IRunTimeRole, int>
        > createdAssociationClassObjectOrderIndex
    )
    {
        try
        {
            if (collection is null || collection.Count == 0)
            {
                return;
            }

            Mapper.InsertAssociationClassObjects(
                scope,
                collection,
                createdAssociationClassObjectOrderIndex
            );
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    /// <summary>
    /// The null checks and the empty check run outside the try, and failures go through
    /// Global.ExceptionHandler rather than the instance handler.
    /// </summary>
    public void UpdateObjects(
        ITransactionScope scope,
        ModifiedMemberCollection modifiedMembers
    )
    {
        ArgumentNullException.ThrowIfNull(scope);
        ArgumentNullException.ThrowIfNull(modifiedMembers);

        if (modifiedMembers.Count == 0)
        {
            return;
        }

        try
        {
            Mapper.UpdateObjects(scope, modifiedMembers);
        }
        catch (Exception e)
        {
            throw Global.ExceptionHandler(e);
        }
    }

    /// <summary>
    /// A null or empty collection of ordering changes is a no-op.
    /// </summary>
    public void UpdateOrdered(ITransactionScope scope, ManyEndChangeOrderedCollection collection)
    {
        try
        {
            if (collection is null || collection.Count == 0)
            {
                return;
            }

            Mapper.UpdateOrdered(scope, collection);
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    /// <summary>
    /// A null or empty list of identifiers is a no-op.
    /// </summary>
    public void DeleteObjects(
        ITransactionScope scope,
        IReadOnlyList<CoreObjectIdentifier> deletingObjects
    )
    {
        try
        {
            if (deletingObjects is null || deletingObjects.Count == 0)
            {
                return;
            }

            Mapper.DeleteObjects(scope, deletingObjects);
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    /// <summary>
    /// Hands back the vault's read-only scope, with ReadCommitted as the default isolation level.
    /// </summary>
    public IReadonlyTransactionScope EnsureReadonlyTransactionScope(
        IsolationLevel isolationLevel = IsolationLevel.ReadCommitted
    )
    {
        return Vault.EnsureReadonlyTransactionScope(isolationLevel);
    }

    #endregion

    /// <summary>
    /// Picks the key that names where an association is kept. With an association class its full
    /// name is used. Without one, a OneToOne or ManyToOne end gives the owner class's full name;
    /// for example, a OneToMany end with no association class gives the target classifier's full
    /// name.
    /// </summary>
    public static string ChooseTargetKey(IRunTimeClass ownerClass, IRunTimeAssociationEnd targetEnd)
    {
        if (targetEnd.Association.AssociationClass == null)
        {
            return targetEnd.Kind is MultiplicityKind.OneToOne or MultiplicityKind.ManyToOne
                ? ownerClass.FullName
                : targetEnd.Classifier.FullName;
        }

        return targetEnd.Association.AssociationClass.FullName;
    }

    /// <summary>
    /// Finds the owners of registered many-end collections that contain the object. It checks
    /// collections registered for the class itself and for all its superclasses and
    /// superinterfaces, and leaves out collections whose owner is null.
    /// </summary>
    public IReadOnlyCollection<IManyEndMember> GetObjectCollections(
        IRunTimeClass @class,
        int objectId
    )
    {
        var result = new List<IManyEndMember>();
        // The identifier is built from ShortClassId, so that id must match how the registered
        // collections store their members.
        var identifier = CoreObjectIdentifier.Create(@class.ShortClassId, objectId);

        // The lock is held for the whole search, so collections cannot be registered or disposed
        // while it runs.
        lock (_manyEndCollections)
        {
            var classifiers =
                @class.AllSuperInterfaces
                    .Cast<IRunTimeClassifier>()
                    .Union(@class.AllSuperClasses)
                    .Union([@class]);
            foreach (var classifier in classifiers)
            {
                if (!_manyEndCollections.TryGetValue(classifier, out var collections))
                {
                    continue;
                }

                // Each classifier's collections are scanned in parallel with PLINQ; only the
                // owners of matching collections are kept.
                result.AddRange(
                    collections
                        .AsParallel()
                        .Where(t => t.Contains(identifier))
                        .Select(manyEndCollection => manyEndCollection.Owner)
                        .Where(t => t is not null)
                );
            }
        }

        return result;
    }

    /// <summary>
    /// Builds and caches the all-instances collection of a class from the GetObjects results of
    /// every implementor, which also fills each implementor's own cache entry on first use.
    /// </summary>
    private IManyEndCollection GetAllInstancesByClass(
        CoreObjectManager manager,
        IRunTimeClass runTimeClass,
        DataObjectLoadType loadType = DataObjectLoadType.AllPersistentMembers
    )
    {
        var result = _collectionsAllInstances.Get(runTimeClass);

        if (result is not null)
        {
            return result;
        }

        result = new UnorderedManyEndCollection(manager, runTimeClass);
        foreach (var cls in runTimeClass.Implementors)
        {
            var objects = GetObjects(manager, cls, true, loadType);
            result.AddRange(objects);
        }

        // Set returns the stored collection, which is what callers get back.
        return _collectionsAllInstances.Set(runTimeClass, result);
    }

    /// <summary>
    /// A cached collection is returned as is. Otherwise the collection is built from each
    /// implementor's all-instances collection; when there is more than one implementor, the vault's
    /// instances of the classifier are added first. The HashSet-free AddRange relies on the
    /// collection itself for any handling of duplicates.
    /// </summary>
    public IManyEndCollection GetAllInstances(
        CoreObjectManager manager,
        IRunTimeClassifier classifier,
        DataObjectLoadType loadType = DataObjectLoadType.AllPersistentMembers
    )
    {
        var result = _collectionsAllInstances.Get(classifier);
        if (result is not null)
        {
            return result;
        }

        result = new UnorderedManyEndCollection(manager, classifier);
        if (classifier.Implementors.Count > 1)
        {
            result.AddRange(InnerGetObjects(classifier, loadType));
        }

        foreach (var runtimeClass in classifier.Implementors)
        {
            var manyEndCollection = GetAllInstancesByClass(manager, runtimeClass, loadType);
            result.AddRange(manyEndCollection.GetObjects(loadType));
        }

        return _collectionsAllInstances.Set(classifier, result);
    }

    /// <summary>
    /// Only updates all-instances collections that are already cached, so a new object never causes
    /// a collection to be built. The Contains check keeps an object from being added twice.
    /// </summary>
    internal void AddToAllInstances(ICoreObject obj)
    {
        var cls = obj.TypeInfo;

        // The vault supplies the classifiers whose all-instances collections an object of this
        // class belongs to; without them nothing is updated.
        if (!Vault.TryGetAllInstanceClassifiers(cls, out var classifiers))
        {
            return;
        }

        foreach (var classifier in classifiers)
        {
            if (!_collectionsAllInstances.TryGet(classifier, out var collection))
            {
                continue;
            }

            if (!collection.Contains(obj))
            {
                collection.Add(obj);
            }
        }
    }

    /// <summary>
    /// Mirrors AddToAllInstances, removing the object only from collections that are currently
    /// cached.
    /// </summary>
    internal void RemoveFromAllInstances(ICoreObject obj)
    {
        var cls = obj.TypeInfo;

        if (!Vault.TryGetAllInstanceClassifiers(cls, out var classifiers))
        {
            return;
        }

        foreach (var classifier in classifiers)
        {
            if (_collectionsAllInstances.TryGet(classifier, out var collection))
            {
                collection.Remove(obj);
            }
        }
    }

    /// <summary>
    /// Frees objects held by the object cache and drops hard references in the all-instances cache.
    /// </summary>
    public void FreeObjects()
    {
        ObjectCache.FreeObjects();
        _collectionsAllInstances.ClearHardReferences();
    }

    /// <summary>
    /// Registers a many-end collection under its classifier, creating the internator for that
    /// classifier the first time. The internator uses default equality, so adding the same
    /// collection again does not create a second entry. The byte value 0 is stored only because the
    /// internator needs a value.
    /// </summary>
    public void RegisterManyEndCollection(IManyEndCollection internalItems)
    {
        lock (_manyEndCollections)
        {
            if (!_manyEndCollections.TryGetValue(internalItems.Classifier, out var collections))
            {
                collections = new SoftReferenceInternator<
                    IManyEndCollection,
                    byte
                >(
                    EqualityComparer<IManyEndCollection>.Default,
                    TimeSpan.Zero
                );
                _manyEndCollections.Add(internalItems.Classifier, collections);
            }

            collections.Add(internalItems, 0);
        }
    }
}
