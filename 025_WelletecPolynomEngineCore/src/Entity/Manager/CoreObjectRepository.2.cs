/*
 * Keeps core objects in memory and resolves them by class and id. Each lookup tries the object
 * cache first, then data-object snapshots held in the concurrency manager's vault, then the
 * mapper, which reads the database. Snapshots become core objects through TryCreateObject, which
 * checks the per-class cache, skips identifiers the transaction manager reports deleted, builds
 * and fills the object, registers it in all-instances, and then adds it to the cache. Two shared
 * stores sit alongside the object cache: per-classifier all-instances collections, kept current by
 * AddToAllInstances and RemoveFromAllInstances, and a locked registry of many-end collections that
 * GetObjectCollections searches. Write operations skip empty input, delegate to the mapper inside
 * a transaction scope, and, like many other methods, rethrow whatever the exception handler
 * returns.
 */
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Internator;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Manager.Cache;
using Welletec.Polynom.Engine.Core.Entity.Manager.Mapper;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data;
using Welletec.Polynom.Engine.Core.Entity.Metadata;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Object.Member;
using Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;
using System.Collections.Concurrent;
using System.Data;

namespace Welletec.Polynom.Engine.Core.Entity.Manager
{
    ///<summary>Репозиторий объектов</summary>
    sealed class CoreObjectRepository : Repository
    {
        /// <summary>
        /// All-instances collections keyed by classifier, built with
        /// CoreObjectMember.DefaultCacheTimeSpan. GetObjects, GetAllInstancesByClass and
        /// GetAllInstances fill it. AddToAllInstances and RemoveFromAllInstances patch only entries
        /// already present. FreeObjects clears its hard references.
        /// </summary>
        readonly ObjectCache<IRunTimeClassifier, IManyEndCollection> _collectionsAllInstances = 
            new(CoreObjectMember.DefaultCacheTimeSpan);

        /// <summary>
        /// Registered many-end collections grouped by their classifier. Each group is an internator
        /// whose byte value is always 0, so only the collection key matters. Every read and write
        /// locks this dictionary itself, including Dispose.
        /// </summary>
        readonly Dictionary<IRunTimeClassifier, SoftReferenceInternator<IManyEndCollection, byte>> _manyEndCollections = new();

        /// <summary>
        /// True as soon as any classifier has an all-instances collection cached, whether for a
        /// class or an interface.
        /// </summary>
        public bool HasAllInstances => _collectionsAllInstances.Count > 0;

        public CoreObjectRepository(IDriver driver, CoreObjectManager objectManager, IRunTimeModelManager modelManager)
        {
            // objectManager must be non-null and must already carry a model manager. Otherwise
            // construction fails before any property is set.
            ArgumentNullException.ThrowIfNull(objectManager, nameof(objectManager));
            if (objectManager.ModelManager == null)
                throw new ArgumentNullException(nameof(modelManager));
            ModelManager = modelManager;
            ObjectManager = objectManager;
            // The object cache receives this repository, so it can call back into it once the
            // remaining components are wired.
            ObjectCache = new(this);

            // Order matters here. The mapper is built from the StorageBuilder property, which
            // casts base.StorageBuilder, so the storage builder must be assigned first. The
            // transaction manager receives ObjectManager and this repository, which are already
            // set.
            base.StorageBuilder = new CoreObjectStorageBuilder(driver, ModelManager);
            base.Mapper = new CoreObjectMapper(StorageBuilder);
            base.TransactionManager = new CoreObjectTransactionManager(ObjectManager, this);
        }

        /// <summary>
        /// The vault is resolved through the owner's concurrency manager on every access rather
        /// than being stored in a field.
        /// </summary>
        public DataVault Vault => ObjectManager.Owner.ConcurrencyManager.Vault;

        ///<summary>Менеджер объектов</summary>
        public CoreObjectManager ObjectManager { get; }

        /// <summary>
        /// These properties re-expose base components under their concrete types. The casts hold
        /// because the constructor assigns exactly these types.
        /// </summary>
        public new CoreObjectStorageBuilder StorageBuilder { get => (CoreObjectStorageBuilder)base.StorageBuilder; }
        new CoreObjectMapper Mapper { get => (CoreObjectMapper)base.Mapper; }
        public new CoreObjectTransactionManager TransactionManager { get => (CoreObjectTransactionManager)base.TransactionManager; }
        public CoreObjectCache ObjectCache { get; }
        public IRunTimeModelManager ModelManager { get; }

        ///<summary> Освобождаем ресурсы</summary>
        public override void Dispose()
        {
            // The cache is disposed first. Then each internator is disposed and the registry
            // cleared under its lock, and the base components go last.
            ObjectCache?.Dispose();
            lock (_manyEndCollections)
            {
                foreach (var internalItems in _manyEndCollections.Values)
                {
                    internalItems.Dispose();
                }
                _manyEndCollections.Clear();
            }
            base.Dispose();
        }

