/*
 * Coordinates the sessions that share one data store through a database-backed session repository.
 * Items (object spaces) are registered in a local dictionary, and read-write items are also
 * recorded in the repository. After Open subscribes the handlers, three timers run every 5 s, 7 s
 * and 1 min: the first stamps activity, the second pulls new update packages, applies core-object
 * changes to the Vault and then passes the packages on to each item, and the third clears packages
 * every tracked session has already applied. Exclusive mode evicts other sessions. The manager
 * also hands out object ids in blocks whose size adapts to the request rate, and can log applied
 * changes to two database tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Common.Starter;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Exceptions;
using Welletec.Polynom.Engine.Concurrency.Generators;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Concurrency.Resources;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.DataLayer.Collections;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Engine.Concurrency
{
    /// <summary>
    /// Диспетчер параллельных сессий.
    /// </summary>
    internal partial class ConcurrencyManager : IConcurrencyManager, IAbleToUpdateConcurrencyItem, IDisposable
    {
        #region Private fields

        /// <summary>
        /// Шаг регенерации блока идентификаторов.
        /// </summary>
        private const int ObjectIdStep = 10;

        /// <summary>
        /// Признак того, что диспетчер освобожден.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Репозиторий генераторов идентификаторов.
        /// </summary>
        private readonly GeneratorsRepository _generatorsRepository;

        /// <summary>
        /// Кэш полученных идентификаторов по классам.
        /// </summary>
        private readonly Dictionary<int, System.Tuple<int, DateTime, int, int>> _objectIds =
            new Dictionary<int, System.Tuple<int, DateTime, int, int>>();

        /// <summary>
        /// Синхронизатор доступа к информации о сессии.
        /// </summary>
        private readonly object _sessionLocker = new object();

        /// <summary>
        /// Синхронизатор доступа к переводу хранилища в монопольный режим.
        /// </summary>
        private readonly object _exclusiveModeLocker = new object();

        /// <summary>
        /// Синхронизатор доступа к области.
        /// </summary>
        private readonly ReaderWriterLockSlim _packageLocker = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// Диспетчер обновления пакетов.
        /// </summary>
        private readonly UpdatePackageManager _updatePackageManager;

        /// <summary>
        /// Действие, обновляющее активную сессию.
        /// </summary>
        private readonly FireStarter _activeTimeStarter = new FireStarter(TimeSpan.FromSeconds(5), true);

        /// <summary>
        /// Действие, обновляющее изменения в подключенной сессии.
        /// </summary>
        private readonly FireStarter _updateTimeStarter = new FireStarter(TimeSpan.FromSeconds(7), true);

        /// <summary>
        /// Действие, удаляющее обработанные пакеты изменений.
        /// </summary>
        private readonly FireStarter _clearPacketsStarter = new FireStarter(TimeSpan.FromMinutes(1), true);

        /// <summary>
        /// Список подключенных сессий.
        /// </summary>
        private readonly Dictionary<Guid, IConcurrencyItem> _spaces = new Dictionary<Guid, IConcurrencyItem>();

        /// <summary>
        /// Объект синхронизации многопоточного лога изменений.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Объект синхронизации доступа к хранилищу данных.
        /// </summary>
        private readonly object _vaultLocker = new object();

        /// <summary>
        /// Created on the first LogChanges call that gets no schema, then reused for later calls;
        /// it is read and written only under _lock.
        /// </summary>
        private IDatabase _database;

        #endregion Private fields

        #region Constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="driver">База.</param>
        /// <param name="modelManager">Менеджер runtime-модели.</param>
        public ConcurrencyManager(IDriver driver, IRunTimeModelManager modelManager)
        {
            // All helpers share the one driver. The own session starts as ReadWrite and
            // Disconnected, and the timers stay unsubscribed until Open calls Start.
            Driver = driver;
            _generatorsRepository = new GeneratorsRepository(driver);
            _updatePackageManager = new UpdatePackageManager(driver, new ObjectSpaceUpdatePackageFactory());
            SessionInfoRepository = new SessionInfoRepository(driver);
            SessionInfo = SessionInfoFactory.Create(ConcurrencyMode.ReadWrite, Environment.ProcessName);

            SessionInfo.UserName = driver.UserId;

            // Open checks IsActive to skip a repeated open, so it reads this initial state.
            SessionInfo.SetState(SessionState.Disconnected);
            // The manager's own session is flagged administrator whatever user the driver reports.
            SessionInfo.IsAdministrator = true;

            Vault = new DataVault(driver, modelManager);
        }

        #endregion Constructors

        #region Public properties

        /// <summary>
        /// Информация о сессии.
        /// </summary>
        public SessionInfo SessionInfo { get; }

        /// <summary>
        /// Used for retried package reads, creating the change-log tables, and opening connections
        /// for log inserts.
        /// </summary>
        private IDriver Driver { get; }

        /// <summary>
        /// Признак того, что хранилище открыто в монопольном режиме.
        /// </summary>
        public bool IsExclusiveMode => SessionInfo.IsExclusiveMode;

        #endregion Public properties

        #region IConcurrencyManager interface

        /// <summary>
        /// База.
        /// </summary>
        public DataVault Vault { get; }

        /// <summary>
        /// This is the Id of the manager's own session. It is also the key under which the
        /// manager's own applied packages are recorded, and it appears in log messages.
        /// </summary>
        public Guid Id
        {
            get
            {
                lock (_sessionLocker)
                {
                    return SessionInfo.Id;
                }
            }
        }

        /// <summary>
        /// Taken from the session repository and read once per heartbeat, so the manager and all
        /// its items get the same timestamp in that round.
        /// </summary>
        private DateTime DatabaseNow => SessionInfoRepository.DatabaseNow;

        /// <summary>
        /// Признак того, что сессия активна.
        /// </summary>
        private bool IsActive
        {
            get
            {
                lock (_sessionLocker)
                {
                    return SessionInfo.IsActive;
                }
            }
        }

        /// <summary>
        /// Признак того, что менеджер отключен.
        /// </summary>
        private bool IsDisconnected
        {
            get
            {
                lock (_sessionLocker)
                {
                    // A disposed manager counts as disconnected, so timer callbacks that still
                    // arrive after Dispose return at once.
                    return _disposed || SessionInfo.IsDisconnected;
                }
            }
        }

        /// <summary>
        /// Данные, задаваемые вызывающей системой.
        /// </summary>
        public object ExternalData { get; set; }

        /// <summary>
        /// Репозитрий сессий.
        /// </summary>
        private SessionInfoRepository SessionInfoRepository { get; }

        /// <summary>
        /// Heartbeat handler, fired every 5 s after Start. Failures never leave the handler.
        /// Connection and storage errors close the whole manager; other errors are only logged.
        /// </summary>
        private void AutoUpdateActiveTime(object sender, EventArgs eventArgs)
        {
            if (IsDisconnected)
            {
                return;
            }

            try
            {
                UpdateActiveTime();
            }
            catch (Exception ex)
            {
                // The checks below run on the value ExceptionHandler returns. That value is the
                // same instance for an OrmException and a new ConcurrencyException wrapping any
                // other error.
                ex = ExceptionHandler(ex);
                try
                {
                    if (ex is ThreadAbortException)
                    {
                        return;
                    }

                    Logger.Current.Error(ex);
                    if (ex is DatabaseConnectionException || ex is InvalidStorageException)
                    {
                        Close();
                    }
                }
                catch (Exception e)
                {
                    // If logging or Close itself throws, both messages go to Trace, so the timer
                    // thread never sees an exception.
                    Trace.TraceError(e.Message);
                    Trace.TraceError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Обновить подключенные сессии.
        /// </summary>
        private void AutoUpdate(object sender, EventArgs args)
        {
            if (IsDisconnected)
            {
                return;
            }

            try
            {
                if (IsExclusiveMode)
                {
                    return;
                }
                if (SessionInfoRepository.CheckExclusiveMode(SessionInfo))
                {
                    StartExclusiveMode();
                    return;
                }
                SessionInfoRepository.ClearDeadSession(SessionInfo);
                Update();
            }
            catch (Exception ex)
            {
                // Unlike the heartbeat handler, this one tests the original exception, and only
                // InvalidStorageException closes the manager. ExceptionHandler is called here only
                // so the error gets logged.
                ExceptionHandler(ex);
                try
                {
                    if (ex is ThreadAbortException)
                    {
                        return;
                    }

                    if (ex is InvalidStorageException)
                    {
                        Close();
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.Message);
                    Trace.TraceError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Очистить обработанные пакеты.
        /// </summary>
        private void AutoClearPackets(object sender, EventArgs args)
        {
            if (IsDisconnected)
            {
                return;
            }

            try
            {
                ClearPackets();
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
                try
                {
                    if (ex is ThreadAbortException)
                    {
                        return;
                    }

                    if (ex is InvalidStorageException)
                    {
                        Close();
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.Message);
                    Trace.TraceError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns a snapshot list taken under the _spaces lock, so callers can iterate it, even in
        /// parallel, without holding the lock. None acts as a wildcard: None returns every item,
        /// while ReadWrite returns only ReadWrite items.
        /// </summary>
        private IReadOnlyCollection<IConcurrencyItem> GetObjectSpaces(ConcurrencyMode concurrencyMode)
        {
            lock (_spaces)
            {
                return _spaces.Values.Where(t =>
                            t.ConcurrencyMode == concurrencyMode || concurrencyMode == ConcurrencyMode.None)
                    .ToList();
            }
        }

        /// <summary>
        /// Обновить время активности сессии.
        /// </summary>
        private void UpdateActiveTime()
        {
            // The snapshot is taken before the timestamp, so items added meanwhile wait for the
            // next round.
            var objectSpaces = GetObjectSpaces(ConcurrencyMode.ReadWrite);
            var now = DatabaseNow;
            SessionInfoRepository.SetActiveTime(SessionInfo, now);
            // Items are handled in parallel. Each item is first rechecked by CheckActiveSession,
            // and one found disconnected is handed to the factory for removal instead of being
            // stamped.
            Parallel.ForEach(objectSpaces, item =>
            {
                CheckActiveSession(item);
                if (item.IsDisconnected)
                {
                    ConcurrencyManagerFactory.RemoveItem(this, item);
                    return;
                }

                SessionInfoRepository.SetActiveTime(item.SessionInfo, now);
            });
        }

        /// <summary>
        /// Отключить все подключения.
        /// </summary>
        private void SetDisconnectAllSpaces()
        {
            // The None snapshot covers items of every mode, including ones that are not recorded
            // in the repository.
            var list = GetObjectSpaces(ConcurrencyMode.None);
            foreach (var space in list)
            {
                space.Disconnect();
                Logger.Current.Info(
                    $"[ConcurrencyManager Id: {Id}] Сессия Id: {space.Id} была завершена.");
            }
        }

        /// <summary>
        /// Начать монопольный режим.
        /// </summary>
        private void StartExclusiveMode()
        {
            // Evicts everything that conflicts with an exclusive session. Local read-write items
            // that are active and not exclusive themselves are disconnected. Then foreign sessions
            // in the repository are deleted unless they are exclusive. Finally the manager closes
            // itself if its own session is not the exclusive one.
            if (IsDisconnected)
            {
                return;
            }

            var readWriteSpaces = GetObjectSpaces(ConcurrencyMode.ReadWrite);
            foreach (var objectSpace in readWriteSpaces)
            {
                // The exclusive item itself, inactive items and non-read-write items are left
                // connected.
                if (!objectSpace.IsActive || objectSpace.IsExclusiveMode || !objectSpace.IsReadWrite)
                {
                    continue;
                }

                objectSpace.Disconnect();
                Logger.Current.Info(
                    $"[ConcurrencyManager Id: {Id}]: Сессия Id: {objectSpace.Id} была завершена переходом хранилища в монопольный режим.");
            }
            List<SessionInfo> sessions;
            lock (_spaces)
            {
                // The filter keeps only repository sessions that are neither this manager's own
                // session nor one of its local items, which is to say sessions of other managers.
                sessions = SessionInfoRepository.GetActiveSessions(info =>
                {
                    lock (_spaces)
                    {
                        return info.Id != Id && !_spaces.ContainsKey(info.Id);
                    }
                });
            }

            // A foreign session that is itself exclusive is kept, so it can go on working alone.
            foreach (var session in sessions.Where(activeSession => !activeSession.IsExclusiveMode))
            {
                SessionInfoRepository.DeleteSession(session.Id);
            }

            // Reached when exclusive mode belongs to someone else. The manager then shuts down,
            // and Close removes it from the factory.
            if (!IsExclusiveMode)
            {
                Close();
            }
        }

        /// <summary>
        /// Collects the short ids of local read-write items together with every active session the
        /// repository reports. The HashSet folds a local item that the repository also lists into
        /// one entry. A disconnected manager returns an empty set.
        /// </summary>
        internal ISet<int> GetActiveSessions()
        {
            var result = new HashSet<int>();
            if (IsDisconnected)
            {
                return result;
            }

            var readWriteSpaces = GetObjectSpaces(ConcurrencyMode.ReadWrite);
            foreach (var objectSpace in readWriteSpaces)
            {
                result.Add(objectSpace.ShortId);
            }

            foreach (var session in SessionInfoRepository.GetActiveSessions())
            {
                result.Add(session.ShortId);
            }

            return result;
        }

        /// <summary>
        /// Проверить подключенность сессии.
        /// </summary>
        public bool CheckActiveSession(IConcurrencyItem item)
        {
            if (IsDisconnected)
            {
                return false;
            }

            lock (_spaces)
            {
                if (!_spaces.ContainsKey(item.Id))
                {
                    Logger.Current.Info($"nospace {item.Id}");
                    return false;
                }
            }

            if (!item.IsActive)
            {
                return false;
            }

            try
            {
                if (SessionInfoRepository.CheckDisconnected(item.SessionInfo) || item.CheckDisconnected())
                {
                    item.Disconnect();
                }
            }
            catch (Exception e)
            {
                // The message carries the manager's own session fields, and the item's error
                // follows it as a separate entry.
                Logger.Current.Info(
                    $"[ConcurrencyManager.CheckDisconnected] SessionInfo Id: {SessionInfo.Id} ProcessName: {SessionInfo.ProcessName} StartTime: {SessionInfo.StartTime} ActiveTime: {SessionInfo.ActiveTime}] Сессия была завершена из-за ошибки:");
                Logger.Current.Error(e);
                item.Disconnect();
            }

            return item.IsActive;
        }

        /// <summary>
        /// Старт менеджера.
        /// </summary>
        private void Start()
        {
            // Called only from Open, after the repository has opened the own session, so no timer
            // fires for a session that was never opened.
            _activeTimeStarter.Fired += AutoUpdateActiveTime;
            _updateTimeStarter.Fired += AutoUpdate;
            _clearPacketsStarter.Fired += AutoClearPackets;
        }

        /// <summary>
        /// Остановить менеджер.
        /// </summary>
        private void Stop()
        {
            // Called by Close and Dispose. Removing a handler that is not subscribed leaves the
            // event unchanged, so a repeated call is harmless.
            _activeTimeStarter.Fired -= AutoUpdateActiveTime;
            _updateTimeStarter.Fired -= AutoUpdate;
            _clearPacketsStarter.Fired -= AutoClearPackets;
        }

        /// <summary>
        /// Добавить подключение.
        /// </summary>
        /// <param name="item">Элемент управления конкурентностью.</param>
        public void Add(IConcurrencyItem item)
        {
            // The exclusive-mode check comes before the disconnected check, so a read-write item
            // blocked by exclusive mode always gets ExclusiveStateConcurrencyException. The vault
            // monitor is then taken, and for read-write items the database mutex as well. A
            // duplicate item Id makes Dictionary.Add throw, and that error reaches the caller
            // wrapped by ExceptionHandler.
            try
            {
                if (item.IsReadWrite && CheckExclusiveMode(item))
                {
                    throw new ExclusiveStateConcurrencyException();
                }

                if (IsDisconnected)
                {
                    throw new ConcurrencyException(ErrorStrings.IncorrectMultisessionSubSystemState);
                }

                FastWriteLock();
                try
                {
                    if (item.IsReadWrite)
                    {
                        ITransactionScope mutex = null;
                        WriteLock(ref mutex, out var exception);
                        try
                        {
                            // WriteLock reports failure through the out parameter. Throwing it
                            // inside this try still runs WriteUnlock, which ignores a null mutex.
                            if (exception != null)
                                throw exception;

                            lock (_spaces)
                            {
                                _spaces.Add(item.Id, item);
                            }

                            // The item is put into the dictionary first. If the repository open
                            // fails, it is taken out again, so the dictionary and the repository
                            // stay in agreement.
                            try
                            {
                                SessionInfoRepository.Open(item.SessionInfo);
                            }
                            catch
                            {
                                lock (_spaces)
                                {
                                    _spaces.Remove(item.Id);
                                }

                                throw;
                            }
                        }
                        finally
                        {
                            WriteUnlock(mutex);
                        }
                    }
                    else
                    {
                        // Items that are not read-write are tracked only locally. They get no
                        // repository session, and Remove does not close one for them.
                        lock (_spaces)
                        {
                            _spaces.Add(item.Id, item);
                        }
                    }
                }
                finally
                {
                    FastWriteUnlock();
                }


                Logger.Current.Info($"CM {this.Id} add {item.Id} mode {item.ConcurrencyMode} vault {item.Vault}");

            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// True when no items are registered. The value is read under the same lock that guards
        /// every change to the dictionary.
        /// </summary>
        internal bool IsEmpty
        {
            get
            {
                lock (_spaces)
                {
                    return _spaces.Count == 0;
                }
            }
        }

        /// <summary>
        /// Returns whether the item Id was registered. The item's applied-package records are
        /// dropped either way. For a read-write item the repository session is closed even if the
        /// dictionary did not hold it.
        /// </summary>
        internal bool Remove(IConcurrencyItem item)
        {
            try
            {
                bool result;
                lock (_spaces)
                {
                    result = _spaces.Remove(item.Id);
                }

                _updatePackageManager.RemoveApplyPackages(item.Id);

                if (item.IsReadWrite)
                {
                    SessionInfoRepository.Close(item.SessionInfo);
                }

                return result;
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Открыть новое подключение.
        /// </summary>
        public void Open()
        {
            if (IsActive)
            {
                return;
            }

            try
            {
                if (SessionInfoRepository.CheckExclusiveMode(SessionInfo))
                {
                    Close();
                    throw new ExclusiveStateConcurrencyException();
                }

                SessionInfoRepository.Open(SessionInfo);
                Start();
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Закрыть подключение.
        /// </summary>
        internal void Close()
        {
            try
            {
                Stop();
                SetDisconnectAllSpaces();

                lock (_spaces)
                {
                    _spaces.Clear();
                }

                Vault.ClearCaches();
                _updatePackageManager.Reset();
                SessionInfoRepository.EndExclusiveMode(SessionInfo);
                SessionInfoRepository.Close(SessionInfo);
            }
            catch (Exception error)
            {
                Logger.Current.Error(error);
            }
            finally
            {
                ConcurrencyManagerFactory.Remove(this);
            }
        }

        /// <summary>
        /// Обновить подключение.
        /// </summary>
        private void Update()
        {
            if (IsDisconnected)
            {
                return;
            }

            if (IsExclusiveMode)
            {
                return;
            }

            try
            {
                ReadUpdatePackages(false);

                // An ExclusiveRead space (the full-text index) only reads, and is refreshed with them.
                var concurrencyItems = GetObjectSpaces(ConcurrencyMode.ReadWrite).Concat(GetObjectSpaces(ConcurrencyMode.ExclusiveRead)).ToList();
                Parallel.ForEach(concurrencyItems, concurrencyItem =>
                {
                    try
                    {
                        // An inactive item is handed to the factory for removal. The loop still
                        // goes on to InnerUpdate for it unless the whole manager has become
                        // disconnected.
                        if (!concurrencyItem.IsActive)
                        {
                            ConcurrencyManagerFactory.RemoveItem(this, concurrencyItem);
                        }

                        if (IsDisconnected)
                        {
                            return;
                        }

                        InnerUpdate(concurrencyItem, false);
                    }
                    catch (Exception e)
                    {
                        // A per-item failure is swallowed so one item cannot stop the others. Only
                        // an item that signals it must be closed, directly or through the inner
                        // exception, is disconnected.
                        if ((e is ObjectSpaceShouldBeClosedException) ||
                            (e.InnerException is ObjectSpaceShouldBeClosedException))
                        {
                            concurrencyItem.Disconnect();
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// With force the item lock is awaited. Without force the update is skipped if the lock is
        /// not free within 100 ms, and the next 7-second tick retries. Unlock runs only once the
        /// lock is held, because the early return comes before the try.
        /// </summary>
        private void InnerUpdate(IConcurrencyItem item, bool force)
        {
            if (force)
            {
                item.Lock();
            }
            else
            {
                if (!item.TryLock(TimeSpan.FromMilliseconds(100)))
                {
                    return;
                }
            }

            try
            {
                try
                {
                    var updatePackages = _updatePackageManager.GetUpdatePackages(item);
                    if (updatePackages.Any())
                    {
                        // Starting from the item's current refresh time means that if the first
                        // package is refused, the same time is written back unchanged.
                        var lastRefreshTime = item.SessionInfo.DbLastUpdateTime;
                        // TakeWhile stops at the first package whose Update returns false, and
                        // later packages stay pending for another round. With packages A(t1),
                        // B(t2) and C(t3), accepting A and B but refusing C marks A and B applied
                        // and sets the refresh time to t2.
                        foreach (var updatePackage in updatePackages.TakeWhile(updatePackage =>
                            item.Update(updatePackage, force)))
                        {
                            lastRefreshTime = updatePackage.CreateTime;
                            _updatePackageManager.SetAppliedPackages(item.Id, new[] { updatePackage.Id });
                        }

                        SessionInfoRepository.SetLastRefreshTime(item.SessionInfo, lastRefreshTime);
                    }
                    else
                    {
                        // With nothing pending, the item's refresh time is aligned with the
                        // manager's own DbLastUpdateTime.
                        SessionInfoRepository.SetLastRefreshTime(item.SessionInfo, SessionInfo.DbLastUpdateTime);
                    }
                }
                catch (Exception e)
                {
                    // The error is logged here, and the item is disconnected if it signals it must
                    // be closed. It is then rethrown, and the outer handler logs it again and
                    // wraps it.
                    Logger.Current.Error(e);
                    if ((e is ObjectSpaceShouldBeClosedException) ||
                        (e.InnerException is ObjectSpaceShouldBeClosedException))
                    {
                        item.Disconnect();
                    }

                    throw;
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
            finally
            {
                item.Unlock();
            }
        }

        /// <summary>
        /// Обновить подключение.
        /// </summary>
        /// <param name="item">Элемент управления конкурентностью.</param>
        public void Update(IConcurrencyItem item)
        {
            if ((!item.IsReadWrite && item.ConcurrencyMode != ConcurrencyMode.ExclusiveRead) || IsExclusiveMode)
            {
                return;
            }

            if (IsDisconnected)
            {
                return;
            }

            ReadUpdatePackages(true);

            InnerUpdate(item, true);
        }

        /// <summary>
        /// Refresh after a commit by a read-write item. Unlike ReadUpdatePackages, it reads and
        /// applies packages without taking the vault monitor or the database mutex, then applies
        /// them to the item with a blocking lock.
        /// </summary>
        public void UpdateFromCommit(IConcurrencyItem item)
        {
            if (!item.IsReadWrite || IsExclusiveMode)
            {
                return;
            }

            if (IsDisconnected)
            {
                return;
            }

            try
            {
                Driver.Retry(
                    () => { _updatePackageManager.Read(Id, SessionInfo.DbLastUpdateTime); }, 1000, 5);

                UpdateDataObjects();

                InnerUpdate(item, true);
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Lock order is the vault monitor first, then the database mutex, the same order Add uses.
        /// Packages newer than the own session's DbLastUpdateTime are read, and their core-object
        /// changes are applied to the Vault before any item sees them.
        /// </summary>
        private void ReadUpdatePackages(bool force)
        {
            if (IsDisconnected)
            {
                return;
            }

            if (force)
            {
                FastWriteLock();
            }
            else
            {
                // The timer path gives up silently after 100 ms, leaving the read to the next
                // tick.
                if (!TryFastWriteLock(TimeSpan.FromMilliseconds(100)))
                {
                    return;
                }
            }

            try
            {
                ITransactionScope mutex = null;
                WriteLock(ref mutex, out var exception);
                try
                {
                    if (exception != null)
                        throw exception;

                    Driver.Retry(
                        () => { _updatePackageManager.Read(Id, SessionInfo.DbLastUpdateTime); }, 1000, 5);

                    UpdateDataObjects();
                }
                finally
                {
                    WriteUnlock(mutex);
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
            finally
            {
                FastWriteUnlock();
            }
        }

        /// <summary>
        /// Обновить базовые объекты.
        /// </summary>
        private void UpdateDataObjects()
        {
            var coreObjectUpdatePackages = _updatePackageManager.GetUpdatePackages(this);
            if (coreObjectUpdatePackages == null || coreObjectUpdatePackages.Count == 0)
            {
                return;
            }

            // In the code shown this returns false only if an exception escapes. In that case the
            // packages are not marked applied and stay pending.
            if (!InnerUpdateDataObjects(coreObjectUpdatePackages))
            {
                return;
            }

            // The refresh time moves to the CreateTime of the last ReadWrite package in list
            // order. If every package has another mode, the time is unchanged, but all the
            // packages are still marked applied.
            var lastPackage =
                coreObjectUpdatePackages.LastOrDefault(
                    t => t.ConcurrencyMode == ConcurrencyMode.ReadWrite);
            if (lastPackage != null)
            {
                SessionInfoRepository.SetLastRefreshTime(SessionInfo, lastPackage.CreateTime);
            }

            _updatePackageManager.SetAppliedPackages(Id,
                coreObjectUpdatePackages.Select(t => t.Id).ToList());
        }

        /// <summary>
        /// Only the core-object subset of the packages is used, and the whole pass runs under the
        /// Vault write lock. Many-end edits are gathered per package in cloned collections keyed by
        /// owner and member index, and written back once at the end of that package. Changer types
        /// that no case matches are ignored.
        /// </summary>
        private bool InnerUpdateDataObjects(IList<UpdatePackage> updatePackages)
        {
            UpdatePackage.GetUpdatePackageSubItem(updatePackages, out var coreObjectPackages, out _, out _);
            // Change logging happens only when there is something to log and the environment asks
            // for it. Otherwise logList stays null and the Apply methods add no messages.
            var logChanges = coreObjectPackages.Count > 0 && Environment.NeedLogChanges;
            var logList = logChanges ? new List<string>() : null;
            Vault.EnterWriteLock();
            try
            {
                foreach (
                    var package in
                    coreObjectPackages.Cast<CoreObjectUpdatePackage>())
                {
                    // The list is cleared for each package, so every package is logged on its own
                    // under its own package Id.
                    logList?.Clear();
                    logList?.Add(
                        $"{nameof(CoreObjectUpdatePackage)} Id: {package.Id} SessionId: {package.SessionId} IsEmpty: {package.IsEmpty} Created: {package.CreateTime:O} LastUpd: {SessionInfo.DbLastUpdateTime:O}");

                    var changeData = ((CoreObjectUpdatePackageBody)package.Body).ChangerDatas;
                    // When the vault holds all instances, objects created by this package are
                    // fetched first, so later changes in the same package can find them.
                    if (Vault.HasAllInstances)
                    {
                        Vault.DirectFetchObjectsByIdentifiers(changeData.OfType<CreateObjectChangerData>()
                            .Select(t => t.Target), DataObjectLoadType.OnlyThat, null);
                    }

                    using (var manyEndCollections = new ManagedDictionary<DataObjectMemberKey, DataObjectCollection>(0, true))
                    {
                        foreach (var changerData in changeData)
                        {
                            switch (changerData)
                            {
                                case AttributeChangerData attributeChangerData:
                                    ApplyAttributeChangerData(Vault, attributeChangerData, logList);
                                    break;
                                case OneEndChangerData oneEndChangerData:
                                    ApplyOneEndChangerData(Vault, oneEndChangerData, logList);
                                    break;
                                case DeleteObjectChangerData deleteObjectChangerData:
                                    ApplyDeleteObjectChangerData(Vault, deleteObjectChangerData, logList);
                                    break;
                                case ItemManyEndChangerData unorderedManyEndChangerData:
                                    ApplyUnorderedManyEndChangerData(Vault, unorderedManyEndChangerData, manyEndCollections, logList);
                                    break;
                                case MoveManyEndChangerData moveManyEndChangerData:
                                    ApplyOrderedManyEndChangerData(Vault, moveManyEndChangerData, manyEndCollections, logList);
                                    break;
                            }
                        }

                        // Each cloned collection replaces the vault's one only after all changes
                        // of the package are applied. Several moves on one collection therefore
                        // end up in a single write.
                        foreach (var pair in manyEndCollections)
                        {
                            Vault.UpdateDataObjectCollection(pair.Key.OwnerId, pair.Key.Index, pair.Value);
                        }

                        if (logList != null)
                        {
                            LogChanges(null, "DTO", Id, package.Id,
                                logList);
                        }
                    }
                }
            }
            finally
            {
                Vault.ExitWriteLock();
            }

            return true;
        }

        /// <summary>
        /// The first change to a collection in a package clones the vault's copy into
        /// manyEndCollections, and later changes in that package edit the clone. A collection the
        /// vault does not hold is skipped and logged as missing.
        /// </summary>
        private void ApplyOrderedManyEndChangerData(DataVault dataVault,
            MoveManyEndChangerData moveManyEndChangerData, IDictionary<DataObjectMemberKey, DataObjectCollection> manyEndCollections, ICollection<string> logList)
        {
            var key = new DataObjectMemberKey(moveManyEndChangerData.Target, moveManyEndChangerData.Index);
            if (!manyEndCollections.TryGetValue(key, out var dataObjectCollection))
            {
                if (dataVault.TryGetDataObjectCollection(moveManyEndChangerData.Target, moveManyEndChangerData.Index, out var collection))
                {
                    dataObjectCollection = collection.Clone();
                    manyEndCollections.Add(key, dataObjectCollection);
                }
                else
                {
                    if (logList != null)
                    {
                        logList.Add(
                            $"{moveManyEndChangerData.Target} [{moveManyEndChangerData.Index}] missing");
                    }

                    return;
                }
            }

            // Only the two ordered collection types are moved. Any other collection type is left
            // as it is, and the move is still logged.
            switch (dataObjectCollection)
            {
                case OrderedAssociatedDataObjectCollection orderedAssociatedDataObjectCollection:
                    orderedAssociatedDataObjectCollection.Move(
                        new CoreObjectIdentifierEx(moveManyEndChangerData.Item, false),
                        moveManyEndChangerData.NewIndex);
                    break;
                case OrderedDataObjectCollection orderedDataObjectCollection:
                    orderedDataObjectCollection.Move(
                        new CoreObjectIdentifierEx(moveManyEndChangerData.Item, false),
                        moveManyEndChangerData.NewIndex);
                    break;
            }

            if (logList != null)
            {
                logList.Add(
                    $"{moveManyEndChangerData.Target} [{moveManyEndChangerData.Index}] move {moveManyEndChangerData.Item} to {moveManyEndChangerData.NewIndex}");
            }
        }

        /// <summary>
        /// The target is removed from the vault, and the log line is added afterwards.
        /// </summary>
        private void ApplyDeleteObjectChangerData(DataVault dataVault,
            DeleteObjectChangerData deleteObjectChangerData, ICollection<string> logList)
        {
            dataVault.RemoveDataObject(deleteObjectChangerData.Target);
            if (logList != null)
            {
                logList.Add(
                    $"{deleteObjectChangerData.Target} delete");
            }
        }

        /// <summary>
        /// Only an object present in the vault whose value at this index is loaded is updated. If
        /// the vault already holds an equal value, the change is skipped. For example, if the value
        /// is already 5 and the change sets 5, it is logged as actual and the vault is not touched.
        /// </summary>
        private void ApplyOneEndChangerData(DataVault dataVault, OneEndChangerData oneEndChangerData,
            ICollection<string> logList)
        {
            if (dataVault.TryGetDataObject(oneEndChangerData.Target, out var dataObject))
            {
                if (!dataObject.IsLoadedValue(oneEndChangerData.Index))
                {
                    if (logList != null)
                    {
                        logList.Add(
                            $"{oneEndChangerData.Target} [{oneEndChangerData.Index}] value is missing");
                    }

                    return;
                }

                var value = oneEndChangerData.Value;
                if (Equals(dataObject.GetValue(oneEndChangerData.Index), value))
                {
                    if (logList != null)
                    {
                        logList.Add(
                            $"{oneEndChangerData.Target} [{oneEndChangerData.Index}] value {value} is actual");
                    }

                    return;
                }

                dataObject.SetValue(dataObject.RunTimeClass[oneEndChangerData.Index], value);
                // The new value is set on the object and then pushed into the vault with false as
                // the second argument.
                dataVault.UpdateDataObjectValues(dataObject, false);

                if (logList != null)
                {
                    logList.Add(
                        $"{oneEndChangerData.Target} [{oneEndChangerData.Index}] = {oneEndChangerData.Value}");
                }
            }
            else
            {
                if (logList != null)
                {
                    logList.Add(
                        $"{oneEndChangerData.Target} [{oneEndChangerData.Index}] missing");
                }
            }
        }

        /// <summary>
        /// This changer data supplies no value here. The attribute at Index is reset in the vault
        /// for an object it holds, and a missing object is only logged.
        /// </summary>
        private void ApplyAttributeChangerData(DataVault dataVault,
            AttributeChangerData attributeChangerData, ICollection<string> logList)
        {
            if (dataVault.TryGetDataObject(attributeChangerData.Target,
                    out var dataObject))
            {
                dataVault.ResetDataObjectValues(dataObject.Identifier, new[] { dataObject.RunTimeClass[attributeChangerData.Index] });
                if (logList != null)
                {
                    logList.Add(
                        $"{attributeChangerData.Target} [{attributeChangerData.Index}] refresh");
                }
            }
            else
            {
                if (logList != null)
                {
                    logList.Add(
                        $"{attributeChangerData.Target} [{attributeChangerData.Index}] missing");
                }
            }
        }

        /// <summary>
        /// Returns the earliest DbLastUpdateTime among the sessions that still depend on packages
        /// of this mode, capped by the manager's own time, and outputs those sessions' Ids.
        /// ReadWrite looks at active ReadWrite sessions in the repository. Other modes look only at
        /// local items. With no such session, the own time and an empty set are returned.
        /// </summary>
        private DateTime GetRemoteLastRefreshTime(
            ConcurrencyMode concurrencyMode,
            out HashSet<Guid> sessionIds)
        {
            try
            {
                var nowDate = SessionInfo.DbLastUpdateTime;

                var sessions = concurrencyMode == ConcurrencyMode.ReadWrite
                    ? SessionInfoRepository.GetActiveSessions(info => info.ConcurrencyMode == concurrencyMode)
                    : GetObjectSpaces(concurrencyMode).Select(t => t.SessionInfo).ToList();
                // An ExclusiveRead space applies the packages of every mode, so it holds back their clearing too.
                sessions.AddRange(GetObjectSpaces(ConcurrencyMode.ExclusiveRead).Select(t => t.SessionInfo));

                sessionIds = new HashSet<Guid>(sessions.Select(t => t.Id));
                if (sessions.Count == 0)
                {
                    return nowDate;
                }

                // For example, with the own time 10:05 and session times 10:02 and 10:04, the
                // minimum is 10:02, and 10:02 is returned.
                var packageDate = sessions.Min(i => i.DbLastUpdateTime);

                return nowDate > packageDate ? packageDate : nowDate;
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Очистить обработанные пакеты.
        /// </summary>
        private void ClearPackets()
        {
            if (IsDisconnected)
                return;

            if (Environment.NeedLogChanges)
            {
                return;
            }

            try
            {
                // If a package write holds the lock for more than 100 ms, clearing waits for the
                // next minute's tick.
                if (!_packageLocker.TryEnterWriteLock(TimeSpan.FromMilliseconds(100)))
                {
                    return;
                }

                try
                {
                    foreach (var concurrencyMode in new[] { ConcurrencyMode.ReadWrite, ConcurrencyMode.Write })
                    {
                        _updatePackageManager.ClearPackages(concurrencyMode,
                            GetRemoteLastRefreshTime(concurrencyMode, out var sessionIds), sessionIds);
                    }
                }
                finally
                {
                    _packageLocker.ExitWriteLock();
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Проверить монопольный режим работы хранилища.
        /// </summary>
        /// <param name="item">Элемент управления конкурентностью.</param>
        /// <returns>Признак того, что хранилище занято другой сессией в монопольном режиме.</returns>
        public bool CheckExclusiveMode(IConcurrencyItem item)
        {
            lock (_exclusiveModeLocker)
            {
                if (!item.IsReadWrite || item.IsExclusiveMode)
                {
                    return false;
                }

                try
                {
                    var spaces = GetObjectSpaces(ConcurrencyMode.ReadWrite);
                    int count = 0;
                    bool hasExclusive;
                    // The snapshot is taken once, and the same items are rechecked up to four
                    // passes. Each pass that still finds an exclusive item sleeps 100 ms, so this
                    // waits at most about 400 ms.
                    do
                    {
                        hasExclusive = false;
                        foreach (var space in spaces)
                        {
                            if (space.IsActive && space.IsExclusiveMode)
                            {
                                if (!space.Id.Equals(item.Id))
                                    hasExclusive = true;
                            }
                        }
                        if (hasExclusive)
                            Thread.Sleep(100);
                        count++;
                    }
                    while (count <= 3 && hasExclusive);
                    return hasExclusive || SessionInfoRepository.CheckExclusiveMode(SessionInfo);
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex);
                }
            }
        }

        /// <summary>
        /// Начать работу в монопольном режиме.
        /// </summary>
        /// <param name="item">Элемент управления конкурентностью.</param>
        public void BeginExclusiveMode(IConcurrencyItem item)
        {
            lock (_exclusiveModeLocker)
            {
                try
                {
                    if (!item.IsReadWrite)
                    {
                        item.SessionInfo.IsExclusiveMode = true;
                        return;
                    }

                    if (item.IsExclusiveMode)
                    {
                        return;
                    }

                    SessionInfoRepository.BeginExclusiveMode(SessionInfo);
                    SessionInfoRepository.BeginExclusiveMode(item.SessionInfo);
                    StartExclusiveMode();
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex);
                }
            }
        }

        /// <summary>
        /// Завершить работу в монопольном режиме.
        /// </summary>
        /// <param name="item">Элемент управления конкурентностью.</param>
        public void EndExclusiveMode(IConcurrencyItem item)
        {
            lock (_exclusiveModeLocker)
            {
                try
                {
                    if (!item.IsReadWrite)
                    {
                        item.SessionInfo.IsExclusiveMode = false;
                        return;
                    }

                    if (item.IsExclusiveMode)
                    {
                        SessionInfoRepository.EndExclusiveMode(SessionInfo);
                        SessionInfoRepository.EndExclusiveMode(item.SessionInfo);
                    }
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex);
                }
            }
        }

        /// <summary>
        /// Получить доступ к изменению области.
        /// </summary>
        /// <param name="mutexScope">Мьютекс.</param>
        /// <param name="exception">Ошибка получения доступа.</param>
        public void WriteLock(ref ITransactionScope mutexScope, out Exception exception)
        {
            exception = null;
            if (IsExclusiveMode)
            {
                return;
            }

            SessionInfoRepository.WriteLock(ref mutexScope, out exception);
        }

        /// <summary>
        /// Разрешить изменение области.
        /// </summary>
        /// <param name="mutexScope">Мьютекс, полученный на изменение базы.</param>
        public void WriteUnlock(ITransactionScope mutexScope)
        {
            // A null scope means no database mutex was taken.
            if (mutexScope != null)
            {
                SessionInfoRepository.WriteUnlock(mutexScope);
            }
        }

        /// <summary>
        /// Записать пакет обновления в область.
        /// </summary>
        /// <param name="scope">OrmScope.</param>
        /// <param name="package">Пакет с изменениями.</param>
        /// <param name="writeToDb">если true, то запись пакета в БД </param>
        public UpdatePackageData WriteUpdatePackage(ITransactionScope scope,
            UpdatePackage package, bool writeToDb)
        {
            if (package == null || package.IsEmpty)
            {
                return null;
            }

            try
            {
                _packageLocker.EnterWriteLock();
                try
                {
                    return _updatePackageManager.Write(scope, package, writeToDb);
                }
                finally
                {
                    _packageLocker.ExitWriteLock();
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Logs every error it sees. An error that is rethrown through several methods calling it
        /// is therefore logged once per level. An OrmException keeps its type, and anything else is
        /// wrapped in a ConcurrencyException with the original as inner exception.
        /// </summary>
        private Exception ExceptionHandler(Exception ex)
        {
            Logger.Current.Error(ex);
            return ex is OrmException ? ex : new ConcurrencyException(ex.Message, ex);
        }

        /// <summary>
        /// The flag is set before anything else, so repeated calls return at once and timer
        /// callbacks see the manager as disconnected. Handlers are then unsubscribed, and the owned
        /// resources are disposed in order. Any exception from them is swallowed.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            Stop();

            try
            {
                _packageLocker?.Dispose();
                SessionInfoRepository?.Dispose();
                _updatePackageManager?.Dispose();
                _generatorsRepository?.Dispose();

                _activeTimeStarter?.Dispose();
                _updateTimeStarter?.Dispose();
                _clearPacketsStarter?.Dispose();
                Vault?.Dispose();
            }
            catch (Exception)
            {
                //ignore
            }
        }
        #endregion IConcurrencyManager interface

        #region IdStep

        /// <summary>
        /// These helpers return the id block sizes. With ObjectIdStep at 10 they range from 10 to
        /// 1280, doubling at each step.
        /// </summary>
        private static int GetStepBy1()
        {
            return ObjectIdStep;
        }

        private static int GetStepBy2()
        {
            return 2 * ObjectIdStep;
        }

        private static int GetStepBy4()
        {
            return 4 * ObjectIdStep;
        }

        private static int GetStepBy8()
        {
            return 8 * ObjectIdStep;
        }

        private static int GetStepBy16()
        {
            return 16 * ObjectIdStep;
        }

        private static int GetStepBy32()
        {
            return 32 * ObjectIdStep;
        }

        private static int GetStepBy64()
        {
            return 64 * ObjectIdStep;
        }

        private static int GetStepBy128()
        {
            return 128 * ObjectIdStep;
        }

        #endregion IdStep

        /// <summary>
        /// Сгенерировать идентификатор объекта.
        /// </summary>
        /// <param name="sessionInfo">Информация о подключении.</param>
        /// <param name="classId">Идентификатор класса.</param>
        /// <returns>Идентификатор объекта.</returns>
        public int GenerateObjectId(SessionInfo sessionInfo, int classId)
        {
            lock (_objectIds)
            {
                var step = ObjectIdStep;
                if (_objectIds.TryGetValue(classId, out var tuple))
                {
                    var nextId = tuple.Item1;
                    // Ids are handed out one at a time without touching the database while they
                    // are below the end. A block starting at 40 with size 10 yields 40 and then 41
                    // to 49.
                    if (++nextId != tuple.Item4)
                    {
                        _objectIds[classId] =
                            new System.Tuple<int, DateTime, int, int>(
                                nextId, tuple.Item2, tuple.Item3, tuple.Item4);
                        return nextId;
                    }

                    var milliseconds = (FireStarter.FastUtcNow - tuple.Item2).TotalMilliseconds;
                    int step1 = tuple.Item3;
                    // n1 is the elapsed milliseconds divided by the old block size, and a lower n1
                    // means faster use. n1 below 3 gives 128 times, 3 to 4 gives 64 times, 5 to 9
                    // gives 32 times, 10 to 19 gives 16 times, 20 to 49 gives 8 times, 50 to 99
                    // gives 4 times, 100 to 199 gives 2 times, and 200 or more gives 1 times
                    // ObjectIdStep. For example, a block of 10 used up in 25 ms gives n1 = 2, so
                    // the next block is 1280.
                    var n1 = (int)(milliseconds / step1);
                    if (n1 >= 20)
                    {
                        if (n1 >= 100)
                        {
                            if (n1 >= 200)
                            {
                                step = GetStepBy1();
                            }
                            else
                            {
                                step = GetStepBy2();
                            }
                        }
                        else if (n1 >= 50)
                        {
                            step = GetStepBy4();
                        }
                        else
                        {
                            step = GetStepBy8();
                        }
                    }
                    else if (n1 >= 5)
                    {
                        if (n1 >= 10)
                        {
                            step = GetStepBy16();
                        }
                        else
                        {
                            step = GetStepBy32();
                        }
                    }
                    else
                    {
                        if (n1 >= 3)
                        {
                            step = GetStepBy64();
                        }
                        else
                        {
                            step = GetStepBy128();
                        }
                    }
                }

                // The generator mapper reserves a block of step ids for the class and returns its
                // start. The session's exclusive flag is passed along with it.
                var num = ((GeneratorsMapper)_generatorsRepository.Mapper).GetObjectId(classId, step, sessionInfo.IsExclusiveMode);

                // The end is computed before the zero adjustment. With num 0 and step 10, the call
                // returns 1 and the block then yields 2 to 9, so nine ids are handed out instead
                // of ten.
                var nextObjectId = num + step;
                if (num == 0)
                {
                    num = num + 1;
                }

                _objectIds[classId] =
                    new System.Tuple<int, DateTime, int, int>(
                        num, FireStarter.FastUtcNow, step, nextObjectId);

                return num;
            }
        }

        /// <summary>
        /// These are the names of the change-log header table, its detail table and their columns,
        /// as used by LogChanges.
        /// </summary>
        const string LogChangesTable = "MU_LOGCHANGES";
        const string LogChangesTableLog = "MU_LOGCHANGESLOG";

        const string ColumnDateTime = "DATETIME";
        const string ColumnKind = "KIND";
        const string ColumnSessionId = "SESSIONID";
        const string ColumnPackageId = "PACKAGEID";
        const string ColumnLogNum = "LOGNUM";
        const string ColumnLogStr = "LOGSTR";

        /// <summary>
        /// Under _lock it resolves a schema, creating the database object lazily when none is
        /// given, and makes sure both log tables exist. Existing tables have their structure read;
        /// missing ones are created. Outside the lock it inserts one header row and one detail row
        /// per log line, all in one ReadCommitted transaction. LOGNUM holds each line's position in
        /// the list.
        /// </summary>
        public void LogChanges(ISchema schema, string kind, Guid sessionId, Guid packageId, IReadOnlyList<string> logList)
        {
            ITable tableLog;
            ITable tableLogLog;

            lock (_lock)
            {
                if (schema == null)
                {
                    if (_database == null)
                    {
                        _database = DatabaseFactory.Create(Driver);
                        schema = _database.CreateSchema(Driver.SchemaName);
                    }
                    else
                    {
                        schema = _database.Schema;
                    }
                }

                if (!schema.TryGetTable(LogChangesTable, out tableLog))
                {
                    var tools = DatabaseToolsFactory.Create(Driver);
                    if (tools.IsExistsTable(LogChangesTable))
                    {
                        tableLog = schema.CreateTable(LogChangesTable);
                        tools.GetTableInfo(tableLog);
                    }
                    else
                    {
                        tableLog = schema.CreateTable(LogChangesTable);
                        tableLog.CreateColumn(ColumnDateTime, DbType.DateTime2);
                        // KIND holds at most 3 characters, which is enough for the "DTO" kind
                        // passed by InnerUpdateDataObjects.
                        tableLog.CreateColumn(ColumnKind, DbType.String, true, 3);
                        tableLog.CreateColumn(ColumnSessionId, DbType.Guid);
                        tableLog.CreateColumn(ColumnPackageId, DbType.Guid);
                        Driver.ExecuteNonQuery(tableLog.ToCreateText());
                    }
                }

                if (!schema.TryGetTable(LogChangesTableLog, out tableLogLog))
                {
                    var tools = DatabaseToolsFactory.Create(Driver);
                    if (tools.IsExistsTable(LogChangesTableLog))
                    {
                        tableLogLog = schema.CreateTable(LogChangesTableLog);
                        tools.GetTableInfo(tableLogLog);
                    }
                    else
                    {
                        tableLogLog = schema.CreateTable(LogChangesTableLog);
                        tableLogLog.CreateColumn(ColumnPackageId, DbType.Guid);
                        tableLogLog.CreateColumn(ColumnSessionId, DbType.Guid);
                        tableLogLog.CreateColumn(ColumnKind, DbType.String, true, 3);
                        tableLogLog.CreateColumn(ColumnLogNum, DbType.Int32);
                        tableLogLog.CreateColumn(ColumnLogStr, DbType.String, true, Driver.Dialect.MaxSizeForLengthLimitedString + 1);
                        Driver.ExecuteNonQuery(tableLogLog.ToCreateText());
                    }
                }
            }

            var sqlLog = tableLog.CreateInsertCommand().ToCommandText();
            using (var connection = Driver.CreateConnection())
            {
                connection.Open();
                using (var tran = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    using (var command = Driver.CreateCommand(connection, tran, sqlLog))
                    {
                        // The header time is the local machine's DateTime.Now, not the database
                        // time used for heartbeats.
                        Driver.CreateParameter(command, ColumnDateTime, DbType.DateTime2, DateTime.Now);
                        Driver.CreateParameter(command, ColumnKind, DbType.String, kind);
                        Driver.CreateParameter(command, ColumnSessionId, DbType.Guid, sessionId);
                        Driver.CreateParameter(command, ColumnPackageId, DbType.Guid, packageId);
                        Driver.ExecuteNonQuery(command);
                    }

                    var sqlLogLog = tableLogLog.CreateInsertCommand().ToCommandText();
                    for (var index = 0; index < logList.Count; index++)
                    {
                        var str = logList[index];

                        using (var command = Driver.CreateCommand(connection, tran, sqlLogLog))
                        {
                            Driver.CreateParameter(command, ColumnPackageId, DbType.Guid, packageId);
                            Driver.CreateParameter(command, ColumnSessionId, DbType.Guid, sessionId);
                            Driver.CreateParameter(command, ColumnKind, DbType.String, kind);
                            Driver.CreateParameter(command, ColumnLogNum, DbType.Int32, index);
                            Driver.CreateParameter(command, ColumnLogStr, DbType.String, str);
                            Driver.ExecuteNonQuery(command);
                        }
                    }

                    tran.Commit();
                }
            }
        }

        /// <summary>
        /// Marks the package applied for the item before registering it with the package manager,
        /// so the item is not given the package again. UpdateDataObjects then applies any
        /// core-object changes to the Vault, and the item's refresh time moves to the package's
        /// CreateTime. No lock is taken here.
        /// </summary>
        public void DirectApplyPackage(IConcurrencyItem item, UpdatePackageData updatePackage)
        {
            _updatePackageManager.SetAppliedPackages(item.Id, new[] { updatePackage.Id });
            _updatePackageManager.Add(item.ConcurrencyMode, updatePackage);
            UpdateDataObjects();
            SessionInfoRepository.SetLastRefreshTime(item.SessionInfo, updatePackage.CreateTime);
        }

        /// <summary>
        /// A Monitor on _vaultLocker, so it is reentrant for the owning thread. Every enter must be
        /// matched by FastWriteUnlock on the same thread, and Add and ReadUpdatePackages take it
        /// before the database mutex.
        /// </summary>
        public void FastWriteLock()
        {
            Monitor.Enter(_vaultLocker);
        }

        /// <summary>
        /// The non-blocking variant used by the timer path, returning false when the monitor is not
        /// acquired within the given time.
        /// </summary>
        private bool TryFastWriteLock(TimeSpan timeSpan)
        {
            return Monitor.TryEnter(_vaultLocker, timeSpan);
        }

        public void FastWriteUnlock()
        {
            Monitor.Exit(_vaultLocker);
        }
    }
}
