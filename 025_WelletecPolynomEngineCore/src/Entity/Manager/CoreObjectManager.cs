/*
 * Coordinates all work on the objects of one object space: loading by class, identifier or role,
 * creating and deleting objects, keeping indexes current, computing access rights, checking
 * conflicts and recording every change in the transaction log. Storage and caching are handed to a
 * CoreObjectRepository and an ExtensionsRepository, both built in the constructor from the owning
 * object space. Change tracking, transaction calls and package updates serialise on one reentrant
 * monitor lock. Subscription notifications are frozen around bulk loads, creation and deletion.
 * Most members check a disposal flag first and return an empty or neutral result instead of
 * throwing, so callers may keep calling after Dispose. After construction, Configure must run so
 * each model's open method can register the creator, deleter, conflict checker and rights
 * calculator hooks.
 */
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Exceptions;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Core.AccessControl;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Core.Entity.Concurrency;
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Entity.Index;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Object.Member;
using Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Extensions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Core.Resources;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using CoreObject = Welletec.Polynom.Engine.Core.Entity.Object.CoreObject;
using AccessControlManager = Welletec.Polynom.Engine.Core.AccessControl.AccessControlManager;
using AccessControlManagerAdapter = Welletec.Polynom.Engine.Core.Entity.Manager.AccessControlManagerAdapter;
using Welletec.Polynom.Engine.Orm.Enums;

namespace Welletec.Polynom.Engine.Core.Entity.Manager
{
    /// <summary>
    /// Implements ICoreObjectManager for a single object space. The manager keeps no object data of
    /// its own: it holds the repositories, an index cache, the lock and the registered hooks, and
    /// sends each request to them. Results come back as ICoreObject instances owned by the
    /// repository.
    /// </summary>
    internal class CoreObjectManager : ICoreObjectManager
    {
        /// <summary>
        /// Wraps the object space's access control manager together with this manager. The
        /// AccessControlManager property exposes the wrapper. IsAdministrationSession and
        /// RemoveAllRights reach the wrapped manager through it.
        /// </summary>
        private readonly AccessControlManagerAdapter _accessControlManagerAdapter;
        /// <summary>
        /// Filled the first time AsWeakReference is read and then reused. Every later read returns
        /// the same WeakReference instance and does not allocate a new one.
        /// </summary>
        private WeakReference<CoreObjectManager> _weakReference;
        /// <summary>
        /// Stays null until the SearchRepository property is first read. Dispose releases it only
        /// if it was ever created.
        /// </summary>
        private SearchRepository? _searchRepository;
        /// <summary>
        /// Caches built indexes by the runtime index Id, using a five-minute TimeSpan.
        /// GetOrCreateIndex rebuilds an index when its entry is absent. The maintenance paths
        /// (insert, update, remove) use GetIndex, which never builds. An index that is not cached
        /// at that moment therefore gets no incremental changes and is built from scratch the next
        /// time it is searched.
        /// </summary>
        private readonly ObjectCache<Guid, CoreIndex> _coreIndexCache = new(TimeSpan.FromMinutes(5));
        /// <summary>
        /// The monitor object behind Lock, Unlock and TryLock. The tracking methods, transaction
        /// begin and failure, Update and DeleteObject all take it.
        /// </summary>
        private readonly object _localLock = new();

        /// <summary>
        /// Construction order matters. Driver and ModelManager read through Owner, so Owner must be
        /// assigned before the repository is built. The extensions repository needs the finished
        /// Repository. The rights helper takes the object space's raw AccessControlManager, not the
        /// adapter.
        /// </summary>
        internal CoreObjectManager(IObjectSpace objectSpace)
        {
            // The object space's AccessControlManager is cast to the concrete AccessControlManager
            // type. Any other implementation makes the constructor throw an InvalidCastException.
            _accessControlManagerAdapter = new AccessControlManagerAdapter((AccessControlManager)objectSpace.AccessControlManager, this);
            Id = Guid.NewGuid();
            IsDisposed = false;
            Owner = objectSpace;

            // Driver and ModelManager are read through Owner here, which is why Owner is assigned
            // on the line before.
            Repository = new CoreObjectRepository(Driver, this, ModelManager);
            ExtensionsRepository = new ExtensionsRepository(this, Repository);

            // Every rights method below goes through this helper. Dispose sets it to null, so
            // those methods check IsDisposed before they use it.
            CalculateRightHelper = new CalculateRightHelper(Owner.AccessControlManager);

            // The private method group is turned into a delegate once and stored. Every read of
            // CalculateRightMemberDelegate then returns the same delegate instance.
            CalculateRightMemberDelegate = CalculateRightMember;
        }

        /// <summary>
        /// Uses ??= to create the weak reference on the first read and cache it in _weakReference.
        /// Holders of this reference do not keep the manager alive.
        /// </summary>
        internal WeakReference<CoreObjectManager> AsWeakReference => _weakReference ??= new WeakReference<CoreObjectManager>(this);

        /// <summary>
        /// Dispose can be called more than once; only the first call does the teardown. The
        /// disposed flag is set before the teardown starts, so any member called during or after it
        /// takes its early-return path.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            // Set before Free runs, because the public FreeObjects returns early once disposed.
            // Dispose therefore calls the private Free, which does not check the flag.
            IsDisposed = true;

            // Free logs its own exceptions instead of throwing them. The index cache, search
            // repository and repositories below are therefore still disposed even if freeing
            // objects fails.
            Free();

            _coreIndexCache?.Dispose();

            _searchRepository?.Dispose();

            Repository?.Dispose();
            ExtensionsRepository?.Dispose();

            // Clearing the helper is safe only because every rights method checks IsDisposed
            // before it dereferences the helper with the null-forgiving operator.
            if (CalculateRightHelper is not null)
            {
                CalculateRightHelper = null;
            }
        }

        public Guid Id { get; }

        private bool IsDisposed { get; set; }

        /// <summary>
        /// Becomes null after Dispose. Every use is guarded by an IsDisposed check.
        /// </summary>
        private CalculateRightHelper? CalculateRightHelper { get; set; }
        /// <summary>
        /// Объекты метамодели.
        /// </summary>
        public IRunTimeModelManager ModelManager => Owner.ModelManager;
        /// <summary>
        /// Управление подписками. 
        /// </summary>
        public ISubscriptionsManager SubscriptionsManager => Owner.SubscriptionsManager;

        /// <summary>
        /// A free slot for caller data. This class never reads it.
        /// </summary>
        public object? ExternalData { get; set; }

        public IDriver Driver => Owner.Driver;

        /// <summary>
        /// Set only through CompleteCreatorRegistration and PrepareDeleterRegistration. Each stays
        /// null until its registration runs, and a later registration replaces the earlier one.
        /// </summary>
        public ICompleteCreator? CompleteCreator { get; private set; }
        public IPrepareDeleter? PrepareDeleter { get; private set; }

        /// <summary>
        /// Taken from the repository's storage builder, so its value depends on how that builder
        /// was set up.
        /// </summary>
        public ISchema? Schema => Repository.StorageBuilder.Schema;

