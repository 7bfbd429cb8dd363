/*
 * Keeps a stack of record groups (the event-log root at the bottom, then a session group, then any
 * nested transaction groups) and writes each event record into whichever group is on top.
 * LogSessionBeginning pushes the session group, LogTransactionBeginning pushes transaction groups,
 * and the commit, rollback and session-closing calls pop them. Each database change made here runs
 * inside its own object-space transaction through TransactionAspect. Records are written only
 * after a session has been started, because while the root is on top AddRecordWithoutChecks
 * returns without writing. Logging is active only when both the global flag read at session start
 * and the local switch are true.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Polynom.Api.Service.Internal.EventLog.Exceptions;
    using Welletec.Polynom.Engine.Concurrency.Exceptions;
    using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
    using Welletec.Polynom.Engine.Orm.Interfaces;
    using Welletec.Polynom.Tools.Log;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.EventLogRecords;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using IPropertiesModelRegistry = Welletec.Polynom.Wrapper.Properties.Extensions.Model.IPropertiesModelRegistry;
    public class EventLogger
    {
        #region Constants
        
        /// <summary>
        /// Placeholder user name for the exclusive-mode record written at session start when no
        /// current user display name can be read.
        /// </summary>
        public const string NullStub = "<Null>";
        #endregion

        #region Fields
        
        private readonly IEventLogRecordsModelRegistry _eventLogRecordsModelRegistryLogWriter;
        private readonly IEventLogRoot _eventLogRoot;
        private readonly IPropertiesModelRegistry _propertiesModelRegistry;

        /// <summary>
        /// Stack enumerates from the top, so FirstOrDefault returns the innermost open group. The
        /// root pushed in the constructor is never popped by this class, so the stack is never
        /// empty.
        /// </summary>
        private readonly Stack<IRecordsGroup> _recordsGroupsStack = new Stack<IRecordsGroup>();
        /// <summary>
        /// Local switch, toggled through IsLoggingEnabled and starting as true.
        /// </summary>
        private bool _isLoggingEnabled;
        /// <summary>
        /// Copy of the root's global flag, taken once in LogSessionBeginning. It stays false until
        /// then, so nothing is logged before a session starts.
        /// </summary>
        private bool _isLoggingEnabledGlobalForThisSession;
        
        #endregion Fields

        #region Properties

        public bool IsLoggingEnabled
        {
            // Both flags must be true. Setting the property changes only the local switch.
            get => _isLoggingEnabledGlobalForThisSession && _isLoggingEnabled;
            set
            {
                // если значение не изменилось, выходим из процедуры
                if (value == _isLoggingEnabled)
                    return;

                // The top group decides whether a change is allowed.
                var currentRecordsGroup = _recordsGroupsStack.FirstOrDefault();
                // The switch can change only while no transaction group is open. Otherwise a group
                // pushed while logging was on could not be popped once logging is off. Setting the
                // current value again returns earlier and never throws.
                if (currentRecordsGroup is ISessionRecordsGroup or IEventLogRoot)
                {
                    _isLoggingEnabled = value;
                    return;
                }

                throw new CannotChangeIsLoggingEnabledException();
            }
        }

        #endregion Properties

        #region Constructors

        public EventLogger(
            IEventLogRecordsModelRegistry eventLogRecordsModelRegistryLogWriter,
            IPropertiesModelRegistry propertiesModelRegistry)
        {
            _eventLogRecordsModelRegistryLogWriter = eventLogRecordsModelRegistryLogWriter;
            _propertiesModelRegistry = propertiesModelRegistry;

            // The root is read once and reused by AutoClearHistory.
            _eventLogRoot = eventLogRecordsModelRegistryLogWriter.EventLogRoot;
            _isLoggingEnabled = true;
            // The root sits at the bottom, so GetCurrentRecordsGroup always has a group to return.
            _recordsGroupsStack.Push(_eventLogRoot);
        }

        #endregion Constructors

        #region Methods

        #region Public methods

        /// <summary>
        /// Записывает в журнал факт начала транзакции
        /// </summary>
        public void LogTransactionBeginning()
        {
            // When logging is off nothing is pushed, and a later commit or rollback finds no
            // transaction group on top and leaves the stack alone.
            if (IsLoggingEnabled)
            {
                TransactionAspect(() =>
                {
                    var parentGroup = GetCurrentRecordsGroup();
                    // The new group starts with a default closing time and an Undefined result.
                    // These are filled in when the group is committed or rolled back.
                    var transactionRecordsGroup = _eventLogRecordsModelRegistryLogWriter.CreateTransactionRecordsGroup(
                                                parentGroup, 
                                                GetCurrentTime(),
                                                default,
                                                TransactionResultTypes.Undefined
                                            );
                    // The push happens after creation inside the transaction, so a failed create
                    // leaves the stack unchanged.
                    _recordsGroupsStack.Push(transactionRecordsGroup);
                });
            }
        }

        /// <summary>
        /// Записывает в журнал факт подтверждения транзакции
        /// </summary>
        public void LogTransactionCommiting(Action action)
        {
            if (IsLoggingEnabled)
            {
                try
                {
                    // The caller's commit runs before the group is closed. If it throws, an error
                    // record goes into the still-open transaction group and the exception is
                    // rethrown without popping the group.
                    action.Invoke();
                }
                catch (Exception exception)
                {
                    AddErrorRecord(EventKind.TransactionCommittingFailed, new[] { exception.Message }, 0, 0, Guid.Empty);
                    throw;
                }

                TransactionAspect(() =>
                {
                    // Guards against a commit with no matching begin, for example when logging was
                    // off at begin time.
                    if (GetCurrentRecordsGroup() is not ITransactionRecordsGroup)
                        return;

                    var transactionRecordsGroup = (ITransactionRecordsGroup)_recordsGroupsStack.Pop();

                    // A transaction that produced no records and no child groups is deleted, so
                    // the log holds only transactions with content.
                    if (TransactionRecordIsEmpty(transactionRecordsGroup))
                    {
                        transactionRecordsGroup.Delete();
                    }
                    else
                    {
                        transactionRecordsGroup.TransactionResult = TransactionResultTypes.Commited;
                        transactionRecordsGroup.ClosingDateTime = GetCurrentTime();
                    }
                });
            }
            else
            {
                // With logging off, the caller's commit still runs but nothing is recorded.
                action.Invoke();
            }
        }

        private static bool TransactionRecordIsEmpty(ITransactionRecordsGroup transactionRecordsGroup)
        {
            // Empty means no nested groups and no event records.
            return !transactionRecordsGroup.Children.Any() && !transactionRecordsGroup.EventRecords.Any();
        }

        /// <summary>
        /// Записывает в журнал факт отмены транзакции
        /// </summary>
        public void LogTransactionRollingBack()
        {
            if (IsLoggingEnabled)
            {
                TransactionAspect(() =>
                {
                    // Same guard as in commit. A rollback with no open transaction group does
                    // nothing.
                    if (GetCurrentRecordsGroup() is ITransactionRecordsGroup)
                    {
                        var transactionRecordsGroup = (ITransactionRecordsGroup)_recordsGroupsStack.Pop();
                        if (TransactionRecordIsEmpty(transactionRecordsGroup))
                        {
                            transactionRecordsGroup.Delete();
                        }
                        else
                        {
                            transactionRecordsGroup.TransactionResult = TransactionResultTypes.RolledBack;
                            transactionRecordsGroup.ClosingDateTime = GetCurrentTime();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Закрывает незакрытые сессии
        /// </summary>
        private void CloseFailedSessions()
        {
            try
            {
                // ToList runs the query once, so the emptiness check and the loop see the same
                // sessions.
                var failedSessions = _eventLogRecordsModelRegistryLogWriter.RequestFailedSessions().ToList();
                
                if (!failedSessions.Any())
                    return;

                // Sessions that are still active are excluded, so only sessions left open without
                // a live owner are marked Failed.
                var activeSessions = _eventLogRecordsModelRegistryLogWriter.GetActiveSessions();

                foreach (var sessionRecordsGroup in failedSessions.Where(sessionRecordsGroup =>
                             !activeSessions.Contains(sessionRecordsGroup.SessionId)))
                {
                    sessionRecordsGroup.ClosingDateTime = DateTime.Now;
                    sessionRecordsGroup.SessionResult = SessionResultTypes.Failed;
                }
            }
            catch (Exception exception)
            {
                // Errors are only written to the application log, so a failure here does not stop
                // the new session from being recorded.
                Logger.Current.Error(exception);
            }
        }

        /// <summary>
        /// Записывает в журнал факт начала сессии
        /// </summary>
        /// <param name="moduleName">Module name</param>
        /// <param name="machineName">Machine name</param>
        public void LogSessionBeginning(string moduleName, string machineName)
        {
            // The global flag is read only here, so changes to it take effect from the next
            // session start.
            _isLoggingEnabledGlobalForThisSession = _eventLogRecordsModelRegistryLogWriter.EventLogRoot.IsLoggingEnabledGlobal;
            if (_isLoggingEnabledGlobalForThisSession)
            {
                // Closing failed sessions and creating the new session group happen in one
                // transaction, and a failure rolls back both.
                TransactionAspect(() =>
                {
                    CloseFailedSessions();
                    // Normally the root, because no session or transaction group is open yet.
                    var parentGroup = GetCurrentRecordsGroup();

                    var activeUser = _propertiesModelRegistry.SecurityModelRegistry.SecurityManager.CurrentUser;
                    var sessionRecordsGroup = _eventLogRecordsModelRegistryLogWriter.CreateSessionRecordsGroup(
                                                    parentGroup, 
                                                    moduleName, 
                                                    machineName, 
                                                    activeUser?.ObjectId ?? 0, 
                                                    _propertiesModelRegistry.SessionId,
                                                    GetCurrentTime(),
                                                    DateTime.MinValue, 
                                                    SessionResultTypes.Opened
                                                );
                    // Pushed before the exclusive-mode record, which is therefore written under this
                    // session, as the closing one is.
                    _recordsGroupsStack.Push(sessionRecordsGroup);

                    // Эксклюзивный доступ происходит без патча
                    if (_propertiesModelRegistry.IsExclusiveMode)
                        LogSetExclusiveStateTrue(() => { },
                            _propertiesModelRegistry.SecurityModelRegistry?.SecurityManager?.CurrentUser?.DisplayName ?? NullStub);
                });
            }

            // Runs whether or not global logging is enabled.
            AutoClearHistory();
        }

        private void AutoClearHistory()
        {
            try
            {
                var autoClearHistoryStorageTimeInDays = _eventLogRoot.AutoClearHistoryStorageTimeInDays;
                // Clearing is skipped when it is disabled or the storage time is zero or negative.
                if (!_eventLogRoot.IsAutoClearEnabled || autoClearHistoryStorageTimeInDays <= 0)
                    return;

                var currentDate = DateTime.Now;
                // The cutoff counts from today's midnight, not from the current time. With 30
                // days, any call during the same day gives the same cutoff: today's midnight minus
                // 30 days.
                var expirationDate = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day) -
                                     TimeSpan.FromDays(autoClearHistoryStorageTimeInDays);

                // The result is a list of session groups. Their child groups are deleted before
                // the session itself.
                var result = _eventLogRecordsModelRegistryLogWriter.GetAllRecordsToDelete(expirationDate);
                                         
                if (result.Count == 0)
                    return;
            
                // Deletions are committed in batches through UpdateTransactionByTransactionCounter
                // instead of in one large transaction.
                var transaction = BeginTransaction();
                var transactionCounter = 0;
                
                foreach (var sessionRecordsGroups in result)
                {
                    foreach (var transactionRecordsGroups in sessionRecordsGroups.Children)
                    {
                        transactionRecordsGroups.Delete();
                        transactionCounter = UpdateTransactionByTransactionCounter(transactionCounter, ref transaction);
                    }
                    sessionRecordsGroups.Delete();
                    transactionCounter = UpdateTransactionByTransactionCounter(transactionCounter, ref transaction);
                }

                // Commits the last partial batch. With 23 deletions, batches commit after the 10th
                // and 20th, and this call commits the remaining 3.
                transaction.Commit();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Counts one deletion. Every tenth call commits the batch, resets the count and replaces
        /// the caller's transaction through the ref parameter with a fresh one.
        /// </summary>
        private int UpdateTransactionByTransactionCounter(int transactionCounter, ref IObjectSpaceTransaction transaction)
        {
            transactionCounter++;
            if (transactionCounter < 10) return transactionCounter;
            
            transaction.Commit();
            transactionCounter = 0;
            transaction = BeginTransaction();

            return transactionCounter;
        }

        /// <summary>
        /// Записывает в журнал факт закрытия текущей сессии
        /// </summary>
        public void LogSessionClosing()
        {
            // Checks only the global flag, so a session is closed even when the local switch is
            // off.
            if (_isLoggingEnabledGlobalForThisSession)
            {
                TransactionAspect(() =>
                {
                    IRecordsGroup currentRecordsGroup;
                    // Open transaction groups above the session are closed one by one as rolled
                    // back, until the top is no longer a transaction group.
                    while (true)
                    {
                        currentRecordsGroup = GetCurrentRecordsGroup();
                        if (currentRecordsGroup is ITransactionRecordsGroup)
                            LogTransactionRollingBack();
                        else break;
                    }

                    // After unwinding, the top must be the session group. Otherwise, for example
                    // when no session was started, ArgumentOutOfRangeException is thrown and the
                    // transaction is rolled back.
                    if (currentRecordsGroup is ISessionRecordsGroup sessionRecordsGroup)
                    {
                        // Эксклюзивный доступ происходит без патча
                        if (_propertiesModelRegistry.IsExclusiveMode)
                            LogSetExclusiveStateFalse(() => { },
                                _propertiesModelRegistry.SecurityModelRegistry?.SecurityManager?.CurrentUser?.DisplayName);

                        // The exclusive-off record is written before the pop, so it lands in the
                        // session group.
                        _recordsGroupsStack.Pop();
                        sessionRecordsGroup.SessionResult = SessionResultTypes.Closed;
                        sessionRecordsGroup.ClosingDateTime = GetCurrentTime();
                    }
                    else throw new ArgumentOutOfRangeException();
                });
            }
        }

        /// <summary>
        /// Добавление записи в журнал
        /// </summary>
        /// <param name="eventKind">Событие</param>
        /// <param name="parameters">Сообщение</param>
        /// <param name="objectId">Id объекта</param>
        /// <param name="typeId">Id типа</param>
        /// <param name="referenceId">Id ссылки</param>
        public void AddEventRecord(EventKind eventKind, string[] parameters, int objectId = 0, short typeId = 0, Guid referenceId = default)
        {
            // Goes through AddRecord, so nothing is written while IsLoggingEnabled is false.
            AddRecord(eventKind, parameters, objectId, typeId, EventRecordTypes.Event, referenceId);
        }

        /// <summary>
        /// Добавление записи в журнал об ошибке
        /// </summary>
        /// <param name="errorEventKind">Событие</param>
        /// <param name="parameters">Сообщение</param>
        /// <param name="objectId">Id объекта (0, если объекта нет)</param>
        /// <param name="typeId">Id класса</param>
        /// <param name="referenceId">Id ссылки</param>
        public void AddErrorRecord(EventKind errorEventKind, string[] parameters, int objectId = 0, short typeId = 0, Guid referenceId = default)
        {
            AddRecord(errorEventKind, parameters, objectId, typeId, EventRecordTypes.Error, referenceId);
        }

        /// <summary>
        /// Добавление записи в журнал
        /// </summary>
        /// <param name="eventKind">Событие</param>
        /// <param name="messageArgs">Сообщение</param>
        /// <param name="loggedObjectId">Id объекта</param>
        /// <param name="loggedClassId">Id класса</param>
        /// <param name="type">Тип</param>
        /// <param name="referenceId">Id ссылки</param>
        public void AddRecord(EventKind eventKind, string[] messageArgs, int loggedObjectId, short loggedClassId, EventRecordTypes type, Guid referenceId)
        {
            // The enabled check is the only difference from AddRecordWithoutChecks.
            if (IsLoggingEnabled)
            {
                AddRecordWithoutChecks(eventKind, messageArgs, loggedObjectId, loggedClassId, type, referenceId);
            }
        }
        
        /// <summary>
        /// Skips the IsLoggingEnabled check. The record is written whenever a session or
        /// transaction group is on top.
        /// </summary>
        public void LogSetExclusiveStateTrue(Action action, string userName)
        {
           try
           {
               // The action runs first. On failure, an error record with the user name and
               // exception message is written and the exception is rethrown.
               action.Invoke();
               AddRecordWithoutChecks(EventKind.SetExclusiveStateTrue,
                   new[] {userName}, 0, 0, EventRecordTypes.Event, Guid.Empty);
           }
           catch (Exception exception)
           {
               AddRecordWithoutChecks(EventKind.SetExclusiveStateTrueFailed, new[] { userName, exception.Message }, 0, 0,
                   EventRecordTypes.Error, Guid.Empty);
               throw;
           }
        }

        public void LogSetExclusiveStateFalse(Action action, string userName)
        {
            try
            {
                // Mirrors LogSetExclusiveStateTrue, using the SetExclusiveStateFalse kinds.
                action.Invoke();
                AddRecordWithoutChecks(EventKind.SetExclusiveStateFalse,
                    new[] { userName }, 0, 0, EventRecordTypes.Event, Guid.Empty);
            }
            catch (Exception exception)
            {
                AddRecordWithoutChecks(EventKind.SetExclusiveStateFalseFailed, new[] { userName, exception.Message }, 0, 0,
                    EventRecordTypes.Error, Guid.Empty);
                throw;
            }
        }

        #endregion Public methods
        
        private void AddRecordWithoutChecks(EventKind eventKind, string[] messageArgs, int loggedObjectId, short loggedClassId, EventRecordTypes type, Guid referenceId)
        {
            TransactionAspect(() =>
            {
                var currentRecordsGroup = GetCurrentRecordsGroup();
                // While only the root is open (no session started), records are dropped silently.
                if (currentRecordsGroup is IEventLogRoot)
                    return;

                // Message template looked up by event kind. messageArgs fills its placeholders in
                // order.
                var stubStringFoundation = _eventLogRecordsModelRegistryLogWriter.EventKindToMessagesMapper.EventByKindMessageFoundations[eventKind];
                // The strings are copied into an object array, so each one becomes its own format
                // argument ({0}, {1} and so on).
                var messageArgsObjects = new object[messageArgs.Length];
                for (var i = 0; i < messageArgs.Length; i++)
                {
                    var arg = messageArgs[i];
                    messageArgsObjects[i] = arg;
                }

                // string.Format throws FormatException if the template refers to more arguments
                // than were given, and TransactionAspect then rolls back.
                var eventName = string.Format(stubStringFoundation, messageArgsObjects);

                _eventLogRecordsModelRegistryLogWriter.CreateEventRecord(currentRecordsGroup, eventName,
                    GetCurrentTime(), loggedObjectId, loggedClassId, type, referenceId);
            });
        }

        /// <summary>
        /// Метод перехватывает все обращения к БД, открывает транзакцию, выполняет их и закрывает транзакцию.
        /// </summary>
        /// <param name="action">Выполняемое действие</param>
        private void TransactionAspect(Action action)
        {
            // A null transaction (no active session) is allowed by using. Commit and rollback skip
            // it too.
            using (var transaction = BeginTransaction()) 
            {
                try
                {
                    action.Invoke();
                    CommitTransaction(transaction);
                }
                catch (Exception)
                {
                    // Rollback undoes this call's changes, and the exception is rethrown to the
                    // caller.
                    RollBackTransaction(transaction);
                    throw;
                }
            }
        }

        #region RepositoryTransaction

        /// <summary>
        /// Начать транзакцию
        /// </summary>
        private IObjectSpaceTransaction BeginTransaction()
        {
            // Returns null when no session is active. CommitTransaction and RollBackTransaction
            // then skip.
            return _eventLogRecordsModelRegistryLogWriter.SessionIsActive 
                ? _eventLogRecordsModelRegistryLogWriter.BeginTransaction() 
                : null;
        }

        /// <summary>
        /// Подтвердить транзакцию
        /// </summary>
        /// <param name="transaction">Транзакция</param>
        private void CommitTransaction(IObjectSpaceTransaction transaction)
        {
            // If the session ended while the action ran, the commit is skipped.
            if (!_eventLogRecordsModelRegistryLogWriter.SessionIsActive) return;

            try
            {
                transaction?.Commit();
            }
            catch (Exception exception)
            {
                // A DisconnectException during commit is swallowed, so the logging call succeeds.
                // Any other commit error is rethrown and makes TransactionAspect roll back.
                if (exception is not DisconnectException)
                    throw;
            }

        }

        /// <summary>
        /// Отменить транзакцию
        /// </summary>
        /// <param name="transaction">Транзакция</param>
        private void RollBackTransaction(IObjectSpaceTransaction transaction)
        {
            if (_eventLogRecordsModelRegistryLogWriter.SessionIsActive)
                transaction?.Rollback();
        }

        #endregion RepositoryTransaction

        private DateTime GetCurrentTime()
        {
            // Local time is used for every timestamp set through this method.
            return DateTime.Now;
        }

        /// <summary>
        /// Возвращает текущую группу записей
        /// </summary>
        /// <returns>Группа записей</returns>
        private IRecordsGroup GetCurrentRecordsGroup()
        {
            // The top of the stack, meaning the innermost open group.
            return _recordsGroupsStack.FirstOrDefault();
        }
        
        #endregion
    }
}
