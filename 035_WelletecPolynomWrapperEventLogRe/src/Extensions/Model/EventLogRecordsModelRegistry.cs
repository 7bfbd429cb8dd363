using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.Deployment;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    /// <summary>
    /// Реестр OM объектов подсистемы Журналы событий в Полиноме
    /// </summary>
    public class EventLogRecordsModelRegistry : ModelRegistry, IEventLogRecordsModelRegistry
    {
        /// <summary>
        /// Held weakly so the cached collection member can be collected when nothing else uses it;
        /// EnsureStoredCollectionMember rebuilds it on the next access.
        /// </summary>
        private WeakReference<IStoredCollectionMember<ISessionRecordsGroup>> _allSessionRecordsGroupsMember;

        private EventLogRecordsModelRegistry(
            IEventLogRecordsModelFactory modelObjectsFactory,
            ITicketsModelRegistry ticketsModelRegistry,
            ICoreObjectManager objectManager,
            IMembersFactory membersFactory,
            IEventKindToMessagesMapper eventKindToMessagesMapper) : base(modelObjectsFactory, objectManager)
        {
            MembersFactory = membersFactory;
            ModelObjectsFactory = modelObjectsFactory;
            TicketsModelRegistry = ticketsModelRegistry;
            EventKindToMessagesMapper = eventKindToMessagesMapper;
        }

        /// <summary>
        /// Фабрика OM объектов подсистемы Журналы событий в Полиноме
        /// </summary>
        public IEventLogRecordsModelFactory ModelObjectsFactory { get; }

        /// <summary>
        /// Реестр OM объектов подсистемы Tickets
        /// </summary>
        public ITicketsModelRegistry TicketsModelRegistry { get; }

        /// <summary>
        /// Корневой элемент журнала
        /// </summary>
        public IEventLogRoot EventLogRoot => ModelObjectsFactory.CreateEventLogRoot(_objectManager.Instance<EventLogRootData>());

        /// <summary>
        /// Коллекция сессий
        /// </summary>
        public IModelCollection<ISessionRecordsGroup> AllSessionRecordsGroups
        {
            get =>
                MembersFactory
                    .EnsureStoredCollectionMember(
                        ref _allSessionRecordsGroupsMember,
                        _objectManager.AllInstances<ISessionRecordsGroupData>(),
                        this).Collection;
        }

        /// <summary>
        /// Определяет, является ли открытая сессия активной
        /// </summary>
        public bool SessionIsActive => _objectManager.ObjectSpace().IsActive;

        /// <summary>
        /// Фабрика для создания различного акцессоров OM-объектов
        /// </summary>
        public IMembersFactory MembersFactory { get; }

        /// <summary>
        /// Создает группу записей по транзакции
        /// </summary>
        /// <param name="parent">группа записей, содержащая текущую группу записей</param>
        /// <param name="openingDateTime">дата и время открытия</param>
        /// <param name="closingDateTime">дата и время закрытия</param>
        /// <param name="result">результат транзакции</param>
        /// <returns>группа записей по транзакции</returns>
        public ITransactionRecordsGroup CreateTransactionRecordsGroup(
            IRecordsGroup parent,
            DateTime openingDateTime,
            DateTime closingDateTime,
            TransactionResultTypes result)
        {
            // The core object is created first and then wrapped, so every property below is
            // written through the model object rather than the raw data.
            var transactionRecordsGroupData = _objectManager.Create<TransactionRecordsGroupData>();
            var transactionRecordsGroup = ModelObjectsFactory.CreateTransactionRecordsGroup(transactionRecordsGroupData);
            transactionRecordsGroup.Parent = parent;
            transactionRecordsGroup.OpeningDateTime = openingDateTime;
            transactionRecordsGroup.ClosingDateTime = closingDateTime;
            transactionRecordsGroup.TransactionResult = result;

            return transactionRecordsGroup;
        }

        /// <summary>
        /// Создает группу записей по сессии
        /// </summary>
        /// <param name="parent">группа записей, содержащая текущую группу записей</param>
        /// <param name="moduleName">имя модуля</param>
        /// <param name="machineName">имя машины</param>
        /// <param name="currentUserId">идентификатор текущего пользователя</param>
        /// <param name="sessionId">идентификатор сессии</param>
        /// <param name="openingDateTime">дата и время открытия</param>
        /// <param name="closingDateTime">дата и время закрытия</param>
        /// <param name="result">результат сессии</param>
        /// <returns>группа записей по сессии</returns>
        public ISessionRecordsGroup CreateSessionRecordsGroup(
            IRecordsGroup parent,
            string moduleName,
            string machineName,
            int currentUserId,
            int sessionId,
            DateTime openingDateTime,
            DateTime closingDateTime,
            SessionResultTypes result)
        {
            // Closing time and result are taken as given; an open session is expected to pass
            // SessionResultTypes.Opened, which ClearLog and the cleanup queries use to skip it.
            var sessionRecordsGroupData = _objectManager.Create<SessionRecordsGroupData>();
            var sessionRecordsGroup = ModelObjectsFactory.CreateSessionRecordsGroup(sessionRecordsGroupData);
            sessionRecordsGroup.Parent = parent;
            sessionRecordsGroup.ModuleName = moduleName;
            sessionRecordsGroup.MachineName = machineName;
            sessionRecordsGroup.OpeningDateTime = openingDateTime;
            sessionRecordsGroup.ClosingDateTime = closingDateTime;
            sessionRecordsGroup.SessionResult = result;
            sessionRecordsGroup.CurrentUserId = currentUserId;
            sessionRecordsGroup.SessionId = sessionId;

            return sessionRecordsGroup;
        }

        /// <summary>
        /// Создает запись в журнал
        /// </summary>
        /// <param name="parent">группа записи</param>
        /// <param name="message">сообщение в журнале для записи</param>
        /// <param name="dateTime">дата и время записи</param>
        /// <param name="loggedObjectId">идентификатор записи (объект ядра)</param>
        /// <param name="loggedTypeId">класс записи (объект ядра)</param>
        /// <param name="type">тип записи в журнале</param>
        /// <param name="referenceId">идентификатор ссылки на запись</param>
        /// <returns>запись в журнал</returns>
        public IEventRecord CreateEventRecord(
            IRecordsGroup parent,
            string message,
            DateTime dateTime,
            int loggedObjectId,
            short loggedTypeId,
            EventRecordTypes type,
            Guid referenceId)
        {
            var data = _objectManager.Create<EventRecordData>();
            var record = ModelObjectsFactory.CreateEventRecord(data);
            record.RecordsGroup = parent;
            record.Message = message;
            record.DateTime = dateTime;
            record.LoggedObjectId = loggedObjectId;
            record.LoggedTypeId = loggedTypeId;
            record.Type = type;
            record.ReferenceId = referenceId;

            return record;
        }

        /// <summary>
        /// Очищает журнал
        /// </summary>
        public void ClearLog()
        {
            using IObjectSpaceTransaction transaction = _objectManager.ObjectSpace().BeginTransaction();

            try
            {
                // ToList takes a snapshot, because deleting items while enumerating the live
                // collection would change it underneath the loop.
                foreach (ISessionRecordsGroup sessionRecord in AllSessionRecordsGroups.ToList())
                {
                    // Open sessions are kept so that a running session never loses its group.
                    if (sessionRecord.SessionResult != SessionResultTypes.Opened)
                    {
                        sessionRecord.Delete();
                    }
                }

                // All deletions commit together; any failure rolls back every one of them and
                // rethrows.
                transaction.Commit();
            }
            catch (Exception)
            {
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Подтягивает родительские объекты записей в журнал
        /// </summary>
        /// <param name="eventRecords">коллекция записей в журнал</param>
        public void PrefetchParents(IEnumerable<IEventRecord> eventRecords)
        {
            // Loads the parent group of every record in one batch instead of one fetch per record.
            var recordsDatas = eventRecords.Select(record => record.Data).ToArray();
            _objectManager.FetchRoleObjects(recordsDatas, EventRecordData.RoleRecordsGroup);

            var groups = new HashSet<TimedRecordsGroupData>(recordsDatas.Select((record, _) => record.RecordsGroup as TimedRecordsGroupData));
            groups.Remove(null);

            // Walks up the hierarchy one level per pass, fetching all parents of the current level
            // at once; it stops when no level has a timed group parent, such as at the root.
            while(groups.Any())
            {
                var setToProcess = groups;

                _objectManager.FetchRoleObjects(setToProcess, TimedRecordsGroupData.RoleParent);

                groups = new HashSet<TimedRecordsGroupData>(
                    setToProcess
                        .Select((group, _) => group.Parent as TimedRecordsGroupData)
                        .Where(group => group is not null)
                        .Distinct());

                groups.Remove(null);
            }
        }

        /// <summary>
        /// Запрос сессий, которые не закрылись при прошлом использовании продукта
        /// </summary>
        public IEnumerable<ISessionRecordsGroup> RequestFailedSessions()
        {
            // A session counts as failed when it opened more than five minutes ago and its closing
            // time is still DateTime.MinValue, meaning it was never closed; the margin keeps
            // sessions that have just started out of the result.
            var query = _objectManager.CreateSearchQuery(SessionRecordsGroupData.RunTimeClass());
            query
                .Where(typeof(SessionRecordsGroupData), nameof(ISessionRecordsGroupData.OpeningDateTime),
                    Engine.Common.Search.ComparisonMethod.Less,
                    DateTime.Now - TimeSpan.FromMinutes(5))
                .Where(typeof(SessionRecordsGroupData), nameof(ISessionRecordsGroupData.ClosingDateTime),
                    Engine.Common.Search.ComparisonMethod.Equal, DateTime.MinValue);

            // The Select is lazy, so model objects are created only as the caller enumerates the
            // result.
            return query
                .Execute<SessionRecordsGroupData>(Engine.DataLayer.DataObjectLoadType.WithPropertiesWithoutCollections)
                .Select(data => ModelObjectsFactory.CreateSessionRecordsGroup(data));
        }

        /// <summary>
        /// Возвращает id активных сессий
        /// </summary>
        public ISet<int> GetActiveSessions()
        {
            return ConcurrencyManagerFactory.GetActiveSessions(_objectManager.ObjectSpace().ConcurrencyManager);
        }

        /// <summary>
        /// Создает и возвращает объект транзакции реестра Журналов событий на Полиноме
        /// </summary>
        /// <returns>Объект транзакции</returns>
        public IObjectSpaceTransaction BeginTransaction()
        {
            return _objectManager.ObjectSpace().BeginTransaction();
        }

        /// <summary>
        /// Производит развёртывание подсистемы
        /// </summary>
        public void Deploy()
        {
            EventLogRecordsDeployer.Deploy(this, _objectManager.AccessControlManager);
        }

        /// <summary>
        /// Дополняет все открытые группы записей новыми событиями (корневой элемент журнала, сессии, транзакции)
        /// </summary>
        public void Update()
        {
            // The root is refreshed before its Update so it sees changes made by other sessions.
            _objectManager.Refresh(EventLogRoot.Data);
            EventLogRoot.Update();

            // Only groups already fetched into this object space are considered; groups not loaded
            // here are not refreshed.
            foreach (SessionRecordsGroupData sessionRecordsGroupData in _objectManager
                                                                        .GetFetchedObjects(SessionRecordsGroupData.RunTimeClass(),
                                                                            DataObjectLoadType.WithProperties)
                                                                        .Cast<SessionRecordsGroupData>()
                                                                        .Where(data => data.SessionResult == SessionResultTypes.Opened))
            {
                ISessionRecordsGroup session = ModelObjectsFactory.CreateSessionRecordsGroup(sessionRecordsGroupData);
                _objectManager.Refresh(sessionRecordsGroupData);
                session.Update();
            }

            // A transaction whose result is still Undefined is treated as open and refreshed.
            foreach (TransactionRecordsGroupData transactionRecordsGroupData in _objectManager
                                                                                .GetFetchedObjects(TransactionRecordsGroupData.RunTimeClass(),
                                                                                    DataObjectLoadType.WithProperties)
                                                                                .Cast<TransactionRecordsGroupData>()
                                                                                .Where(data => data.TransactionResult ==
                                                                                    TransactionResultTypes.Undefined))
            {
                ITransactionRecordsGroup transaction = ModelObjectsFactory.CreateTransactionRecordsGroup(transactionRecordsGroupData);
                _objectManager.Refresh(transactionRecordsGroupData);
                transaction.Update();
            }
        }

        /// <summary>
        /// Возвращает идентификаторы сеансов
        /// </summary>
        public IEnumerable<IIdentificable> GetSessionRecordsGroupIdentifiers()
        {
            // Newest sessions come first.
            return _objectManager
                .GetObjects<SessionRecordsGroupData>(DataObjectLoadType.WithPropertiesWithoutCollections)
                .OrderByDescending(t => t.OpeningDateTime);
        }

        /// <summary>
        /// Создает и возвращает OM-запись журнала событий по умолчанию для указанных входных параметров
        /// </summary>
        public IEventRecord GetEventRecord(IEventRecordData data)
        {
            return ModelObjectsFactory.CreateEventRecord(data);
        }

        /// <summary>
        /// Создает и возвращает OM-контейнер записей сессии по умолчанию для указанных входных параметров
        /// </summary>
        public ISessionRecordsGroup GetSessionRecordsGroup(ISessionRecordsGroupData data)
        {
            return ModelObjectsFactory.CreateSessionRecordsGroup(data);
        }

        /// <summary>
        /// Создает и возвращает OM-контейнер записей транзакции по умолчанию для указанных входных параметров
        /// </summary>
        public ITransactionRecordsGroup GetTransactionRecordsGroup(ITransactionRecordsGroupData data)
        {
            return ModelObjectsFactory.CreateTransactionRecordsGroup(data);
        }

        /// <summary>
        /// Возвращает список сессий, записи журнала которых необходимо очистить.
        /// </summary>
        /// <param name="clearingBoundDay">Граничный день очистки записей журнала</param>
        /// <returns>Список сессий, записи которых необходимо очистить.</returns>
        public IReadOnlyList<ISessionRecordsGroup> GetAllRecordsToDelete(DateTime clearingBoundDay)
        {
            // Sessions with no closing date are skipped, and so are those closed on or after the
            // bound day; open sessions are also filtered out in memory after the query.
            return _objectManager
                .Select(typeof(SessionRecordsGroupData))
                .Where(typeof(SessionRecordsGroupData), nameof(ISessionRecordsGroupData.ClosingDateTime),
                    Engine.Common.Search.ComparisonMethod.Skip, null)
                .Where(typeof(SessionRecordsGroupData), nameof(ISessionRecordsGroupData.ClosingDateTime),
                    Engine.Common.Search.ComparisonMethod.Less, clearingBoundDay)
                .Execute<SessionRecordsGroupData>(Engine.DataLayer.DataObjectLoadType.WithPropertiesWithoutCollections)
                .Where(t => t.SessionResult != SessionResultTypes.Opened)
                .Select(t => ModelObjectsFactory.CreateSessionRecordsGroup(t))
                .ToList();
        }

        /// <summary>
        /// Производит поиск записей в журнале по строке сообщения
        /// </summary>
        /// <param name="message">часть сообщения для поиска в журнале</param>
        /// <returns>коллекция из найденных записей журнала</returns>
        public IEnumerable<IEventRecord> FindEventRecordsContainsMessage(string message)
        {
            var query = _objectManager.CreateSearchQuery(EventRecordData.RunTimeClass());
            // Wildcards are added here, so the message is a substring; a message already
            // containing % or _ may match more than the literal text.
            query.Where(typeof(EventRecordData), nameof(IEventRecordData.Message), Engine.Common.Search.ComparisonMethod.Contains, "%" + message + "%");

            return query
                .Execute<EventRecordData>(Engine.DataLayer.DataObjectLoadType.WithPropertiesWithoutCollections)
                .Select(data => ModelObjectsFactory.CreateEventRecord(data));
        }

        /// <summary>
        /// Производит поиск записей в журнале по строке сообщения между указанными датами
        /// </summary>
        /// <param name="message">часть сообщения для поиска в журнале</param>
        /// <param name="startDateTime">Начальная дата</param>
        /// <param name="finishDateTime">Конечная дата</param>
        /// <returns>коллекция из найденных записей журнала</returns>
        public IEnumerable<IEventRecord> FindEventRecordsContainsMessage(
            string message,
            DateTime startDateTime,
            DateTime finishDateTime)
        {
            var query = _objectManager.CreateSearchQuery(EventRecordData.RunTimeClass());
            // Both date bounds are inclusive.
            query.Where(typeof(EventRecordData), nameof(IEventRecordData.Message),
                    Engine.Common.Search.ComparisonMethod.Contains,
                    "%" + message + "%")
                .Where(typeof(EventRecordData), nameof(IEventRecordData.DateTime),
                    Engine.Common.Search.ComparisonMethod.GreaterThanOrEqual, startDateTime)
                .Where(typeof(EventRecordData), nameof(IEventRecordData.DateTime),
                    Engine.Common.Search.ComparisonMethod.LessThanOrEqual, finishDateTime);

            return query
                .Execute<EventRecordData>(Engine.DataLayer.DataObjectLoadType.WithPropertiesWithoutCollections)
                .Select(data => ModelObjectsFactory.CreateEventRecord(data));
        }

        /// <summary>
        /// Строковое представление операции фиксации транзакции
        /// </summary>
        public string TransactionCommitedDisplayValue => StringResources.TransactionCommitedDisplayValue;

        /// <summary>
        /// Строковое представление операции откатывания транзакции
        /// </summary>
        public string TransactionRolledBackDisplayValue => StringResources.TransactionRolledBackDisplayValue;

        /// <summary>
        /// Строковое представление открытия транзакции
        /// </summary>
        public string TransactionOpenedDisplayValue => StringResources.TransactionOpenedDisplayValue;

        /// <summary>
        /// Создает экземпляр реестра OM объектов подсистемы Журналы событий в Полиноме
        /// </summary>
        /// <param name="objectSpace">Объектное пространство</param>
        /// <param name="ticketsModelRegistry">Реестр OM объектов подсистемы Tickets</param>
        /// <returns>Экземпляр реестра OM объектов подсистемы Журналы событий в Полиноме</returns>
        public static IEventLogRecordsModelRegistry Create(IObjectSpace objectSpace, ITicketsModelRegistry ticketsModelRegistry)
        {
            // The factory and the members factory need the registry, and the registry needs them,
            // so both are built first and linked with Init once the registry exists.
            ISubscriptionsManager subscriptionsManager = objectSpace.SubscriptionsManager;
            IObjectCache<CoreObjectIdentifier, IModelObject> cache = new ObjectCache<CoreObjectIdentifier, IModelObject>();
            IMembersFactory membersFactory = new MembersFactory(subscriptionsManager);
            var factory = new EventLogRecordsModelFactory(
                subscriptionsManager,
                ticketsModelRegistry.TicketsModelFactory,
                cache);

            ICoreObjectManager objectManager = objectSpace.CoreObjectManager;
            IEventKindToMessagesMapper eventKindToMessagesMapper = new EventKindToMessagesMapper();
            var registry = new EventLogRecordsModelRegistry(
                factory,
                ticketsModelRegistry,
                objectManager,
                membersFactory,
                eventKindToMessagesMapper);

            factory.Init(registry);
            membersFactory.Init(registry);

            return registry;
        }

        /// <summary>
        /// Преобразователь идентификатора вида записи журнала в строку
        /// </summary>
        public IEventKindToMessagesMapper EventKindToMessagesMapper { get; }

        /// <summary>
        /// Освобождает ресурсы
        /// </summary>
        public void Dispose()
        {
            // Disposes the tickets registry as well, so the tickets registry passed to Create must
            // not be disposed separately.
            ModelObjectsFactory?.Dispose();
            TicketsModelRegistry?.Dispose();
        }
    }
}