        /// <summary>
        /// Calls each model's OpenObjectSpaceMethod through reflection with a null target, so the
        /// method must be static. The manager is its only argument. Models without such a method
        /// are skipped. Any exception, including the wrapper that reflection puts around errors
        /// thrown by the invoked method, is passed to Global.ExceptionHandler and the result is
        /// thrown.
        /// </summary>
        public void Configure()
        {
            if (IsDisposed)
            {
                return;
            }

            try
            {
                foreach (IRunTimeModel runTimeModel in ModelManager.Models)
                {
                    // This call is where the hooks for object creation, deletion, conflict
                    // checking and rights are expected to register themselves on this manager.
                    runTimeModel.OpenObjectSpaceMethod?.Invoke(null, new object[] { this });
                }
            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Регистрация класса, выполняющий завершение создания объекта. 
        /// Должна выполняться при создании объектаного пространства (в методе OpenObjectSpace).
        /// </summary>
        /// <param name="creator">
        /// Реализация ICompleteCreator.
        /// Должна быть реализована в модуле управления моделью памяти.</param>
        public void CompleteCreatorRegistration(ICompleteCreator creator)
        {
            if (IsDisposed)
            {
                return;
            }

            // After disposal the registration is silently ignored and the previous creator stays
            // in place.
            CompleteCreator = creator;
        }

        public void PrepareDeleterRegistration(IPrepareDeleter deleter)
        {
            if (IsDisposed)
            {
                return;
            }

            // Same rules as the creator registration: it is ignored after disposal, and a later
            // call overwrites the earlier deleter.
            PrepareDeleter = deleter;
        }

        /// <summary>
        /// Освобождает все загруженные объекты объектного пространства.
        /// </summary>
        public void FreeObjects()
        {
            if (IsDisposed)
            {
                return;
            }

            Repository.FreeObjects();
        }
        /// <summary>
        /// Создает запрос к базе данных с помощью объектной модели.
        /// </summary>
        /// <param name="classifier">Мета-класс или мета-ассоциация метамодели, на основании  которого формируется запрос.</param>
        public ISearchQuery CreateSearchQuery(IRunTimeClassifier classifier) =>
            IsDisposed
            ? (ISearchQuery)null!
            : new SearchQuery(classifier, this);

        /// <summary>
        /// Создает группу запросов для объединения результата запросов.
        /// </summary>
        /// <param name="leftSearchQuery">левый запрос группы.</param>
        /// <param name="rightSearchQuery"> правый запрос группы.</param>
        /// <param name="unionAll">true - объединение всех объектов запросов (UNION ALL),
        ///false - объединение объектов запросов с отсечением повторяющихся объектов (UNION).
        /// </param>
        public ISearchQueryGroup CreateSearchQueryGroup(SelectGroupType selectType,
            ISearchQuery leftSearchQuery, ISearchQuery rightSearchQuery, bool unionAll) =>
             IsDisposed
             ? (ISearchQueryGroup)null!
             : new SearchQueryGroup(null!, this, selectType, leftSearchQuery, rightSearchQuery, unionAll);

        /// <summary>
        /// Создает запрос к базе данных с помощью объектной модели .
        /// </summary>
        /// <param name="type">CLR-тип, на котором основывается запрос. Тип должен быть объявлен в модели памяти как мета-класс или мета-ассоциация.</param>
        public ISearchQuery? CreateSearchQuery(Type type)
        {
            // The disposal check comes before the null check. A null type on a disposed manager
            // therefore returns null rather than throwing.
            if (IsDisposed)
            {
                return null;
            }

            ArgumentNullException.ThrowIfNull(type);
            // Maps the CLR type to its classifier in the runtime model. A type that is not
            // declared in the model gives a logged warning and null, not an exception.
            if (ModelManager.TryGetClassifier(type, out IRunTimeClassifier classifier))
            {
                return CreateSearchQuery(classifier);
            }
            Logger.Current.Warn($"CoreObjectManagerPrivate.CreateSearchQuery Класс для типа \"{type.Name}\" не найден.");
            return null;
        }

        /// <summary>
        /// Has no disposal check. The first search on a given index builds the whole index through
        /// GetOrCreateIndex, and later searches reuse the cached one while it stays in the cache.
        /// </summary>
        public IEnumerable<CoreObjectIdentifier> FindByIndex(IRunTimeIndex runTimeIndex, object[] values) { return GetOrCreateIndex(runTimeIndex).Find(values); }

        /// <summary>
        /// Range search on the same cached index. The members array selects which index members the
        /// values are matched against.
        /// </summary>
        public IEnumerable<CoreObjectIdentifier> FindRangeByIndex(IRunTimeIndex runTimeIndex, IRunTimeClassifierMember[] members, object[] values) { return GetOrCreateIndex(runTimeIndex).FindRange(members, values); }

        /// <summary>
        /// Public form of the identifier-based load. It passes skipNulls as false, so the result
        /// has exactly one entry per input identifier, with null where no object was found.
        /// </summary>
        public IReadOnlyList<ICoreObject> GetObjects(IEnumerable<CoreObjectIdentifier> identityCollection, DataObjectLoadType loadType = DataObjectLoadType.Lazy) =>
            IsDisposed
            ? Array.Empty<ICoreObject>()
            : GetObjects(identityCollection, loadType, false);

        /// <summary>
        /// Looks the index up in the cache by the runtime index Id. On a miss it constructs a
        /// CoreIndex, fills it with BuildIndex and stores it. No lock is taken here.
        /// </summary>
        public CoreIndex GetOrCreateIndex(IRunTimeIndex runTimeIndex)
        {

            CoreIndex? result = _coreIndexCache.Get(runTimeIndex.Id);

            if (result is not null)
            {
                return (CoreIndex)result;
            }

            // BuildIndex runs before the index is stored. A search never gets an empty,
            // half-filled index from this method.
            result = new CoreIndex(this, runTimeIndex);
            result.BuildIndex();

            // Returns the value handed back by the cache's Set call rather than the local
            // variable, so the caller receives whatever instance the cache now holds.
            return _coreIndexCache.Set(runTimeIndex.Id, result);
        }

        /// <summary>
        /// Lookup only. It returns null when the index has not been built or its cache entry is
        /// gone, and the maintenance paths then skip that index.
        /// </summary>
        private CoreIndex? GetIndex(IRunTimeIndex runTimeIndex) => _coreIndexCache.Get(runTimeIndex.Id);

        /// <summary>
        /// Called under the lock from TrackChangePrimitiveMember and TrackChangeOneEndMember,
        /// before the change is written to the transaction. That keeps cached indexes in step with
        /// member values.
        /// </summary>
        internal void UpdateIndexOnChangeValue(ICoreObject owner, IRunTimeClassifierMember member, object? oldValue, object? newValue)
        {
            // Only indexes on the owner's type that include the changed member are touched.
            // Example: if a type has indexes on (Code) and (Name, Code), a change to Name updates
            // only the second one.
            foreach (IRunTimeIndex index in owner.TypeInfo.Indexes.Where(t => t.Members.Contains(member)))
            {
                GetIndex(index)?.Update(owner, member, oldValue, newValue);
            }
        }

        /// <summary>
        /// Объектная пространство, в котором хранится объект.
        /// </summary>
        public IObjectSpace Owner { get; set; }
        /// <summary>
        /// Passed to the post-update conflict check. It stays null until
        /// ConflictCheckerRegistration runs.
        /// </summary>
        public IConflictsChecker? ConflictsChecker { get; private set; }

        #region Выполнение различных операций над объектами:  удаление, расчет прав доступа, регистрации классов выполняющими дополнительные действия (регистрация контролеров целостности модели памяти )
        /// <summary>
        /// Регистрация класса, выполняющий проверку конфликтов при обновлении объектов.
        /// Должна выполняться при создании объектаного пространства (в методе OpenObjectSpace).
        /// </summary>
        /// <param name="checker">Реализация IConflictsChecker.
        /// Должна быть реализована в модуле управления моделью памяти.</param>
        public void ConflictCheckerRegistration(IConflictsChecker checker)
        {
            // Unlike the other registration methods, this one has no disposal check and always
            // overwrites the checker.
            ConflictsChecker = checker;
        }

        /// <summary>
        /// Monitor locks are reentrant. A thread already holding the lock, as Update and
        /// DeleteObject do, can call the tracking methods that lock again, as long as every Lock
        /// has a matching Unlock.
        /// </summary>
        public void Lock() => Monitor.Enter(_localLock);

        public void Unlock() => Monitor.Exit(_localLock);

        /// <summary>
        /// Returns whether the lock was taken. A caller that gets true must call Unlock afterwards.
        /// </summary>
        public bool TryLock(TimeSpan time) => Monitor.TryEnter(_localLock);


        /// <summary>
        /// Обновление переданного Объекта. Объект обновится компонентами, и в случае необходимости все его объекты - компоненты, если передано cascade= true.
        /// </summary>
        public void Refresh(ICoreObject obj, bool cascade = false)
        {
            if (IsDisposed)
            {
                return;
            }

            using CoreObjectUpdateHandler updateHandler = new(this, Repository);
            // The handler refreshes the object, and its component objects when cascade is true.
            // Events are emitted only after the whole refresh, so subscribers never see a partly
            // refreshed object. The using statement disposes the handler after the events.
            updateHandler.Update(obj, cascade);
            // Events are emitted after Update has finished. The handler is disposed only after
            // this call returns.
            updateHandler.EmitEvents();
        }

        /// <summary>
        /// Выполняет обновление составной части переданного объекта, для которой не было выполнено обновление объекта
        /// в рамках уже выполненных операций (например, для таких операций, как ModifyAttribute).
        /// </summary>
        internal void RefreshDataObject(ICoreObject? obj, IRunTimeClassifierMember member, bool raiseException)
        {
            if (IsDisposed)
            {
                return;
            }

            // A null object is ignored rather than rejected, so callers may pass an unresolved
            // reference.
            if (obj == null)
            {
                return;
            }

            try
            {
                CoreObject coreObject = (CoreObject)obj;
                // An object that is still being created has no stored row to read. Its one-end
                // members are reset to defaults instead of being fetched.
                if (((IStateOwnership)obj).IsCreated)
                // Если объект создается (еще не был сохранен в хранилище), 
                // значения атрибутов объекта уже установлены в дефолтные.
                {
                    CoreObjectFactory.SetDefaultOneEndValues(coreObject, obj.TypeInfo);
                    return;
                }
                // If the stored data object already has the value at this member's index loaded,
                // nothing is fetched. Example: with member index 3 already loaded, the method
                // returns without a database round trip.
                if (Repository.Vault.TryGetDataObject(obj.TypeInfo, obj.ObjectId, out DataObject? dataObject))
                {
                    if (dataObject!.IsLoadedValue(member.Index))
                    {
                        return;
                    }
                }
                // Otherwise the whole data object is refreshed from storage. raiseException
                // decides whether a failure to find it is raised by the repository.
                Repository.RefreshDataObject(obj, raiseException, false);
            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Takes objects grouped by class and keyed by identifier, and refreshes them in one
        /// repository call. A null collection or a disposed manager makes this a no-op.
        /// </summary>
        internal void RefreshObjects(Dictionary<IRunTimeClass, Dictionary<CoreObjectIdentifier, ICoreObject>> objectCollection)
        {
            if (IsDisposed)
            {
                return;
            }

            if (objectCollection is null)
            {
                return;
            }

            try
            {
                // Any exception is passed through Global.ExceptionHandler, like the other
                // repository-facing methods here.
                Repository.RefreshObjects(objectCollection, false);
            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }
        }
        #endregion

        #region Работа с конфликтами: обновления объектов и проверка конфликтов
        public bool PreUpdateCheckConflict(UpdatePackage package, bool logChanges)
        {
            // Returns false once disposed. Otherwise it hands the package, the transaction manager
            // and the logging flag to ConflictHelper.
            return IsDisposed ? false : ConflictHelper.PreUpdateCheckConflict(this, package, TransactionManager, logChanges);
        }

        public bool PostUpdateCheckConflict(UpdatePackage package)
        {
            if (IsDisposed)
            {
                return false;
            }

            // The conflict check receives the object space's concurrency mode, the registered
            // checker (possibly null), the transaction manager and a loader callback. The callback
            // loads objects by identifier in Light mode with skipNulls set, so identifiers that no
            // longer exist simply drop out of what the check sees.
            return ConflictHelper
                .PostCheckConflict(
                    Owner.ConcurrencyMode,
                    package,
                    ConflictsChecker,
                    TransactionManager,
                    identityCollection => GetObjects(identityCollection, DataObjectLoadType.Light, skipNulls: true));
        }
        #endregion

        #region Обновление объектной базы данных, переданного пакета объектов
        /// <summary>Обновляет объектную базу данных согласно переданному пакету обновления.</summary>
        public bool Update(UpdatePackage package, bool logChanges)
        {
            if (IsDisposed)
            {
                return false;
            }

            try
            {
                // With logging on, the list starts with a header line holding the object space id
                // in braces format and the current local time in round-trip format. With logging
                // off it stays null and every logText?.Add is skipped.
                List<string>? logText = logChanges
                    ? new()
                    {
                        $"Update objectspace {Owner.Id:B} at {DateTime.Now:O}"
                    }
                    : null;
                // The lock is held across the whole package update and event emission. The
                // tracking methods the handler may call re-enter it on the same thread.
                Lock();
                try
                {
                    using CoreObjectUpdateHandler updateHandler = new(this, Repository);
                    // The package must actually be a CoreObjectUpdatePackage. Any other
                    // UpdatePackage fails the cast, and that exception is logged and rethrown
                    // below.
                    CoreObjectUpdatePackage corePackage = (CoreObjectUpdatePackage)package;
                    logText?.Add($"Package to update : {corePackage.Id:B} CreateTime:{corePackage.CreateTime:O}");
                    updateHandler.Update(corePackage, logText);
                    updateHandler.EmitEvents();
                }
                finally
                {
                    // The lock is released before the log is written, so logging never holds up
                    // other lockers. Because this runs in finally, the log is written even when
                    // the update threw, recording the lines gathered up to the failure.
                    Unlock();
                    if (logText is not null)
                    {
                        Owner.ConcurrencyManager
                            .LogChanges(Owner.Schema, "UPD", Owner.Id, package.Id, logText);
                    }
                }
                // True is returned only when the update succeeded. Failures are logged and
                // rethrown with throw; keeping the original stack, rather than through
                // Global.ExceptionHandler as most other methods do.
                return true;
            }
            catch (Exception ex)
            {
                Logger.Current.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Возникирует событие. Обновление объектного пространства.
        /// </summary>
        public void Update()
        {
            // The parameterless Update casts Owner to IConcurrencyItem and calls its Update. The
            // ?. only covers a null owner; an owner that does not implement the interface fails
            // the cast.
            if (IsDisposed)
            {
                return;
            }

            ((IConcurrencyItem)Owner)?.Update();
        }
        #endregion

        /// <summary>
        /// Добавляет объект obj в постоянное хранилище объектного пространства и во  все объекты, еще не прошедшие загрузки.
        /// </summary>
        /// <param name="obj">Добавляемый объект (уже являющийся объектом objectSpace)</param>
        /// <returns> Если объекта с таким identificator нет в еще не прошедших загрузку объектной базы данных возвращается obj,
        ///  иначе возвращается объект хранилища, который был добавлен.
        /// </returns>
        private ICoreObject Add(ICoreObject obj)
        {
            // After disposal the object is returned unchanged. InnerCreate then finds the same
            // reference and carries on.
            if (IsDisposed)
            {
                return obj;
            }

            ArgumentNullException.ThrowIfNull(obj);
            try
            {
                // The repository returns either the passed object or an instance it already holds
                // with the same identifier. InnerCreate compares references to tell these cases
                // apart.
                return Repository.Add(obj);
            }
            catch (Exception ex)
            {
                // Logs the class id, object id and message at Info level, then throws the result
                // of Global.ExceptionHandler.
                Logger.Current.Info("[CoreObjectManagerPrivate.Add] Class id: {0} Object id: {1} error text: {2}", obj.TypeInfo.Id, obj.ObjectId, ex.Message);
                throw Global.ExceptionHandler(ex);
            }
        }
        /// <summary>
        /// Удаляет объект obj из постоянного хранилища объектного пространства и  из общего кэша.
        /// </summary>
        /// <param name="obj">Удаляемый объект</param>

        internal void Remove(ICoreObject obj)
        {
            if (IsDisposed)
            {
                return;
            }

            ArgumentNullException.ThrowIfNull(obj);
            try
            {
                // Removes the object from the repository first, then from the in-memory instance
                // collections and from every cached index that contains it.
                Repository.Remove(obj);
                RemoveFromAllInstances(obj);
            }
            catch (Exception ex)
            {
                Logger.Current.Info("[CoreObjectManagerPrivate.Remove] Class id: {0} Object id: {1} error text: {2}", obj.TypeInfo.Id, obj.ObjectId, ex.Message);
                throw Global.ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Получает коллекцию объектов данного классификатора 
        /// - конкретного класса, либо включая все потомков - для ассоциации.
        /// </summary>
        private IManyEndCollection GetAllInstances(IRunTimeClassifier classifier, DataObjectLoadType loadType = DataObjectLoadType.Lazy) =>
            IsDisposed
            ? new UnorderedManyEndCollection(this, classifier)
            : Repository.GetAllInstances(this, classifier, loadType);
        /// <summary>
        /// Извлекает из постоянного хранилища значение примитивного атрибута объекта.
        /// </summary>
        internal object? FetchDataObjectPrimitiveAttribute(CoreObject coreObject, IRunTimeAttribute attribute) =>
            IsDisposed
            ? null
            : Repository.FetchPrimitiveAttributeData(coreObject, attribute);

        /// <summary>
        /// Typed as object, and created from the repository on the first read. Dispose releases it
        /// only if this property was ever read.
        /// </summary>
        internal object? SearchRepository => _searchRepository ??= new SearchRepository(Repository);

        /// <summary>
        /// Вставляет объект во все определенные для объекта индексы.
        /// </summary>
        /// <param name="coreObject">вставляемый объект.</param>
        public void AddToAllIndexes(ICoreObject coreObject)
        {
            // Has no disposal check. Only indexes already present in the cache receive the object;
            // an index that is not cached will include it when it is next built.
            foreach (IRunTimeIndex runTimeIndex in coreObject.TypeInfo.Indexes)
            {
                GetIndex(runTimeIndex)?.Insert(coreObject);
            }
        }

        /// <summary>
        /// Добавляет объект во все объекты кэшей объектного пространства.
        /// </summary>
        internal void AddToAllInstances(ICoreObject obj)
        {
            if (IsDisposed)
            {
                return;
            }

            // The object goes into the repository's instance collections first and then into the
            // cached indexes. RemoveFromAllInstances reverses this in the same order.
            Repository.AddToAllInstances(obj);
            AddToAllIndexes(obj);
        }

        /// <summary>
        /// Удаляет объект из памяти и индексов
        /// </summary>
        /// <param name="obj">Объект</param>
        internal void RemoveFromAllInstances(ICoreObject obj)
        {
            if (IsDisposed)
            {
                return;
            }

            // Mirrors AddToAllInstances: the repository collections first, then the cached
            // indexes.
            Repository.RemoveFromAllInstances(obj);
            RemoveFromAllIndexes(obj);
        }

        /// <summary>
        /// Удаление объекта из всех индексов.
        /// </summary>
        /// <param name="coreObject">удяляемый объект.</param>
        private void RemoveFromAllIndexes(ICoreObject coreObject)
        {
            // Walks every index declared on the object's type and removes the object from the ones
            // that are cached. Indexes not in the cache are skipped.
            foreach (IRunTimeIndex runTimeIndex in coreObject.TypeInfo.Indexes)
            {
                CoreIndex? coreIndex = GetIndex(runTimeIndex);
                if (coreIndex is not null)
                {
                    coreIndex.Remove(coreObject);
                }
            }
        }

        private ICoreObject? GetObject(IRunTimeClass aClass, int objectId, bool fetch, DataObjectLoadType loadType)
        {
            if (IsDisposed)
            {
                return null;
            }

            // A null class throws only on a live manager, because the disposal check runs first.
            ArgumentNullException.ThrowIfNull(aClass);
            return Repository.GetObject(aClass, objectId, fetch, loadType);
        }

        /// <summary>
        /// Получение объекта по идентификатору.
        /// </summary>

        internal ICoreObject? GetObject(CoreObjectIdentifier objectId, bool fetch, DataObjectLoadType loadType) =>
            IsDisposed
            ? null
            : (objectId.IsEmpty ? null : GetObject(objectId.TypeId, objectId.ObjectId, fetch, loadType));
        /// <summary>
        /// Получение объекта по идентификатору.
        /// </summary>

        internal ICoreObject? GetObject(short classId, int objectId, bool fetch, DataObjectLoadType loadType)
        {
            if (IsDisposed)
            {
                return null;
            }

            // The internal overload throws ClassNotFoundException for an unknown class id. The
            // public GetObject(short, int, loadType) throws ArgumentException in the same case.
            if (ModelManager.TryGetClass(classId, out IRunTimeClass aClass))
            {
                return GetObject(aClass, objectId, fetch, loadType);
            }

            // The warning is logged before the exception, so the unknown id shows in the log even
            // if a caller catches the exception.
            Logger.Current.Warn($"CoreObjectManagerPrivate.GetObject Класс с Id: \"{classId}\" не найден.");
            throw new ClassNotFoundException(classId);
        }

        /// <summary>
        /// Создает коллекцию объектов 
        /// </summary>
        /// <param name="classifier"> - Тип объекта из метамодели памяти (может быть классом или ассоциацией). </param>
        /// <returns>Коллекция объектов используемая для прямой работы с ней.</returns>
        private IReadOnlyCollection<ICoreObject> GetObjects(IRunTimeClassifier classifier, bool fetch, DataObjectLoadType loadType)
        {
            // Once disposed, an empty array is returned rather than null.
            if (IsDisposed)
            {
                return Array.Empty<ICoreObject>();
            }

            try
            {
                List<ICoreObject> objects = new();

                // A classifier can have several implementing classes. Each one is filled into the
                // same list, so the result mixes objects of every implementor in implementor
                // order.
                foreach (IRunTimeClass cls in classifier.Implementors)
                {
                    // FillCollection appends to the shared list passed by ref. fetch decides
                    // whether storage is read or only objects already in memory are collected.
                    Repository.FillCollection(this, cls, ref objects, fetch, loadType);
                }

                return objects;
            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }
        }
        #region Передача прав доступа и определение уровня доступа

        /// <summary>
        /// The delegate built once in the constructor from the private CalculateRightMember. It
        /// returns a default Right once the manager is disposed.
        /// </summary>
        internal CalculateRight CalculateRightMemberDelegate { get; }

        internal void FetchAssociatedObjects(ICoreObject owner, IRunTimeRole role, IManyEndMember manyEndMember, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                return;
            }

            // Loads the objects linked to the owner through the role into the given many-end
            // member, using the chosen load type.
            Repository.FetchAssociatedObjects(owner, role, manyEndMember, loadType);
        }

        internal void FetchAssociationClassObjects(ICoreObject owner, IRunTimeRole ownerRole, IRunTimeAssociationEnd targetEnd, IManyEndMember manyEndMember, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                return;
            }

            ArgumentNullException.ThrowIfNull(targetEnd);
            // When the owner's state reports it cannot be fetched, no repository call is made and
            // the member is left as it is.
            if (!((IStateOwnership)owner).CanFetch())
            {
                return;
            }

            Repository.FetchAssociationClassObjects(owner, ownerRole, targetEnd, manyEndMember, loadType);
        }

        internal bool TryFetchIdentifierByRole(ICoreObject coreObject, IRunTimeRole member, bool raise, out CoreObjectIdentifier identifier)
        {
            if (IsDisposed)
            {
                identifier = CoreObjectIdentifier.Empty;
                return false;
            }

            // After disposal the out identifier is CoreObjectIdentifier.Empty and the result is
            // false. Otherwise the extensions repository decides, and raise controls whether it
            // throws on failure.
            return ExtensionsRepository.TryFetchIdentifierByRole(coreObject, member, raise, out identifier);
        }



        #endregion

        /// <summary>
        /// Освобождает от объектов - запись из кэша объекта и раздел памяти, в котором они хранятся.
        /// </summary>
        private void Free()
        {
            // Frees every loaded object under the lock. Exceptions are logged and not rethrown, so
            // Dispose always reaches the cache and repository disposal that follows.
            try
            {
                Lock();
                try
                {
                    Repository.FreeObjects();
                }
                finally
                {
                    Unlock();
                }
            }
            catch (Exception ex)
            {
                // Swallowing here is what lets Dispose finish even when freeing objects fails.
                Logger.Current.Error(ex);
            }
        }

        /// <summary>
        /// Создает объект коллекции .
        /// </summary>
        public ICoreObjectCollection CreateCollection(Type type, IManyEndMember manyEndMember)
        {
            // The collection type must declare a public or non-public instance constructor whose
            // parameter types are exactly IManyEndCollection and CoreObjectManager. Otherwise
            // CoreException is thrown with the constructor-not-found message.
            ArgumentNullException.ThrowIfNull(type);
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(IManyEndCollection), typeof(CoreObjectManager) }, null)
                        ?? throw new CoreException(ErrorStrings.ConstructorTypeNotFound);
            // The constructed instance is cast with as, so a type that does not implement
            // ICoreObjectCollection yields null despite the null-forgiving operator.
            return (constructor.Invoke(new object[] { manyEndMember, this }) as ICoreObjectCollection)!;
        }

        public CoreObjectRepository Repository { get; }
        private ExtensionsRepository ExtensionsRepository { get; }

        #region Методы загрузки объектов
        /// <summary>Поиск объекта в памяти
        /// Если данных о нем нет в памяти, метод пытается загрузить его из базы данных.</summary>
        public ICoreObject? GetObject(short classId, int objectId, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                return null;
            }

            // Uses fetch set to true, so an object not yet in memory is loaded from storage.
            if (ModelManager.TryGetClass(classId, out IRunTimeClass runTimeClass))
            {
                return GetObject(runTimeClass, objectId, true, loadType);
            }
            Logger.Current.Warn($"CoreObjectManagerPrivate.GetObject Класс с Id: \"{classId}\" не найден.");
            // An unknown class id throws ArgumentException naming the classId parameter, after the
            // warning is logged.
            throw new ArgumentException(null, nameof(classId));
        }

        /// <summary>
        /// Получает объект по его объекту
        /// </summary>
        public ICoreObject? GetObject(CoreObjectIdentifier identifier, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                return null;
            }

            // An empty identifier gives null through the internal overload, before any class
            // lookup happens.
            var result = GetObject(identifier, true, loadType);
            // Objects in the deleted state are reported as missing. Callers of this overload never
            // receive an object that is being or has been deleted.
            if (result == null || ((IStateOwnership)result).InDeletedState)
            {
                return null;
            }

            return result;
        }

        public T? GetObject<T>(CoreObjectIdentifier identifier, DataObjectLoadType loadType = DataObjectLoadType.Lazy) where T : class, ICoreObject
        {
            if (IsDisposed)
            {
                return null;
            }

            // Uses an as cast, so an object of a different type is returned as null rather than
            // raising an error.
            return GetObject(identifier, loadType) as T;
        }

        /// <summary>
        /// Загружает все объекты указанного классификатора
        /// </summary>
        /// <param name="classifier"> - Тип объекта из метамодели памяти (может быть классом или ассоциацией). </param>
        /// <returns>Коллекция всех загруженных объектов</returns>
        public IReadOnlyList<ICoreObject> GetObjects(IRunTimeClassifier classifier, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                return new List<ICoreObject>();
            }

            try
            {
                // Fetches from storage and copies the result into a new list, so the caller gets
                // its own list.
                return GetObjects(classifier, true, loadType).ToList();
            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }
        }

        public IReadOnlyList<ICoreObject> GetObjects(Type type, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                return new List<ICoreObject>();
            }

            try
            {
                IReadOnlyList<ICoreObject> objects;
                // A type unknown to the model yields an empty list, not an exception. Create(Type)
                // instead throws ClassNotFoundException in this case.
                if (!ModelManager.TryGetClassifier(type, out IRunTimeClassifier runTimeClassifier))
                {
                    objects = new List<ICoreObject>();
                }
                else
                {
                    objects = GetObjects(runTimeClassifier, loadType);
                }
                return objects;
            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }
        }

