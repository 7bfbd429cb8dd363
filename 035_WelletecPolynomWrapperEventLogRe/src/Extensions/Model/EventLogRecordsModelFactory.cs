/*
 * Wraps core data objects of the event log in model objects and reuses them through a shared cache
 * keyed by object identity. Create is the general entry point: it first asks the tickets factory,
 * then replaces that result for the four event-log data kinds by calling the matching typed
 * method. Each typed method looks the data up in the cache and builds a new wrapper only when the
 * lookup yields null. Init must run before any typed method builds a wrapper, because each new
 * wrapper receives the registry held in _registry. FreeObjects clears the cache's hard references,
 * while Dispose disposes the cache itself.
 */
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.Deployment;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    /// <summary>
    /// Фабрика создания OM объектов в подсистеме Журнала Полинома
    /// </summary>
    public class EventLogRecordsModelFactory : IEventLogRecordsModelFactory
    {
        private readonly IObjectCache<CoreObjectIdentifier, IModelObject> _cache;
        private readonly ISubscriptionsManager _subscriptionsManager;
        private readonly ITicketsModelFactory _ticketsModelFactory;

        /// <summary>
        /// Not set by the constructor but through Init, because the registry is built after this
        /// factory and takes the factory as an argument. Until Init runs, this field is null.
        /// </summary>
        private IEventLogRecordsModelRegistry _registry;

        public EventLogRecordsModelFactory(ISubscriptionsManager subscriptionsManager, ITicketsModelFactory ticketsModelFactory,
            IObjectCache<CoreObjectIdentifier, IModelObject> cache)
        {
            _subscriptionsManager = subscriptionsManager;
            _ticketsModelFactory = ticketsModelFactory;
            _cache = cache;
        }

        /// <summary>
        /// Создает новый OM объект по объекту ядра
        /// </summary>
        /// <param name="coreObject">объект ядра</param>
        /// <returns>OM объект</returns>
        public IModelObject Create(ICoreObject coreObject)
        {
            // The tickets factory runs for every input. Its result is returned only when none of
            // the cases below match.
            var result = ((IModelObjectsFactory) _ticketsModelFactory).Create(coreObject);
            // Cases are tested top to bottom, so a data object that matches several interfaces
            // gets the wrapper of the first matching case.
            switch (coreObject)
            {
                case ITransactionRecordsGroupData transactionRecordsGroupData:
                    result = CreateTransactionRecordsGroup(transactionRecordsGroupData);
                    break;
                case ISessionRecordsGroupData sessionRecordsGroupData:
                    result = CreateSessionRecordsGroup(sessionRecordsGroupData);
                    break;
                case IEventRecordData eventRecordData:
                    result = CreateEventRecord(eventRecordData);
                    break;
                case IEventLogRootData eventLogRootData:
                    result = CreateEventLogRoot(eventLogRootData);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Освобождает закешированные объекты
        /// </summary>
        public void FreeObjects()
        {
            // Unlike Dispose, this leaves the cache object in place, so later Create calls still
            // go through it.
            _cache.ClearHardReferences();
        }

        public void Init(IEventLogRecordsModelRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Создает группу записей по транзакции
        /// </summary>
        /// <param name="data">объект ядра</param>
        /// <returns>группа записей по транзакции</returns>
        public ITransactionRecordsGroup CreateTransactionRecordsGroup(ITransactionRecordsGroupData data)
        {
            // The ?? operator short-circuits, so the lambda passed to Add builds a
            // TransactionRecordsGroup only when Get returns null for this data.
            return CommonModelFunctions.Get<ITransactionRecordsGroup>(data, _cache) ??
                   CommonModelFunctions.Add(data, () => new TransactionRecordsGroup(data, _registry, _subscriptionsManager), _cache);
        }

        /// <summary>
        /// Создает группу записей по сессии
        /// </summary>
        /// <param name="data">объект ядра</param>
        /// <returns>группа записей по сессии</returns>
        public ISessionRecordsGroup CreateSessionRecordsGroup(ISessionRecordsGroupData data)
        {
            return CommonModelFunctions.Get<ISessionRecordsGroup>(data, _cache) ??
                   CommonModelFunctions.Add(data, () => new SessionRecordsGroup(data, _registry, _subscriptionsManager), _cache);
        }

        /// <summary>
        /// Создает запись в журнал
        /// </summary>
        /// <param name="data">объект ядра</param>
        /// <returns>запись в журнал</returns>
        public IEventRecord CreateEventRecord(IEventRecordData data)
        {
            return CommonModelFunctions.Get<IEventRecord>(data, _cache) ??
                   CommonModelFunctions.Add(data, () => new EventRecord(data, _registry, _subscriptionsManager), _cache);
        }

        /// <summary>
        /// Создает корневой элемент журнала
        /// </summary>
        /// <param name="data">объект ядра</param>
        /// <returns>корневой элемент журнала</returns>
        public IEventLogRoot CreateEventLogRoot(IEventLogRootData data)
        {
            // The registry's EventLogRoot property calls this method on every read, so each read
            // goes through this cache lookup before any new root is built.
            return CommonModelFunctions.Get<IEventLogRoot>(data, _cache) ??
                   CommonModelFunctions.Add(data, () => new EventLogRoot(data, _registry, _subscriptionsManager), _cache);
        }

        /// <summary>
        /// Освобождает ресурсы
        /// </summary>
        public void Dispose()
        {
            // The null-conditional operator skips disposal when no cache was supplied. The
            // registry's Dispose reaches this method through its ModelObjectsFactory property.
            _cache?.Dispose();
        }
    }
}