        ///<summary>Получить объект</summary>
        ///<param name="identifier">Идентификатор требуемого объекта</param>
        ///<param name="fetchMissing">
        ///   true - выбрать объект, если он полностью отсутствует в памяти.
        ///   false - если объект полностью отсутствует в памяти, то он не создастся и не выберется.
        ///</param>
        ///<param name="loadType">Тип загрузки свойств и участия в ассоциациях</param> 
        ///<exception cref="ClassNotFoundException">Не найден класс в модели RunTime</exception> 
        ///<summary>
        /// Получить объект согласно определенному типу.
        ///   - Если fetch == true, то подгрузить объект из БД
        ///   - Если fetch == false, то возвратить объект, если он присутствует в памяти        
        ///</summary>
        public ICoreObject GetObject(CoreObjectIdentifier identifier, bool fetchMissing = true, DataObjectLoadType loadType = DataObjectLoadType.OnlyLoadedColumn)
        {
            // An empty identifier returns null without consulting the model. An unknown type id
            // throws ArgumentException.
            if (identifier.IsEmpty)
                return null;
            if (!ModelManager.TryGetClass(identifier.TypeId, out var c))
                throw new ArgumentException(null, nameof(identifier));
            return GetObject(c, identifier.ObjectId, fetchMissing, loadType);
        }