        public IReadOnlyList<T> GetObjects<T>(DataObjectLoadType loadType = DataObjectLoadType.Lazy) where T : class, ICoreObject
        {
            // Cast<T> throws InvalidCastException if any loaded object is not a T, for example
            // when the classifier has implementors of other types.
            return !IsDisposed
            ? GetObjects(typeof(T), loadType).Cast<T>().ToList()
            : Array.Empty<T>();
        }

        public IReadOnlyList<ICoreObject> GetObjects(Type type, IReadOnlyCollection<int> identityCollection, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                return new List<ICoreObject>();
            }

            ArgumentNullException.ThrowIfNull(type);
            // Resolves the type to its classifier and hands off to the classifier overload. An
            // unknown type is logged as an error and gives an empty list.
            if (ModelManager.TryGetClassifier(type, out IRunTimeClassifier? runTimeClassifier))
            {
                return GetObjects(runTimeClassifier!, identityCollection);
            }
            else
            {
                Logger.Current.Error($"CoreObjectManagerPrivate.GetCollection error text: {string.Format(ErrorStrings.NotFoundClassForType, type.Name)}");
            }
            return new List<ICoreObject>();
        }

        public IReadOnlyList<ICoreObject> GetObjects(IRunTimeClass cls, IReadOnlyCollection<int> identityCollection, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                return new List<ICoreObject>();
            }

            ArgumentNullException.ThrowIfNull(cls);
            var objects = new List<ICoreObject>();

            // Notifications are frozen during the fetch and unfrozen in finally, so a failed fetch
            // cannot leave subscriptions frozen.
            SubscriptionsManager?.Freeze();
            try
            {
                // Each integer id is paired with the class's TypeId. Example: TypeId 12 with ids
                // {5, 7} fetches identifiers (12, 5) and (12, 7). Found objects are appended to
                // the list.
                Repository.FetchObjectByIdentifiers(
                    cls,
                    identityCollection.Select(t => CoreObjectIdentifier.Create(cls.TypeId, t)).ToList(),
                    objects);
            }
            finally
            {
                SubscriptionsManager?.Unfreeze();
            }

            return objects;
        }

        public IReadOnlyList<ICoreObject> GetObjects(IRunTimeClassifier classifier, IReadOnlyCollection<int> identityCollection, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                return new List<ICoreObject>();
            }

            ArgumentNullException.ThrowIfNull(classifier);
            var result = new List<ICoreObject>();
            SubscriptionsManager?.Freeze();
            try
            {
                // Each integer id is paired with every implementor's TypeId in turn. Example: with
                // implementors 3 and 4 and ids {5}, both (3, 5) and (4, 5) are fetched into one
                // list.
                foreach (IRunTimeClass cls in classifier.Implementors)
                {
                    Repository.FetchObjectByIdentifiers(
                    cls,
                    identityCollection.Select(t => CoreObjectIdentifier.Create(cls.TypeId, t)).ToList(),
                    result);
                }
            }
            finally
            {
                SubscriptionsManager?.Unfreeze();
            }

            // Returns a copy of the accumulated list.
            return result.ToList();
        }

        internal IReadOnlyList<ICoreObject> GetObjects(IEnumerable<CoreObjectIdentifier> identityCollection, DataObjectLoadType loadType, bool skipNulls)
        {
            if (IsDisposed)
            {
                return Array.Empty<ICoreObject>();
            }

            // A collection that is already read-only is used as is. Anything else is materialised
            // once, so the identifiers are not enumerated twice and Count is available for sizing.
            IReadOnlyCollection<CoreObjectIdentifier> identifiers
                = identityCollection as IReadOnlyCollection<CoreObjectIdentifier>
                ?? identityCollection.ToList();
            //Result in original order should be represented by IList.
            List<ICoreObject> objects = new(identifiers.Count);
            // Freezes notifications around the fetch. The unfreeze in finally runs after the
            // fetched result has been disposed by the using declaration.
            SubscriptionsManager?.Freeze();
            try
            {
                // The fetched result is a disposable keyed container. It is disposed at the end of
                // the try block, after its entries have been copied into the output list.
                using var coreObjects
                    = Repository.FetchObjectsByIdentifiers(identifiers, loadType);

                // Results are built by walking the input identifiers, so order and duplicates are
                // kept. Example: for [A, B, C] with B missing, skipNulls false gives [a, null, c]
                // and true gives [a, c]. A repeated identifier returns the same object twice.
                if (skipNulls)
                {
                    objects.AddRange(identifiers
                        .Select(identifier => coreObjects.GetValueOrDefault(identifier))
                        .Where(t => t is not null));
                }
                else
                {
                    objects.AddRange(identifiers.Select(
                        identifier => coreObjects.GetValueOrDefault(identifier)));
                }
            }
            finally
            {
                SubscriptionsManager?.Unfreeze();
            }
            return objects;
        }

        /// <summary>
        /// Метод загрузки объектов по заданной роли
        /// </summary>
        /// <param name="source">корневой объект</param>
        /// <param name="targetRole">роль по которой идет поиск</param>
        public IReadOnlyList<ICoreObject> GetObjects(ICoreObject source, IRunTimeRole targetRole, DataObjectLoadType loadType = DataObjectLoadType.Lazy) =>
            IsDisposed
            ? (IReadOnlyList<ICoreObject>)Array.Empty<ICoreObject>()
            : GetObjects(new List<ICoreObject> { source }, targetRole, loadType);

        public IReadOnlyList<ICoreObject> GetObjects(IEnumerable<ICoreObject> sources, IRunTimeRole targetRole, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                return new List<ICoreObject>();
            }

            ArgumentNullException.ThrowIfNull(sources);
            ArgumentNullException.ThrowIfNull(targetRole);
            // Derived roles are rejected before any fetch. The many-end and one-end fetchers below
            // check this again.
            if (targetRole.IsDerived)
            {
                throw new CoreException("Target role is derived.");
            }

            // For a many-valued role, all per-source lists are flattened and nulls are removed. No
            // de-duplication is done, so a target reached from two sources appears twice.
            if (targetRole.IsMultiple)
            {
                return FetchManyEndRoleObjects<CoreObject>(sources, targetRole, loadType)
                    .Values.SelectMany(t => t)
                    .Where(t => t is not null)
                    .ToList()!;
            }
            else
            {
                // For a single-valued role, each source's target is taken and sources without a
                // target are dropped.
                return FetchOneEndRoleObjects<CoreObject>(sources, targetRole, loadType)
                    .Select(t => t.Value)
                    .Where(t => t is not null)
                    .ToList()!;
            }
        }

        public ICoreObjectCollection? GetObjectCollection(IRunTimeClassifier classifier, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                return null;
            }

            ArgumentNullException.ThrowIfNull(classifier);

            // Wraps the repository's collection of all instances of the classifier. After disposal
            // null is returned before the classifier is checked.
            return GetAllInstances(classifier, loadType).GetWrapperCollection(true);
        }

        public ICoreObjectCollection? GetObjectCollection(Type type, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                // This overload throws DisconnectException after disposal, while the classifier
                // and generic overloads return null.
                throw new DisconnectException();
            }

            ArgumentNullException.ThrowIfNull(type);

            ICoreObjectCollection? res = null;
            if (ModelManager.TryGetClassifier(type, out IRunTimeClassifier runTimeClassifier))
            {
                res = GetObjectCollection(runTimeClassifier, loadType);
            }
            else
            {
                // A type unknown to the model is logged as an error and null is returned.
                Logger.Current.Error("[CoreObjectManagerPrivate.GetObject] error text: {0}", string.Format(ErrorStrings.NotFoundClassForType, type.Name));
            }
            return res;
        }

        public T? GetObjectCollection<T>(Type type, DataObjectLoadType loadType = DataObjectLoadType.Lazy) where T : class, ICoreObjectCollection
        {
            if (IsDisposed)
            {
                return null;
            }

            // The as cast yields null if the collection is not a T.
            return GetObjectCollection(type, loadType) as T;
        }

        public void FetchRoleObjects(IEnumerable<ICoreObject> sources, IRunTimeRole targetRole, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                return;
            }

            ArgumentNullException.ThrowIfNull(sources);
            ArgumentNullException.ThrowIfNull(targetRole);
            if (targetRole.IsDerived)
            {
                throw new CoreException("Target role is derived.");
            }

            try
            {
                SubscriptionsManager?.Freeze();
                try
                {
                    // The role's multiplicity chooses between the many-end and one-end loaders.
                    // Both only preload into the sources and return nothing.
                    if (targetRole.IsMultiple)
                    {
                        ExtensionsRepository.FetchManyEndObjects<CoreObject>(sources, targetRole, loadType);
                    }
                    else // если роль связи - SubClass/Super (т.е. идет "вверх" и "вниз" по дереву), то выполняем данное условие.
                    {
                        ExtensionsRepository.FetchOneEndObjects<CoreObject>(sources, targetRole, loadType);
                    }
                }
                finally
                {
                    SubscriptionsManager?.Unfreeze();
                }
            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }
        }

        public void FetchAttributes(IEnumerable<ICoreObject> sources, IReadOnlyCollection<IRunTimeAttribute> attributes)
        {
            if (IsDisposed)
            {
                return;
            }

            ArgumentNullException.ThrowIfNull(sources);

            try
            {
                // Loads the requested attributes for all sources in one pass. Only sources is
                // null-checked here.
                ExtensionsRepository.FetchAttributes(sources, attributes);
            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }
        }

        public FetchedData FetchByRole(IEnumerable<ICoreObject> owners, IRunTimeRole targetRole, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            // Has no disposal check. The result object is created before the argument checks, and
            // the same object is returned when there is nothing to fetch.
            FetchedData data = new();
            ArgumentNullException.ThrowIfNull(owners);
            ArgumentNullException.ThrowIfNull(targetRole);
            if (targetRole.IsDerived)
            {
                throw new CoreException("Target role is derived.");
            }

            // Duplicate owners are removed before fetching. The bag is disposed when the method
            // exits, after its objects have been added to the result.
            using var sources = owners.Distinct().ToManagedBag();
            // With no owners left, the empty result is returned without freezing subscriptions or
            // touching the repository.
            if (sources.Count == 0)
            {
                return data;
            }

            // The result holds the owners as well as every fetched target, plus a map from each
            // owner identifier to the role member that was filled.
            data.AddObjects(sources);
            try
            {
                SubscriptionsManager?.Freeze();
                try
                {
                    if (targetRole.IsMultiple)
                    {
                        // Keyed by owner identifier. Each value pairs the owner's many-end member
                        // with the objects loaded into it.
                        Dictionary<CoreObjectIdentifier, KeyValuePair<IManyEndMember, IReadOnlyList<ICoreObject>>> results = new();

                        ExtensionsRepository.FetchManyEndObjects(sources, targetRole, loadType, results);

                        // All loaded targets are added flat. Each owner's member is then
                        // registered under its identifier as an IRoleMember.
                        data.AddObjects(results.Values.SelectMany(
                            t => t.Value));
                        data.AddMembers(
                            results.Select(
                                t => new KeyValuePair<CoreObjectIdentifier, IRoleMember>(t.Key, (IRoleMember)t.Value.Key)));
                    }
                    else // если роль связи - SubClass/Super (т.е. идет "вверх" и "вниз" по дереву), то выполняем данное условие.
                    {
                        // The single-valued case keeps one target object per owner identifier,
                        // alongside the one-end member that holds it.
                        Dictionary<CoreObjectIdentifier, KeyValuePair<IOneEndMember, ICoreObject>> results = new();

                        ExtensionsRepository.FetchOneEndObjects(sources, targetRole, loadType, results);

                        data.AddObjects(results.Values.Select(t => t.Value));
                        data.AddMembers(
                            results.Select(
                                t => new KeyValuePair<CoreObjectIdentifier, IRoleMember>(t.Key, (IRoleMember)t.Value.Key)));
                    }
                }
                finally
                {
                    SubscriptionsManager?.Unfreeze();
                }
            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }
            return data;
        }

        public IDictionary<CoreObjectIdentifier, IReadOnlyList<T>> FetchManyEndRoleObjects<T>(IEnumerable<ICoreObject> sources, IRunTimeRole targetRole, DataObjectLoadType loadType = DataObjectLoadType.Lazy) where T : ICoreObject
        {
            if (IsDisposed)
            {
                return new Dictionary<CoreObjectIdentifier, IReadOnlyList<T>>();
            }

            ArgumentNullException.ThrowIfNull(sources);
            ArgumentNullException.ThrowIfNull(targetRole);
            if (targetRole.IsDerived)
            {
                throw new CoreException("Target role is derived.");
            }

            try
            {
                SubscriptionsManager?.Freeze();
                try
                {
                    Dictionary<CoreObjectIdentifier, KeyValuePair<IManyEndMember, IReadOnlyList<T>>> results = new();

                    ExtensionsRepository.FetchManyEndObjects<T>(sources, targetRole, loadType, results);

                    // The member half of each pair is dropped, leaving owner identifier mapped to
                    // target list. The finally still unfreezes after this return.
                    return results.ToDictionary(
                        t => t.Key,
                        t => t.Value.Value);
                }
                finally
                {
                    SubscriptionsManager?.Unfreeze();
                }
            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }
        }

        public IDictionary<CoreObjectIdentifier, T> FetchOneEndRoleObjects<T>(IEnumerable<ICoreObject> sources, IRunTimeRole targetRole, DataObjectLoadType loadType = DataObjectLoadType.Lazy) where T : ICoreObject
        {
            if (IsDisposed)
            {
                return new Dictionary<CoreObjectIdentifier, T>();
            }

            ArgumentNullException.ThrowIfNull(sources);
            ArgumentNullException.ThrowIfNull(targetRole);
            if (targetRole.IsDerived)
            {
                throw new CoreException("Target role is derived.");
            }

            try
            {
                SubscriptionsManager?.Freeze();
                try
                {
                    Dictionary<CoreObjectIdentifier, KeyValuePair<IOneEndMember, T>> results = new();

                    ExtensionsRepository.FetchOneEndObjects(sources, targetRole, loadType, results);

                    // Maps each owner identifier to its single target. The member part is
                    // discarded as in the many-end version.
                    return results.ToDictionary(
                        t => t.Key,
                       t => t.Value.Value);
                }
                finally
                {
                    SubscriptionsManager?.Unfreeze();
                }
            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }
        }

        public IReadOnlyCollection<T> GetCreatedObjects<T>(Func<T, bool> filterFunc) where T : class, ICoreObject
        {
            // The generic form resolves T in the model first. An unknown T throws
            // ArgumentException carrying the type's full name.
            if (!ModelManager.TryGetClassifier(typeof(T), out IRunTimeClassifier? runTimeClassifier))
            {
                throw new ArgumentException(typeof(T).FullName);
            }
            return GetCreatedObjects(runTimeClassifier, filterFunc);
        }

        public IReadOnlyCollection<T> GetCreatedObjects<T>(IRunTimeClassifier classifier, Func<T, bool> filterFunc) where T : class, ICoreObject
        {
            if (IsDisposed)
            {
                return Array.Empty<T>();
            }

            var result = new List<T>();
            // Builds the set of short class ids of the classifier's implementors, used to pick
            // matching create records. Example: implementors 3 and 4 keep records keyed (3, x) and
            // (4, y) and skip (5, z).
            HashSet<short> validTypes = classifier.Implementors.Select(t => t.ShortClassId).ToHashSet();

            try
            {
                // Walks every open transaction in the transaction manager. Each one is cast to
                // CoreObjectTransaction to read its create records.
                foreach (ICoreObjectTransaction transaction in TransactionManager)
                {
                    // Only created objects that are a T, not deleted since creation and accepted
                    // by the caller's filter are collected. The filter runs only on objects that
                    // passed the other checks.
                    result.AddRange(
                        ((CoreObjectTransaction)transaction).CreateChangers
                        .Where(t => validTypes.Contains(t.Key.TypeId))
                        .Select(t => t.Value.TargetObj as T)
                        .Where(t => t != null && !((IStateOwnership)t).IsDeleted && filterFunc(t!))!);
                }
                return result;
            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }
        }

        public IReadOnlyList<ICoreObject> GetFetchedObjects(IRunTimeClassifier classifier, DataObjectLoadType loadType = DataObjectLoadType.Lazy)
        {
            if (IsDisposed)
            {
                return new List<ICoreObject>();
            }

            ArgumentNullException.ThrowIfNull(classifier);
            var objects = new List<ICoreObject>();
            try
            {
                foreach (IRunTimeClass cls in classifier.Implementors)
                {
                    // Passes fetch as false, so only objects already in memory are collected and
                    // storage is never queried.
                    Repository.FillCollection(this, cls, ref objects, false, DataObjectLoadType.Lazy);
                }
            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }

            return objects;
        }
        #endregion Методы загрузки объектов

        /// <summary>
        /// Построение идентификатора нового объекта
        /// </summary>
        /// <param name="classId"></param>
        /// <returns> идентификатор нового объекта</returns>
        public int GenerateObjectId(int classId)
        {
            // Object ids come from the object space's concurrency manager, per session and class.
            // SessionInfo is assumed to be set.
            return Owner.ConcurrencyManager.GenerateObjectId(Owner.SessionInfo!, classId);
        }
        public IRightCalculator? RightCalculator { get; private set; }

        public IAccessControlManager AccessControlManager => _accessControlManagerAdapter;

        public void RightCalculatorRegistration(IRightCalculator rightCalculator)
        {
            // No disposal check. A later registration replaces the earlier calculator.
            RightCalculator = rightCalculator;
        }

        /// <summary>
        /// Read from the concrete access control manager held by the adapter.
        /// </summary>
        internal bool IsAdministrationSession => _accessControlManagerAdapter.AccessControlManager.IsAdministrationSession;

        /// <summary>
        /// After disposal a freshly created default Right is returned without consulting the
        /// helper.
        /// </summary>
        internal Right CalculateRightObject(ICoreObject obj) => IsDisposed
            ? Right.Create()
            : CalculateRightHelper!.CalculateRightObject(obj);

        internal void CalculateRightObjects(IReadOnlyCollection<ICoreObject> objects)
        {
            // An empty collection or a disposed manager skips the helper entirely.
            if (IsDisposed || objects.Count == 0)
            {
                return;
            }

            CalculateRightHelper!.CalculateRightObjects(objects);
        }

        /// <summary>
        /// Backs CalculateRightMemberDelegate. It returns a default Right once disposed, so the
        /// delegate stays callable after Dispose.
        /// </summary>
        private Right CalculateRightMember(ICoreObject owner, IRunTimeClassifierMember typeInfo) => IsDisposed
            ? Right.Create()
            : CalculateRightHelper!.CalculateRightMember(owner, typeInfo);

        internal void CalculateRightMember(IReadOnlyCollection<ICoreObject> sources, IRunTimeClassifierMember member)
        {
            if (IsDisposed || sources.Count == 0)
            {
                return;
            }

            CalculateRightHelper!.CalculateRightMember(sources, member);
        }

        public void CalculateRightMember(IReadOnlyCollection<ICoreObject> sources, string memberName)
        {
            if (IsDisposed || sources.Count == 0)
            {
                return;
            }

            // Groups the sources by runtime type and resolves the member by name for each type.
            // Types lacking that member are skipped. Example: three objects of class A and two of
            // class B, where only A has the member, make one helper call with the three A objects.
            foreach (var group in sources.GroupBy(obj => obj.TypeInfo))
            {
                if (group.Key.TryGetMember(memberName, out IRunTimeClassifierMember member))
                {
                    CalculateRightHelper!.CalculateRightMember(group.ToList(), member);
                }
            }
        }

        internal void CheckAccessObjectWrite(ICoreObject obj)
        {
            if (!IsDisposed)
            {
                // After disposal no check is made at all, so no access error can come from here.
                CalculateRightHelper!.CheckAccessObjectWrite(obj);
            }
        }
        internal void CheckAccessObjectMemberWrite(ICoreObject obj, IRunTimeClassifierMember member)
        {
            if (!IsDisposed)
            {
                CalculateRightHelper!.CheckAccessObjectMemberWrite(obj, member);
            }
        }
        /// <summary>
        /// Once disposed the result is false, as if read access were denied.
        /// </summary>
        internal bool TryCheckAccessObjectMemberRead(ICoreObject obj, IRunTimeClassifierMember member) =>
            IsDisposed
            ? false
            : CalculateRightHelper!.TryCheckAccessObjectMemberRead(obj, member);
        /// <summary>
        /// Коммитит группу правил доступа, которым нет привязки к объекту.
        /// Далее - необходимо выполнить Save... 
        /// </summary>
        internal void ResetAllRights()
        {
            if (!IsDisposed)
            {
                // Passes this manager to the helper, which uses it for the follow-up changes.
                CalculateRightHelper!.ResetAllRights(this);
            }
        }

        internal void RemoveAllRights(ICoreObject obj)
        {
            if (!IsDisposed)
            {
                // Goes to the adapter's concrete access control manager rather than the rights
                // helper.
                _accessControlManagerAdapter.AccessControlManager.RemoveAllRights(obj);
            }
        }

        #region db transaction 
        /// <summary>
        /// The repository owns the transaction manager. This property just forwards to it.
        /// </summary>
        private ICoreObjectTransactionManager TransactionManager => Repository.TransactionManager;

        /// <summary>
        /// Проверка наличия измененных объектов для последующего сохранения.
        /// Должна вызываться в рамках блокировки.
        /// </summary>
        public bool IsNeedSave
        {
            get
            {
                if (IsDisposed)
                {
                    return false;
                }

                // Any exception while reading the change flag is swallowed and reported as nothing
                // to save.
                try
                {
                    return TransactionManager.HasChanges;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Удаляет объект, 
        /// то есть сначала устанавливает состояние объекта как удаленный, 
        /// и уведомляет все объекты объектного пространства.
        /// </summary>
        /// <param name="obj">Удаляемый объект.</param>
        /// <param name="isWriteChange">Запись операции в транзакцию.</param>
        /// <param name="checkAccess">Проверка прав доступа для выполнения операции.</param>
        public void DeleteObject(ICoreObject obj, bool isWriteChange = true, bool checkAccess = true)
        {
            // A null or already deleted or disconnected object is a no-op. Deleting a permanent
            // object throws, and the write-access check runs before any freezing or locking.
            if (obj is null || IsDisposed)
            {
                return;
            }

            if (((IStateOwnership)obj).IsDeleted || ((IStateOwnership)obj).IsDisconnected)
            {
                return;
            }

            if (obj.IsPermanent)
            {
                throw new ChangePermanentObjectException();
            }

            // An access failure thrown here is outside the try below, so the top transaction is
            // not marked as failed for it.
            if (checkAccess)
            {
                ((CoreObject)obj).CheckAccessWrite();
            }

            try
            {
                // Freeze comes before Lock. The finally releases them in reverse order, Unlock and
                // then Unfreeze.
                SubscriptionsManager.Freeze();
                Lock();
                try
                {
                    // Events raised during the delete are collected in this helper and emitted
                    // once the whole delete has run. The helper is released in finally whether or
                    // not the delete succeeded.
                    EventHelper? eventHelper = EventHelperFactory.EnsureEventHelper(this);
                    try
                    {
                        DeleteHelper deleteHelper = new DeleteHelper(this);
                        // Each call starts the delete helper with fresh, empty collections and a
                        // zero integer argument, so no state carries over between deletions. The
                        // final true is the last flag of the helper's call.
                        deleteHelper.Delete(obj, eventHelper, new Dictionary<CoreObjectIdentifier, ICoreObject>(), 0, new List<ICoreObject>(), isWriteChange, checkAccess, true);
                        // Events are emitted only after the delete completes. If it throws,
                        // nothing is emitted and the helper is still released.
                        eventHelper.Emit();
                    }
                    finally
                    {
                        EventHelperFactory.ReleaseEventHelper(eventHelper);
                    }
                }
                finally
                {
                    Unlock();
                    SubscriptionsManager.Unfreeze();
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the locked section marks the current top transaction as
                // failed, if one exists, before the exception is passed to
                // Global.ExceptionHandler.
                Repository.TransactionManager.TopTransaction?.SetFailure();
                throw Global.ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Создает новый объект.
        /// </summary>
        /// <param name="cls">Класс создаваемого объекта.</param>
        /// <param name="storageType">Тип хранения объекта: в постоянной памяти, памяти сессии, временного хранения.
        /// Временные объекты недоступны в других сессиях.</param>
        /// <param name="defaultParameters">Словарь параметров создаваемого объекта.
        /// Ключ словаря - имя параметра, значение - значение.</param>
        public ICoreObject? Create(IRunTimeClass cls, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Dictionary<string, object>? defaultParameters = null)
        {
            if (IsDisposed)
            {
                return null;
            }

            // Objects of association classes cannot be created directly; this throws CoreException
            // with the create-association message.
            if (cls.Association is not null)
            {
                throw new CoreException(ErrorStrings.CreateAssociationObject);
            }

            SubscriptionsManager?.Freeze();
            try
            {
                // The factory builds the object in the Creating state. InnerCreate moves it to
                // Created, or to OnCreationFail on error.
                var obj = CoreObjectFactory.Create(this, cls, storageType, ObjectState.Creating);
                return InnerCreate<CoreObject>(obj, defaultParameters);
            }
            finally
            {
                // An error while unfreezing is logged rather than thrown, so it cannot hide the
                // created object or the original exception.
                try
                {
                    SubscriptionsManager?.Unfreeze();
                }
                catch (Exception ex)
                {
                    Logger.Current.Error(ex);
                }
            }
        }

        internal ICoreObject? DirectCreate(IRunTimeClass cls, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Dictionary<string, object> ?defaultParameters = null)
        {
            if (IsDisposed)
            {
                return null;
            }

            // Unlike Create(IRunTimeClass), this path does not reject association classes itself.
            // Create(Type) checks that before calling it.
            ArgumentNullException.ThrowIfNull(cls);

            SubscriptionsManager?.Freeze();
            try
            {
                var obj = CoreObjectFactory.Create(this, cls, storageType, ObjectState.Creating);

                return InnerCreate<CoreObject>(obj, defaultParameters);
            }
            finally
            {
                try
                {
                    SubscriptionsManager?.Unfreeze();
                }
                catch (Exception ex)
                {
                    Logger.Current.Error(ex);
                }
            }
        }

        public ICoreObject? Create(Type type, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Dictionary<string, object>? defaultParameters = null)
        {
            //Controlled double begin subscribe.. not allowed multiple calls begin/end.
            if (IsDisposed)
            {
                return null;
            }
            // This freeze wraps the one DirectCreate takes, so the freeze and unfreeze calls nest.
            SubscriptionsManager?.Freeze();
            try
            {
                if (!ModelManager.TryGetClassifier(type, out IRunTimeClassifier classifier))
                {
                    throw new ClassNotFoundException(type);
                }
                // A classifier that is not a class, such as an association classifier, is reported
                // as ClassNotFoundException just like an unknown type.
                if (classifier is not IRunTimeClass cls)
                {
                    throw new ClassNotFoundException(type);
                }
                if (cls.Association is not null)
                {
                    throw new CoreException(ErrorStrings.CreateAssociationObject);
                }

                // Goes through DirectCreate, which repeats the disposal check and freezes
                // subscriptions again.
                return DirectCreate(cls, storageType, defaultParameters);
            }
            finally
            {
                try
                {
                    SubscriptionsManager?.Unfreeze();
                }
                catch (Exception ex)
                {
                    Logger.Current.Error(ex);
                }
            }
        }

        private T InnerCreate<T>(CoreObject obj, Dictionary<string, object>? defaultParameters) where T : class, ICoreObject
        {
            try
            {
                // Registers the new object in the repository first. If another object with the
                // same identifier is already stored, a different instance comes back.
                ICoreObject addedObj = Add(obj);

                //Следующая проверка, как ни странно, приводит к более предсказуемому поведению
                //кода, особенно, когда создаются транзиентные объекты (например, для отображения в таблице - как в клиенте),
                //а также если возникает ошибка записи (как это было в дефекте VKA-18933, где возникала ошибка,
                //из-за того, что объект не менял состояние из-за нарушения проверки этого условия).
                if (!ReferenceEquals(obj, addedObj))
                {
                    // A different returned instance means the identifier is already taken. The
                    // exception carries the existing object's identifier, and the catch below
                    // rolls back this object.
                    throw new AddingDuplicateObjectException(((IObjectIdentifier)addedObj).Identifier);
                }
                // Steps run in a fixed order: defaults, the complete-create notification,
                // registration in instances and indexes, then the state change to Created. The
                // access check and change tracking come only after that state change.
                CoreObjectFactory.SetDefaultParameters(obj, defaultParameters);
                obj.NotifyCompleteCreateEvent();
                // Puts the object into the in-memory collections and cached indexes before it
                // becomes Created, so lookups made from the Created transition can already find
                // it.
                AddToAllInstances(obj);
                // From here the object counts as created. A failure after this point is still
                // rolled back by the catch below.
                obj.SetState(ObjectState.Created);

                // Write access is checked on the finished object. Without it the creation is
                // rolled back through the catch.
                if (!obj.AccessWrite)
                    // Попытка выполнения операций сохранения, когда доступ по запиcи к созданному объекту отсутствует.
                {
                    throw new AccessWriteDeniedException();
                }

                // Writes the Created record to the transaction only after every earlier step has
                // succeeded.
                TrackChangeObject(obj, ObjectState.Created);
                return (T)(object)obj;
            }

            // Для объектов выполнен переход состояния
            // но не было успешного вызова методов TrackChange*
            catch (Exception)
            {
                // Rollback: remove the object from the repository, instances and indexes, record
                // the DoCreate transition in the log, then leave the object in OnCreationFail
                // before rethrowing the original exception.
                Remove(obj);
                obj.SetState(ObjectState.DoCreate);
                obj.TrackChangeObject(ObjectState.DoCreate);
                obj.SetState(ObjectState.OnCreationFail);
                throw;
            }
        }

        /// <summary>
        /// Создает новый объект.
        /// </summary>
        /// <param name="storageType">Тип хранения объекта: в постоянной памяти.</param>
        /// <param name="defaultParameters">Словарь параметров создаваемого объекта.
        /// Ключ словаря - имя параметра, значение - значение.</param>
        public T Create<T>(CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Dictionary<string, object>? defaultParameters = null) where T : class, ICoreObject
        {
            // After disposal Create(Type) returns null, and the null-forgiving cast passes that
            // null on as T.
            return (T)Create(typeof(T), storageType, defaultParameters)!;
        }

        /// <summary>
        /// Начинает транзакцию (всех объектов всех объектных пространств сессии)
        /// </summary>
        public ICoreObjectTransaction? InnerBeginTransaction()
        {
            if (IsDisposed)
            {
                return null;
            }

            // The transaction is started under the lock, so it cannot interleave with change
            // tracking from another thread.
            Lock();
            try
            {
                return TransactionManager.BeginTransaction();
            }
            finally
            {
                Unlock();
            }
        }

        internal void FailureTransaction()
        {
            if (IsDisposed)
            {
                return;
            }

            Lock();
            try
            {
                // Marks the current transaction as failed under the same lock that tracking uses.
                TransactionManager.FailureTransaction();
            }
            finally
            {
                Unlock();
            }
        }
        #endregion db transaction 

        #region Tracking of changes _ track of all actions...
        /// <summary>
        /// Обновляет журнал изменений для объекта
        /// </summary>
        /// <param name="owner">объект у которого произошли изменения.</param>
        /// <param name="state">характер изменения объекта:
        /// Created = 2,
        /// Deleted = 4,
        /// DoCreate = 7,
        /// DeleteProgress = 9,
        /// OnCreationFail = 8,
        /// OnDeleteFail = 10
        ///</param>
        internal void TrackChangeObject(ICoreObject owner, ObjectState state)
        {
            if (IsDisposed)
            {
                return;
            }

            Lock();
            try
            {
                // Every Track method writes under the lock, so records from different threads
                // never interleave within a single write.
                TransactionManager.WriteChangesObject(owner, state);
            }
            finally
            {
                Unlock();
            }
        }

        /// <summary>
        /// Обновляет журнал изменений для объекта в случае модификации атрибута.
        /// </summary>
        /// <param name="owner">объект у которого модифицирован атрибут.</param>
        /// <param name="member">модифицируемый атрибут.</param>
        /// <param name="oldValue">старое значение атрибута.</param>
        /// <param name="newValue">новое значение атрибута.</param>
        internal void TrackChangePrimitiveMember(ICoreObject owner, IRunTimeAttribute member, object? oldValue, object? newValue)
        {
            if (IsDisposed)
            {
                return;
            }

            Lock();
            try
            {
                // The index is updated before the transaction record, and both happen under one
                // lock. Other threads therefore never see the index and the log disagree on the
                // member's value.
                UpdateIndexOnChangeValue(owner, member, oldValue, newValue);
                TransactionManager.WriteChangesPrimitiveMember(owner, member, oldValue, newValue);
            }
            finally
            {
                Unlock();
            }
        }

        /// <summary>
        ///  Обновляет журнал изменений для объекта в случае модификации односторонней роли.
        /// </summary>
        /// <param name="owner">объект у которого модифицирована роль.</param>
        /// <param name="role">модифицированная роль.</param>
        /// <param name="oldValue">старое значение атрибута.</param>
        /// <param name="newValue">новое значение атрибута.</param>
        internal void TrackChangeOneEndMember(ICoreObject owner, IRunTimeRole role, ICoreObject? oldValue, ICoreObject? newValue)
        {
            if (IsDisposed)
            {
                return;
            }

            Lock();
            try
            {
                // Same as for attributes: the cached indexes containing the role are updated with
                // the old and new target before the change is logged.
                UpdateIndexOnChangeValue(owner, role, oldValue, newValue);
                TransactionManager.WriteChangesOneEndMember(owner, role, oldValue, newValue);
            }
            finally
            {
                Unlock();
            }
        }

        /// <summary>
        /// Обновляет журнал изменений для объекта в результате добавления/удаления объекта в роль много.
        /// </summary>
        /// <param name="type">тип действия в роли (на добавление или удаление)</param>
        /// <param name="owner">объект у которого модифицирована роль.</param>
        /// <param name="role">модифицированная роль.</param>
        /// <param name="manyEndMember">коллекция объектов на стороне роли (на множество которой происходит действие).</param>
        /// <param name="item">вставляемый или удаляемый объект.</param>
        internal void TrackChangeManyEndMember(RepositoryTransactionAction type, ICoreObject owner, IRunTimeRole role, IManyEndMember manyEndMember, ICoreObject item)
        {
            if (IsDisposed)
            {
                return;
            }

            Lock();
            try
            {
                // Adding or removing an item in a many-valued role does no index update here; only
                // the transaction record is written.
                TransactionManager.WriteChangesManyEndMember(type, owner, role, manyEndMember, item);
            }
            finally
            {
                Unlock();
            }
        }

        /// <summary>
        /// Обновляет журнал изменений для объекта в случае измнения
        /// элемента упорядоченной коллекции на множество - позиции объекта.
        /// </summary>
        /// <param name="owner">объект у которого модифицирована роль.</param>
        /// <param name="role">модифицированная роль.</param>
        /// <param name="manyEndMember">коллекция объектов на стороне роли (на множество которой происходит действие).</param>
        /// <param name="item">вставляемый или удаляемый объект.</param>
        internal void TrackChangeOrderedManyEndMember(ICoreObject owner, IRunTimeRole role, IManyEndMember manyEndMember, CoreObjectIdentifierEx item, int oldIndex, int newIndex)
        {
            // The empty-owner check runs before the disposal check. An empty owner throws
            // ArgumentNullException even on a disposed manager.
            if (owner.IsEmpty())
            {
                throw new ArgumentNullException(nameof(owner));
            }

            if (IsDisposed)
            {
                return;
            }

            Lock();
            try
            {
                // Records a position move of an item within the ordered collection. Example:
                // oldIndex 2 and newIndex 0 record the item moving from the third place to the
                // first.
                TransactionManager.WriteOrderedManyEndMember(owner, role, manyEndMember, item, oldIndex, newIndex);
            }
            finally
            {
                Unlock();
            }
        }

        /// <summary>
        /// Обновляет журнал изменений для объекта - сторону ассоциации.
        /// </summary>
        /// <param name="owner">объект у которого модифицирована роль.</param>
        /// <param name="role">модифицированная роль.</param>
        /// <param name="manyEndMember">коллекция объектов на стороне роли (на множество которой происходит действие).</param>
        /// <param name="item">вставляемый или удаляемый объект.</param>
        /// <param name="associationClassObject">вставляемый или удаляемый объект ассоциации.</param>
        internal void TrackChangeToAssociationClassEnd(RepositoryTransactionAction type, ICoreObject owner, IRunTimeRole role, IManyEndMember manyEndMember, ICoreObject item, ICoreObject associationClassObject)
        {
            if (IsDisposed)
            {
                return;
            }

            Lock();
            try
            {
                // Records the change to the role together with the association class object that
                // links owner and item.
                TransactionManager.WriteChangesToAssociationClassEnd(type, owner, role, manyEndMember, item, associationClassObject);
            }
            finally
            {
                Unlock();
            }
        }

        /// <summary>
        /// Обновляет журнал изменений для объекта - права доступа объекта для целей групповой обработки.
        /// </summary>
        /// <param name="owner">объект у которого модифицированы права доступа.</param>
        internal void TrackChangeRight(IIdentificable owner)
        {
            if (IsDisposed)
            {
                return;
            }

            Lock();
            try
            {
                // Logs that the owner's rights changed, under the same lock as the other tracking
                // methods.
                TransactionManager.WriteChangesRight(owner);
            }
            finally
            {
                Unlock();
            }
        }
        #endregion

    }
}