        ///<summary>Получить объект по его идентификатору</summary>
        /// <param name="cls">Класс</param>
        ///<param name="objectId">Ид требуемого объекта</param>
        ///<param name="fetchMissing">
        ///   true - выбрать объект, если он полностью отсутствует в памяти.
        ///   false - если объект полностью отсутствует в памяти, то он не создастся и не выберется.
        ///</param>
        ///<param name="loadType">Тип загрузки свойств и участия в ассоциациях</param> 
        ///<exception cref="ClassNotFoundException">Не найден класс в модели RunTime</exception> 
        ///<summary>
        /// Получить объект согласно определенному типу.
        ///   - Если fetch == true, то подгрузить объект из БД
        ///   - Если fetch == false, то возвратить объект, если он присутствует в памяти        
        ///</summary>
        public ICoreObject GetObject(IRunTimeClass cls, int objectId, bool fetchMissing = true, DataObjectLoadType loadType = DataObjectLoadType.OnlyLoadedColumn)
        {
            ArgumentNullException.ThrowIfNull(cls, nameof(cls));
            // An object id of zero is rejected here before any cache or database access.
            if (objectId == 0)
                throw new ArgumentNullException(nameof(objectId));
            try
            {
                // Lookup order is cache, then vault snapshot, then database. Example: class 7, id
                // 42 is not cached. If the vault holds a snapshot, the object is built from it
                // with no query; if not, FetchObject reads it with the given load type. With
                // fetchMissing false, obj stays null on a cache miss and null is returned.
                if (!ObjectCache.TryGetObject(cls, objectId, out ICoreObject obj))
                {
                    if (fetchMissing)
                    {
                        var dataObject = Vault.GetExistsDataObject(CoreObjectIdentifier.Create(cls.TypeId, objectId));
                        obj = dataObject != null 
                            ? TryCreateObject(this, dataObject) 
                            : CoreObjectMapper.FetchObject(this, cls, objectId, loadType);
                    }
                }
                // Objects found in the cache are still hidden from callers when they are
                // disconnecting or already disconnected. The cast assumes every object here is a
                // CoreObject.
                if (obj == null || ((CoreObject)obj).IsDisconnecting || obj.IsDisconnected)
                    return null;
                return obj;        
            }
            catch (Exception e)
            {
                // Any failure is passed to ExceptionHandler, and the exception it returns is what
                // propagates.
                throw ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Consults only the object cache. It never touches the vault or the database.
        /// </summary>
        public bool TryGetObject(CoreObjectIdentifier identifier, out ICoreObject obj) =>
            ObjectCache.TryGetObject(identifier, out obj);

        /// <summary>
        /// Identifiers not in memory are skipped without error. The result can therefore be shorter
        /// than the input, and it keeps the input order of the hits.
        /// </summary>
        public IReadOnlyList<ICoreObject> TryGetObjects(IEnumerable<CoreObjectIdentifier> identifiers)
        {
            List<ICoreObject> coreObjects = new();
            foreach (var identifier in identifiers)
            {
                if (TryGetObject(identifier, out var obj))
                    coreObjects.Add(obj);
            }
            return coreObjects;
        }

        ///<summary>Проверить существование объекта в памяти или БД</summary>
        ///<param name="identifier">Идентификатор проверяемого объекта</param>
        ///<param name="cache">Агресивное использование кэширования</param>
        public bool ExistsObject(CoreObjectIdentifier identifier, bool cache)
        {
            // Unlike GetObject, an unknown type id here throws ClassNotFoundException.
            if (!ModelManager.TryGetClass(identifier.TypeId, out var c))
                throw new ClassNotFoundException(identifier.TypeId);
            // With cache set, a cache hit answers true immediately. On a miss, or with cache
            // false, the mapper decides.
            if (cache && ObjectCache.TryGetObject(c, identifier.ObjectId, out _))
                return true;
            return Mapper.ExistsObject(this, c, identifier.ObjectId);
        }

        ///<summary>Сформировать объект согласно DataObject</summary>
        ///<param name="dataObject">Слепок объекта</param>        
        public static ICoreObject TryCreateObject(CoreObjectRepository repository, DataObject dataObject)
        {
            // Builds or reuses the single in-memory object for a snapshot. A null snapshot yields
            // null.
            if (dataObject == null)
                return null;

            var cache = repository.ObjectCache.GetCache(dataObject.RunTimeClass);
            // If the id is already cached for this class, that instance is returned and the
            // snapshot is not applied to it.
            if (cache.TryGet(dataObject.ObjectId, out var item))
                return item;

            // Identifiers the transaction manager reports as deleted are not recreated. Null is
            // returned instead.
            if(repository.TransactionManager.CheckDeleted(dataObject.Identifier))
                return null;

            // The object is created as persistent in the Fetching state. It stays in that state
            // while it is filled from the snapshot and registered in all-instances.
            var obj = CoreObjectFactory.Create(
                repository.ObjectManager
                , dataObject.RunTimeClass
                , dataObject.Identifier
                , CoreObjectStorageType.Persistent
                , ObjectState.Fetching);

            obj.FillThisFromDataObject(dataObject, true);

            repository.ObjectManager.AddToAllInstances(obj);

            // Only after filling and registration is the object switched to Fetched and marked
            // loaded.
            obj.SetState(ObjectState.Fetched);
            obj.SetLoaded();
            // Callers receive the result of cache.Add, not obj directly.
            return cache.Add(obj);
        }

        public static ICoreObject TryCreateObject(CoreObjectRepository repository,
            IRunTimeClass cls, int objectId, IDataRecord record, DataObjectLoadType loadType)
        {
            // The record is first merged into the vault, creating or updating the snapshot. The
            // snapshot then goes through the overload above, so vault and cache see the same data.
            var dataObject = repository.Vault
                .CreateOrUpdateDataObject(cls, objectId, record, loadType, null);
            return TryCreateObject(repository, dataObject);
        }

        /// <summary>
        /// Groups snapshots by TypeId and handles one class at a time, creating the objects of each
        /// class in parallel. Snapshots that yield null, such as ones deleted in the transaction,
        /// are absent from the result. For a repeated identifier, the first TryAdd wins.
        /// </summary>
        public IReadOnlyDictionary<CoreObjectIdentifier, ICoreObject> TryCreateObjects(IEnumerable<DataObject> dataObjects)
        {
            var coreObjects = new ConcurrentDictionary<CoreObjectIdentifier, ICoreObject>();

            // The grouping dictionary is disposed when the loop ends. Each group's bag is disposed
            // by TryCreateObjectsForClass. The returned dictionary is separate from both.
            using (var dataObjectGroupByClass = dataObjects.GroupToManagedDictionary(t => t.TypeId, t=> t))
            {
                foreach (var dataObjectGroupByClasses in dataObjectGroupByClass)
                {
                    TryCreateObjectsForClass(dataObjectGroupByClasses.Value, coreObjects);
                }
                return coreObjects;
            }
        }
        private void TryCreateObjectsForClass(ManagedBag<DataObject> dataObjects,
            ConcurrentDictionary<CoreObjectIdentifier, ICoreObject> coreObjects)
        {
            // TryCreateObject runs on several threads for the same class at once. The shared
            // result is written only through the concurrent TryAdd.
            System.Threading.Tasks.Parallel.ForEach(dataObjects, dataObject =>
            {
                var item = TryCreateObject(this, dataObject);
                if (item != null)
                    coreObjects.TryAdd(item.Identifier, item);
            });
            // The group's bag is released here, after ForEach has returned and all items are
            // processed.
            dataObjects.Dispose();
        }


        ///<exception cref="ArgumentNullException">Передан пустой класс</exception>
        ///<summary>
        /// - Создание объектов из памяти по типу
        /// - Создание объектов из БД по типу
        /// - Обновление объектов из БД по типу
        ///</summary>
        private IReadOnlyCollection<ICoreObject> GetObjects(CoreObjectManager manager, IRunTimeClass cls, bool fetchMissing = true, DataObjectLoadType loadType = DataObjectLoadType.OnlyLoadedColumn)
        {
            ArgumentNullException.ThrowIfNull(cls, nameof(cls));
            try
            {
                // Starts from a snapshot (ToList) of the cached objects of this class, keeping
                // valid ones that are not still being created. With fetchMissing false, this
                // memory-only set is the answer.
                HashSet<ICoreObject> result = new(ObjectCache.GetCache(cls).ToList()
                    .Where(t => !((IStateOwnership)t).IsCreating && t.IsValid));
                if (!fetchMissing)
                    return result;
                // If an all-instances collection is cached for the class, its objects are merged
                // in and returned without asking the vault.
                var all = _collectionsAllInstances.Get(cls);
                if (all != null)
                {
                    foreach (var coreObject in all.GetObjects(loadType))
                    {
                        result.Add(coreObject);
                    }
                    return result;
                }
                // Otherwise every instance is fetched through the vault and turned into core
                // objects. The HashSet absorbs objects that were both cached and fetched.
                var dataObjects = Vault.FetchAllInstances(cls, loadType);
                foreach (var item in TryCreateObjects(dataObjects).Values)
                {
                    result.Add(item);
                }
                // The merged set is cached as the class's all-instances collection, so the next
                // call with fetchMissing takes the branch above.
                all = new UnorderedManyEndCollection(manager, cls);
                all.Assign(result);
                _collectionsAllInstances.Set(cls, all);
                return result;
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        ///<summary>
        /// Заполнить коллекцию объектов
        /// - В коллекцию добавляются только объекты согласно условиям блокировки и типу объекта.
        /// - Если fetchMissing, то объекты, которые отсутствуют в памяти, подгружаются из БД.
        ///</summary>
        /// <param name="manager">Менеджер объектов</param>
        internal void FillCollection(CoreObjectManager manager, IRunTimeClass cls, ref List<ICoreObject> collection, bool fetchMissing = false, DataObjectLoadType loadType = DataObjectLoadType.OnlyLoadedColumn)
        {
            // A null target makes the call a no-op. The list is appended to, never replaced.
            if (collection == null)
                return;
            foreach (var obj in GetObjects(manager, cls, fetchMissing, loadType))
            {
                if (obj != null)
                {
                    // Deleted and disconnected objects are left out. A null entry is only logged
                    // as a warning and skipped.
                    if (!obj.IsDeleted && !obj.IsDisconnected)
                        collection.Add(obj);
                }
                else
                    Logger.Current.Warn("[FillCollection] obj = null");
            }
        }

        ///<exception cref="ArgumentNullException">Передан пустой класс</exception>
        ///<summary>Вернуть объекты из БД без учета кеша</summary>
        private IReadOnlyCollection<ICoreObject> InnerGetObjects(IRunTimeClassifier classifier, 
            DataObjectLoadType loadType = DataObjectLoadType.OnlyLoadedColumn)
        {
            // Ignores both the object cache and the all-instances cache, so every call fetches
            // from the vault. GetAllInstances uses it for classifiers with more than one
            // implementor.
            ArgumentNullException.ThrowIfNull(classifier, nameof(classifier));
            HashSet<ICoreObject> result = new();
            try
            {
                var dataObjects = Vault.FetchAllInstances(classifier, loadType);
                foreach (var item in TryCreateObjects(dataObjects).Values)
                {
                    result.Add(item);
                }
                return result;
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
                // Returns whatever the object cache hands back for obj.
                return ObjectCache.Add(obj);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        internal void Remove(ICoreObject obj)
        {
            // A null object is ignored rather than passed to the cache.
            if(obj == null)
                return;
            try
            {
                ObjectCache.Remove(obj);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        public void RefreshDataObject(ICoreObject obj, bool raiseException, bool force)
        {
            try
            {
                var cls = obj.TypeInfo;
                // Abstract classes, non-persistent classes and objects without read access are
                // skipped silently. For them raiseException has no effect.
                if (cls.IsAbstract || cls.IsPersistent == false || obj.AccessRead == false)
                    return;
                Mapper.RefreshDataObject(this, obj, raiseException, force);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        public void RefreshObjects(Dictionary<IRunTimeClass, Dictionary<CoreObjectIdentifier, ICoreObject>> collection, bool raiseException)
        {
            try
            {
                // The collection, keyed by class and then identifier, is passed to the mapper
                // unchanged.
                Mapper.RefreshObjects(this, collection, raiseException);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        public void FetchObjectByIdentifiers(IRunTimeClass cls, IReadOnlyCollection<CoreObjectIdentifier> identifierCollection, 
            List<ICoreObject> collection, DataObjectLoadType loadType = DataObjectLoadType.OnlyLoadedColumn)
        {
            // A null target list or an empty identifier list returns without any work. All
            // identifiers are looked up in the cache of cls.
            if (collection == null)
                return;
            try
            {
                if (identifierCollection.Count == 0)
                    return;
                var cache = ObjectCache.GetCache(cls);
                using var identifiersForFetch = new ManagedBag<CoreObjectIdentifier>();
                // memberItems holds the members the vault requires for this load type. A snapshot
                // is usable only if each of them is loaded.
                using var memberItems = Vault.GetMembersForFullLoad(loadType, cls).ToManagedBag();
                foreach (var identifier in identifierCollection)
                {
                    // Example: ids 1, 2 and 3. Id 1 is cached. Id 2 has a vault snapshot with all
                    // required members loaded. Id 3 has no snapshot, or one that is partly loaded.
                    // Ids 1 and 2 are added directly, and only id 3 is queued for the database.
                    if (!cache.TryGet(identifier.ObjectId, out var obj))
                    {
                        var dbObject = Vault.GetExistsDataObject(identifier);
                        if (dbObject != null && memberItems.All(dbObject.IsLoadedValue))
                            obj = TryCreateObject(this, dbObject);    
                    }
                    if (obj != null)
                    {
                        // A deleted object is neither added nor queued for fetching. A null
                        // result, including one from a snapshot that TryCreateObject rejects, is
                        // queued.
                        if (!obj.IsDeleted)
                            collection.Add(obj);
                    }
                    else
                        identifiersForFetch.Add(identifier);
                }
                // All misses go to the mapper in a single call that appends to the same
                // collection.
                if (identifiersForFetch.Count > 0)
                    Mapper.FetchObjectByIdentifiers(this, cls, identifiersForFetch,
                        collection, loadType);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        ///<summary>Получение объектов по идентификатору объекта и типу объекта</summary>
        ///<param name="identifiers">Список пар идентификаторов</param>
        ///<param name="loadType">Только загруженные элементы или все элементы</param>        
        public ManagedDictionary<CoreObjectIdentifier, ICoreObject> FetchObjectsByIdentifiers(IReadOnlyCollection<CoreObjectIdentifier> identifiers, 
            DataObjectLoadType loadType = DataObjectLoadType.OnlyLoadedColumn)
        {
            try
            {
                // An empty input yields an empty dictionary without grouping.
                var coreObjects = new ManagedDictionary<CoreObjectIdentifier, ICoreObject>();
                if (identifiers.Count == 0)
                    return coreObjects;

                var identifierGroupByClass = identifiers.GroupToManagedDictionary(t => t.TypeId,
                    t => t);

                try
                {
                    // A single class runs on the calling thread. Otherwise one task per class is
                    // started and WaitAll blocks until all finish. Example: type ids 3, 3 and 5
                    // form two groups and two tasks.
                    if (identifierGroupByClass.Count == 1)
                    {
                        FetchObjectsByIdentifiersOfClass(identifierGroupByClass.First().Key,
                            identifierGroupByClass, coreObjects, loadType);
                    }
                    else System.Threading.Tasks.Task.WaitAll(identifierGroupByClass.Keys.Select(classItem => System.Threading.Tasks.Task.Run(() => FetchObjectsByIdentifiersOfClass(classItem, identifierGroupByClass, coreObjects, loadType))).ToArray());
                    return coreObjects;
                }
                finally
                {
                    // The grouping is disposed only after WaitAll has returned, so no task still
                    // reads it.
                    identifierGroupByClass?.Dispose();
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        void FetchObjectsByIdentifiersOfClass(short classItem, ManagedDictionary<short, ManagedBag<CoreObjectIdentifier>> identifierGroupByClass,
            ManagedDictionary<CoreObjectIdentifier, ICoreObject> coreObjects, DataObjectLoadType loadType)
        {
            // An unknown class id throws ArgumentException inside the task, and WaitAll surfaces
            // it.
            if (!ModelManager.TryGetClass(classItem, out var meta))
                throw new ArgumentException(null, nameof(classItem));

            // Each task disposes its own group's bag when it finishes with it.
            using var identifierCollection = identifierGroupByClass[classItem];
            var objects = new List<ICoreObject>(identifierCollection.Count);
            FetchObjectByIdentifiers(meta, identifierCollection, objects, loadType);

            // Several tasks write into the same dictionary, so writes are serialised on it. A
            // repeated identifier keeps the last object written.
            lock (coreObjects)
            {
                foreach (var item in objects)
                {
                    coreObjects[item.Identifier] = item;
                }
            }
        }

        public object FetchPrimitiveAttributeData(CoreObject coreObject, IRunTimeAttribute attribute)
        {
            ArgumentNullException.ThrowIfNull(attribute, nameof(attribute));
            try
            {
                // The value comes from the vault snapshot when one exists and holds the attribute.
                // Otherwise the mapper reads that single attribute from storage.
                if (Vault.TryGetDataObject(coreObject.TypeInfo, coreObject.ObjectId, out var dataObject)
                    && dataObject.TryGetValue(attribute, out var value))
                    return value;
                return CoreObjectMapper.FetchPrimitiveAttributeData(this, coreObject.TypeInfo, coreObject.ObjectId, attribute);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        ///<summary>Загрузить множественные связи согласно параметрам</summary>
        ///<param name="owner">Владелец</param>
        ///<param name="targetRole">Роль, из которой загружаются связи</param>
        ///<param name="manyEndMember">Коллекция связей, в которую необходимо записать связи</param>
        ///<param name="loadType">Только загруженные элементы или все элементы</param>
        public void FetchAssociatedObjects(ICoreObject owner, IRunTimeRole targetRole, IManyEndMember manyEndMember,
                DataObjectLoadType loadType = DataObjectLoadType.OnlyLoadedColumn)
        {
            try
            {
                ArgumentNullException.ThrowIfNull(owner, nameof(owner));
                ArgumentNullException.ThrowIfNull(targetRole, nameof(targetRole));
                ArgumentNullException.ThrowIfNull(manyEndMember, nameof(manyEndMember));

                // Owners that cannot fetch, and transient associations, return without loading
                // anything.
                if (owner.CanFetch() == false || targetRole.Association.IsTransient)
                    return; // этот callback подготовлен в методе Transaction.FetchCallbackToTransient
                
                // The mapper loads into manyEndMember first. The transaction manager call then
                // works on that same member.
                CoreObjectMapper.FetchAssociatedObjects(this, owner, targetRole, manyEndMember, loadType);
                TransactionManager.SelectAssociatedObjects(owner, targetRole, manyEndMember);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        ///<summary>Загрузить множественные классы ассоциаций ассоциации memberRole согласно параметрам</summary>
        ///<param name="owner">Владелец</param>
        ///<param name="ownerRole">Роль владельца</param>
        ///<param name="targetEnd">Роль, для которой загружаются классы ассоциаций</param>
        ///<param name="manyEndMember">Коллекция классов ассоциаций, в которую необходимо записать свойства</param>
        ///<param name="loadType">Только загруженные элементы или все элементы</param>
        public void FetchAssociationClassObjects(ICoreObject owner,
            IRunTimeRole ownerRole, IRunTimeAssociationEnd targetEnd, IManyEndMember manyEndMember,
            DataObjectLoadType loadType = DataObjectLoadType.OnlyLoadedColumn)
        {
            try
            {
                ArgumentNullException.ThrowIfNull(owner, nameof(owner));
                if (owner.CanFetch() == false || targetEnd.Association.IsTransient)
                    return; // этот callback подготовлен в методе Transaction.FetchCallbackToTransient

                // The association class is taken from the target end. ownerRole goes to the mapper
                // unchanged.
                var associationClass = targetEnd.AssociationClassInfo.AssociationClass;
                CoreObjectMapper.FetchAssociationClassObjects(this, owner, ownerRole, associationClass, manyEndMember,
                    loadType);
                // Runs after the mapper call, on the member the mapper has just filled.
                TransactionManager.SelectAssociationClassObjects(owner, manyEndMember);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        ///<exception cref="ArgumentNullException">Пустая команда</exception>
        ///<summary>Добавить объекты в БД</summary>
        ///<param name="scope">Ссылка на транзакцию, в рамках которой выполняется запись объектов</param>
        ///<param name="collection">Коллекция объектов</param>
        ///<param name="createObjectOrderIndex">
        /// Карта сохранения связей порядков элементов на множественных связях для создаваемых объектов. 
        /// Ключ первого уровня - объект.
        /// Ключ второго уровня - роль, по которой реализуется множественная связь упорядоченности объектов в коллекции.
        /// Значение - порядок записи в атрибуте таблицы.
        ///</param>
        public void InsertObjects(ITransactionScope scope, IReadOnlyList<ICoreObject> collection, ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>> createObjectOrderIndex)
        {
            try
            {
                // A null or empty list returns before the mapper is called.
                if (collection == null || collection.Count == 0)
                    return;
                Mapper.InsertObjects(scope, collection, createObjectOrderIndex);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        ///<exception cref="ArgumentNullException">Пустая команда</exception>
        ///<summary>Добавить объекты классов ассоциации в БД</summary>
        ///<param name="scope">Ссылка на транзакцию, в рамках которой выполняется запись объектов</param>
        ///<param name="collection">Коллекция объектов</param>
        ///<param name="createdAssociationClassObjectOrderIndex">
        /// Карта сохранения связей порядков элементов на множественных связях 
        /// для создаваемых объектов классов ассоциаций. 
        /// Ключ первого уровня - объект.
        /// Ключ второго уровня - роль, по которой реализуется множественная связь 
        /// упорядоченности объектов в коллекции.
        /// Значение - порядок записи в атрибуте таблицы.
        ///</param>
        public void InsertAssociationClassObjects(ITransactionScope scope, IReadOnlyList<ICoreObject> collection,
        ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>> createdAssociationClassObjectOrderIndex)
        {
            try
            {
                // A null or empty list returns before the mapper is called.
                if (collection == null || collection.Count == 0)
                    return;
                Mapper.InsertAssociationClassObjects(scope, collection, createdAssociationClassObjectOrderIndex);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        ///<exception cref="ArgumentNullException">Пустая команда</exception>
        ///<summary>Обновить объекты в БД</summary>
        ///<param name="scope">Ссылка на транзакцию, в рамках которой выполняется запись объектов</param>
        ///<param name="modifiedMembers">Коллекция модифицированных свойств (для объектов в которых убрано свойство participantAny в всех связях признак "Сохранять как одно поле")</param> 
        public void UpdateObjects(ITransactionScope scope, ModifiedMemberCollection modifiedMembers)
        {
            // Both arguments are checked outside the try, so these ArgumentNullExceptions reach
            // the caller directly. Mapper failures go through Global.ExceptionHandler.
            if (scope == null)
                throw new ArgumentNullException(nameof(scope));
            if (modifiedMembers == null)
                throw new ArgumentNullException(nameof(modifiedMembers));

            if (modifiedMembers.Count == 0)
                return;
            try
            {
                Mapper.UpdateObjects(scope, modifiedMembers);
            }
            catch (Exception e)
            {
                throw Global.ExceptionHandler(e);
            }
        }

        ///<summary>
        /// Обновить поле упорядоченности элемента и изменить фактический порядок всех элементов коллекции
        /// согласно заданному значению упорядоченности элемента
        ///</summary>
        ///<param name="scope">Ссылка на транзакцию, в рамках которой выполняется запись объектов</param>
        ///<param name="collection">
        /// Карта для определения фактического порядка объектов коллекции
        /// Первый ключ - идентификатор владельца
        /// Ключ первого уровня - Идентификатор атрибута, на котором записывается фактический порядок объектов
        /// Второй ключ - идентификатор элемента коллекции
        /// Значение второго уровня - Требуемый порядок элемента в коллекции
        ///</param>
        public void UpdateOrdered(ITransactionScope scope, ManyEndChangeOrderedCollection collection)
        {
            try
            {
                // A null or empty collection skips the mapper entirely.
                if (collection == null || collection.Count == 0)
                    return;
                Mapper.UpdateOrdered(scope, collection);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        ///<exception cref="ArgumentNullException">Пустая команда</exception>
        ///<summary>Подготовить запрос на удаление объектов</summary>
        ///<param name="scope">Ссылка на транзакцию, в рамках которой выполняется запись объектов</param>
        ///<param name="deletingObjects">Коллекция объектов</param> 
        public void DeleteObjects(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> deletingObjects)
        {
            try
            {
                // A null or empty list returns before the mapper is called.
                if (deletingObjects == null || deletingObjects.Count == 0)
                    return;
                Mapper.DeleteObjects(scope, deletingObjects);
            }
            catch(Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Delegates to the vault, with read-committed isolation when no level is given.
        /// </summary>
        public IReadonlyTransactionScope EnsureReadonlyTransactionScope(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted)
            => Vault.EnsureReadonlyTransactionScope(isolationLevel);

        /// <summary>
        /// Returns the full name used as a key. If the association has an association class, that
        /// class's name is used. Otherwise a single-valued target end (ExactlyOne or ZeroOrOne)
        /// uses the owner class, and a multi-valued one uses the target classifier. Example: Order
        /// to many Line with no association class gives Line's full name.
        /// </summary>
        public static string ChooseTargetKey(IRunTimeClass ownerClass, IRunTimeAssociationEnd targetEnd)
        {
            if (targetEnd.Association.AssociationClass == null)
            {
                if (targetEnd.Kind == MultiplicityKind.ExactlyOne || targetEnd.Kind == MultiplicityKind.ZeroOrOne)
                    return ownerClass.FullName;
                else
                    return targetEnd.Classifier.FullName;
            }
            else
            {
                return targetEnd.Association.AssociationClass.FullName;
            }
        }

        public IReadOnlyCollection<IManyEndMember> GetObjectCollections(IRunTimeClass @class, int objectId)
        {
            List<IManyEndMember> objectCollections = new();
            // The identifier is built from ShortClassId, matching how collections store their
            // members.
            var identifier = CoreObjectIdentifier.Create(@class.ShortClassId, objectId);
            lock (_manyEndCollections)
            {
                
                // Visits the class itself plus every superclass and superinterface, with Union
                // dropping repeats. The whole walk holds the registry lock.
                foreach (var classifier in @class.AllSuperInterfaces.Cast<IRunTimeClassifier>()
                                    .Union<IRunTimeClassifier>(@class.AllSuperClasses)
                                    .Union(new[] { @class }))
                {
                    if (_manyEndCollections.TryGetValue(classifier, out var internalItems))
                    {
                        // Within one classifier's group, collections are scanned in parallel for
                        // the identifier. The owning member of each match is taken, and null
                        // owners are dropped.
                        objectCollections.AddRange(internalItems.AsParallel()
                            .Where(t => t.Contains(identifier))
                            .Select(manyEndCollection => manyEndCollection.Owner)
                            .Where(t => t != null));
                    }
                }
            }

            return objectCollections;
        }

        /// <summary>
        /// Returns the cached all-instances collection of a class if present. Otherwise it builds
        /// one from GetObjects with fetchMissing for each implementor and caches it. The value
        /// returned by Set is what callers get.
        /// </summary>
        private IManyEndCollection GetAllInstancesByClass(CoreObjectManager manager, IRunTimeClass runTimeClass
            , DataObjectLoadType loadType = DataObjectLoadType.OnlyLoadedColumn)
        {
            var all = _collectionsAllInstances.Get(runTimeClass);
            if (all != null)
                return all;

            all = new UnorderedManyEndCollection(manager, runTimeClass);
            foreach (var implementor in runTimeClass.Implementors)
            {
                var coreObjects = this.GetObjects(manager, implementor, true, loadType);
                all.AddRange(coreObjects);
            }
            return _collectionsAllInstances.Set(runTimeClass, all);
        }

        /// <summary>
        /// For a cached classifier, the stored collection is returned as is.
        /// </summary>
        public IManyEndCollection GetAllInstances(CoreObjectManager manager, IRunTimeClassifier classifier,
            DataObjectLoadType loadType = DataObjectLoadType.OnlyLoadedColumn)
        {
            var result = _collectionsAllInstances.Get(classifier);
            if (result != null)
                return result;

            result = new UnorderedManyEndCollection(manager, classifier);
            // With more than one implementor, all instances of the classifier are first read
            // directly through InnerGetObjects. The per-implementor collections are then added on
            // top.
            if (classifier.Implementors.Count > 1)
                result.AddRange(InnerGetObjects(classifier, loadType));
            foreach (var implementor in classifier.Implementors)
            {
                // Each implementor's collection is itself cached by GetAllInstancesByClass, so
                // later calls for the same class reuse it.
                var instancesByClass = GetAllInstancesByClass(manager, implementor, loadType);
                result.AddRange(instancesByClass.GetObjects(loadType));
            }
            return _collectionsAllInstances.Set(classifier, result);
        }

        internal void AddToAllInstances(ICoreObject obj)
        {
            var runTimeClass = obj.TypeInfo;
            // Classes the vault reports no all-instances classifiers for are ignored.
            if(!Vault.TryGetAllInstanceClassifiers(runTimeClass, out var classifiers))
                return;
            foreach(var classifier in classifiers)
            {
                // Only classifiers whose collection is already cached are updated; uncached ones
                // pick the object up when built. The Contains check keeps obj from being added
                // twice.
                if (!_collectionsAllInstances.TryGet(classifier, out var collection) || collection.Contains(obj))
                    continue;
                collection.Add(obj);
            }
        }
        internal void RemoveFromAllInstances(ICoreObject obj)
        {
            var runTimeClass = obj.TypeInfo;
            if(!Vault.TryGetAllInstanceClassifiers(runTimeClass, out var classifiers))
                return;
            foreach(var classifier in classifiers)
            {
                // Classifiers with no cached collection are skipped. The rest have obj removed.
                if (!_collectionsAllInstances.TryGet(classifier, out var collection))
                    continue;
                collection.Remove(obj);
            }
        }

        public void FreeObjects()
        {
            // Frees cached objects and then clears the hard references held by the all-instances
            // cache.
            ObjectCache.FreeObjects();
            _collectionsAllInstances.ClearHardReferences();
        }

        public void RegisterManyEndCollection(IManyEndCollection internalItems)
        {
            lock (_manyEndCollections)
            {
                // The first collection registered for a classifier creates its internator with
                // default equality and a zero time span.
                if (!_manyEndCollections.TryGetValue(internalItems.Classifier, out var collectionInternator))
                {
                    collectionInternator = new SoftReferenceInternator<IManyEndCollection, byte>(
                        EqualityComparer<IManyEndCollection>.Default,
                        TimeSpan.Zero);
                    _manyEndCollections.Add(internalItems.Classifier, collectionInternator);
                }
                // Adding the same collection again goes to the same internator with the same value
                // 0.
                collectionInternator.Add(internalItems, 0);
            }
        }
    }
}
