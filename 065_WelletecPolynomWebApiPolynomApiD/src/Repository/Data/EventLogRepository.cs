/*
 * Exposes the server's event log to the web data service. It reads and updates the log root's
 * settings and fetches session groups, transaction groups and event records, either by identifier
 * or as the children of a parent group. Every public method wraps its work in Run with the
 * caller's cancellation token and reads through the shared Session; writes go through Transaction.
 * Map converts API objects to web models, and then the icon code, icon colour and, for event
 * records, a display name are set from the record's type or result. MapEventRecord is the single
 * place that shapes event records, used both for a single lookup and for child lists.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.Data.Icons;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Microsoft.Extensions.Logging;
using IEventLogRoot = Welletec.Polynom.Api.IEventLogRoot;
using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType;
using IIdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using M = Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>
    /// Репозиторий EventLog
    /// </summary>
    public class EventLogRepository : Repository, IEventLogDataService
    {
        /// <summary>
        /// Логгер
        /// </summary>
        public ILogger<EventLogRepository> Logger { get; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public EventLogRepository(ILogger<EventLogRepository> logger,
            IPolynomApiMapper mapper,
            ISession session) : base(mapper, session)
        {
            // Only Clear writes to Logger; the other methods pass failures on without logging
            // here.
            Logger = logger;
        }

        /// <summary>
        /// Adapts the web identifier to the base CreateIdentifier overload by casting the TypeId
        /// enum to its int value; every lookup by identifier below goes through this.
        /// </summary>
        private ApiObjectIdentifier CreateIdentifier(IIdentifiableObject identifier) => CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId);

        /// <inheritdoc />
        public Task<M.IEventLogRoot> Root(CancellationToken cancellationToken)
        {
            // Root and Settings read the same EventLogRoot object and differ only in the target
            // model Map builds from it.
            return Run(() =>
            {
                var apiRoot = Session.Objects.EventLogRoot;
                return (M.IEventLogRoot)Map<IEventLogRoot, EventLogRoot>(apiRoot);
            }, cancellationToken);
        }
        
        /// <inheritdoc />
        public Task<M.IEventLogSettings> Settings(CancellationToken cancellationToken)
        {
            return Run(() =>
            {
                var apiRoot = Session.Objects.EventLogRoot;
                return (M.IEventLogSettings)Map<IEventLogRoot, EventLogSettings>(apiRoot);
            }, cancellationToken);
        }
        
        /// <inheritdoc />
        public Task<M.IEventLogSettings> UpdateSettings(M.IEventLogSettings request, CancellationToken cancellationToken)
        {
            return Run(() =>
            {
                // The root is fetched once, and the same instance is changed inside the
                // transaction and mapped afterwards, so the returned settings carry the values
                // just written.
                var apiRoot = Session.Objects.EventLogRoot;
                
                // Each setting in the request is nullable, and only those with a value are
                // assigned, so a request with all four null opens a transaction that changes
                // nothing and returns the current settings.
                Transaction(Session, () =>
                {
                    if (request.IsLoggingEnabledGlobal.HasValue)
                    {
                        apiRoot.IsLoggingEnabledGlobal = request.IsLoggingEnabledGlobal.Value;
                    }

                    if (request.IsLoggingEnabled.HasValue)
                    {
                        apiRoot.IsLoggingEnabled = request.IsLoggingEnabled.Value;
                    }

                    if (request.IsAutoClearEnabled.HasValue)
                    {
                        apiRoot.IsAutoClearEnabled = request.IsAutoClearEnabled.Value;
                    }

                    if (request.AutoClearHistoryStorageTimeInDays.HasValue)
                    {
                        apiRoot.AutoClearHistoryStorageTimeInDays =
                            request.AutoClearHistoryStorageTimeInDays.Value;
                    }
                });


                // Mapping happens after Transaction returns, so the response is built from the
                // root after the changes, not from the request.
                return (M.IEventLogSettings)Map<IEventLogRoot, EventLogSettings>(apiRoot);
            }, cancellationToken);
        }

        /// <inheritdoc />
        public Task<M.ISessionRecordsGroup> GetSessionRecordGroup(IIdentifiableObject identifier,
            CancellationToken cancellationToken)
        {
            return Run(() =>
            {
                var apiSessionRecordsGroup = Session.Objects.Get<ISessionRecordsGroup>(CreateIdentifier(identifier));
                var sessionRecordGroup = Map<ISessionRecordsGroup, SessionRecordsGroup>(apiSessionRecordsGroup);

                // The icon code comes from the group's type, while the colour is picked by session
                // result; a result outside the three listed cases keeps whatever colour Map
                // produced.
                sessionRecordGroup.IconCode = IconTools.GetIconCode(sessionRecordGroup.TypeId);
                switch (apiSessionRecordsGroup.SessionResult)
                {
                    case SessionRecordsGroupResult.Closed:
                        sessionRecordGroup.IconColor = 0x388E3C;
                        break;
                    case SessionRecordsGroupResult.Failed:
                        sessionRecordGroup.IconColor = 0xF44336;
                        break;
                    case SessionRecordsGroupResult.Opened:
                        sessionRecordGroup.IconColor = 0xBDBDBD;
                        break;
                }

                return (M.ISessionRecordsGroup)sessionRecordGroup;
            }, cancellationToken);
        }

        /// <inheritdoc />
        public Task<M.ITransactionRecordsGroup> GetTransactionRecordGroup(IIdentifiableObject identifier,
            CancellationToken cancellationToken)
        {
            return Run(() =>
            {
                var apiTransactionRecordsGroup =
                    Session.Objects.Get<ITransactionRecordsGroup>(CreateIdentifier(identifier));
                var transactionRecordGroup =
                    Map<ITransactionRecordsGroup, TransactionRecordsGroup>(apiTransactionRecordsGroup);

                transactionRecordGroup.IconCode = IconTools.GetIconCode(transactionRecordGroup.TypeId);
                // A rolled-back group replaces the type-based icon code set just above with a
                // fixed code and gets a fixed colour; any other result keeps the type-based code
                // and the mapped colour.
                if (apiTransactionRecordsGroup.TransactionResult == TransactionRecordsGroupResult.RolledBack)
                {
                    transactionRecordGroup.IconCode = 0xE20C;
                    transactionRecordGroup.IconColor = 0xFFC107;
                }

                return (M.ITransactionRecordsGroup)transactionRecordGroup;
            }, cancellationToken);
        }

        /// <summary>
        /// Builds the web event record and sets its display name and icon. An error type takes
        /// precedence over a rolled-back result, so a record of type Error whose result is
        /// RolledBack is named "Ошибка" with the error icon, not "Отменено". Records that are
        /// neither are named "Выполнено" and take their icon code from the mapper.
        /// </summary>
        private EventRecord MapEventRecord(IEventRecord apiEventRecord)
        {
            var eventRecord = Map<IEventRecord, EventRecord>(apiEventRecord);

            if (apiEventRecord.Type == EventRecordType.Error)
            {
                eventRecord.Name = "Ошибка";
                eventRecord.IconCode = 0xF6C6;
                eventRecord.IconColor = 0xF44336;
            }
            else if (apiEventRecord.Result == TransactionRecordsGroupResult.RolledBack)
            {
                eventRecord.Name = "Отменено";
                eventRecord.IconCode = 0xE20C;
                eventRecord.IconColor = 0xFFC107;
            }
            else
            {
                eventRecord.Name = "Выполнено";
                eventRecord.IconCode = Mapper.MapIconCode(apiEventRecord);
            }

            // The reference and the logged object are optional; each is mapped only when present,
            // and its Name and IconCode are then set explicitly from the API object after Map.
            if (apiEventRecord.Reference != null)
            {
                eventRecord.Reference =
                    Mapper.Map<IReference, LoggedObject>(apiEventRecord.Reference);
                eventRecord.Reference.Name = apiEventRecord.Reference.Name;
                eventRecord.Reference.IconCode = Mapper.MapIconCode(apiEventRecord.Reference);
            }

            if (apiEventRecord.LoggedObject != null)
            {
                eventRecord.LoggedObject =
                    Mapper.Map<IApiObject, LoggedObject>(apiEventRecord.LoggedObject);

                // A logged user is named by DisplayName; any other logged object falls back to the
                // GetName extension.
                if (apiEventRecord.LoggedObject is IUser apiLoggedUser)
                {
                    eventRecord.LoggedObject.Name = apiLoggedUser.DisplayName;
                }
                else
                {
                    eventRecord.LoggedObject.Name = apiEventRecord.LoggedObject.GetName();
                }

                eventRecord.LoggedObject.IconCode = Mapper.MapIconCode(apiEventRecord.LoggedObject);
            }

            return eventRecord;
        }

        /// <inheritdoc />
        public Task<M.IEventRecord> GetEventRecord(IIdentifiableObject identifier, CancellationToken cancellationToken)
        {
            return Run(() =>
            {
                var apiEventRecord = Session.Objects.Get<IEventRecord>(CreateIdentifier(identifier));
                return (M.IEventRecord)MapEventRecord(apiEventRecord);
            }, cancellationToken);
        }

        /// <inheritdoc />
        public Task<List<M.ISessionRecordsGroup>> SessionRecords(CancellationToken cancellationToken)
        {
            // Groups here go through plain Map, so list items do not get the icon code and colour
            // that GetSessionRecordGroup assigns.
            return Run(() =>
            {
                var apiEventLog = Session.Objects.EventLogRoot;
                var result = new List<M.ISessionRecordsGroup>();
                foreach (var sessionRecordGroup in apiEventLog.SessionRecordsGroups)
                {
                    result.Add(Map<ISessionRecordsGroup, SessionRecordsGroup>(sessionRecordGroup));
                }

                return result;
            }, cancellationToken);
        }

        /// <inheritdoc />
        public Task<List<M.ITransactionRecordsGroup>> TransactionRecords(IIdentifiableObject parent, CancellationToken cancellationToken)
        {
            return Run(() =>
            {
                IApiReadOnlyCollection<ITransactionRecordsGroup> transactionRecords = null;
                // Transaction groups can be children of a session group or of another transaction
                // group; a parent of any other type leaves the collection null, and the method
                // returns an empty list.
                switch (parent.TypeId)
                {
                    case IdentifiableObjectType.TransactionRecordsGroup:
                    {
                        var apiTransactionRecordGroup = 
                            Session.Objects.Get<ITransactionRecordsGroup>(CreateIdentifier(parent));
                        transactionRecords = apiTransactionRecordGroup.TransactionRecordsGroups;

                        break;
                    }
                    case IdentifiableObjectType.SessionRecordsGroup:
                    {
                        var apiSessionRecordGroup = Session.Objects.Get<ISessionRecordsGroup>(CreateIdentifier(parent));
                        transactionRecords = apiSessionRecordGroup.TransactionRecordsGroups;
                        break;
                    }
                }

                if (transactionRecords == null)
                {
                    return new List<M.ITransactionRecordsGroup>();
                }

                var result = new List<M.ITransactionRecordsGroup>();
                foreach (var transactionRecordsGroup in transactionRecords)
                {
                    // As in SessionRecords, items are mapped without the rolled-back icon override
                    // of GetTransactionRecordGroup.
                    result.Add(Map<ITransactionRecordsGroup, TransactionRecordsGroup>(transactionRecordsGroup));
                }

                return result;
            }, cancellationToken);

        }
        
        /// <inheritdoc />
        public Task<List<M.IEventRecord>> EventRecords(IIdentifiableObject parent, CancellationToken cancellationToken)
        {
            return Run(() =>
            {
                IApiReadOnlyCollection<IEventRecord> eventRecords = null;
                // Uses the same parent dispatch as TransactionRecords: only transaction and
                // session groups hold event records, and any other parent type gives an empty
                // list.
                switch (parent.TypeId)
                {
                    case IdentifiableObjectType.TransactionRecordsGroup:
                    {
                        var apiTransactionRecordGroup =
                            Session.Objects.Get<ITransactionRecordsGroup>(CreateIdentifier(parent));
                        eventRecords = apiTransactionRecordGroup.EventRecords;

                        break;
                    }
                    case IdentifiableObjectType.SessionRecordsGroup:
                    {
                        var apiSessionRecordGroup = Session.Objects.Get<ISessionRecordsGroup>(CreateIdentifier(parent));
                        eventRecords = apiSessionRecordGroup.EventRecords;
                        break;
                    }
                }

                if (eventRecords == null)
                {
                    return new List<M.IEventRecord>();
                }

                var result = new List<M.IEventRecord>();
                foreach (var eventRecordsGroup in eventRecords)
                {
                    // Unlike the group lists, each event record goes through MapEventRecord, so
                    // list items carry the same name, icon and linked objects that GetEventRecord
                    // returns.
                    result.Add(MapEventRecord(eventRecordsGroup));
                }

                return result;
            }, cancellationToken);
        }

        /// <inheritdoc />
        public async Task Clear(CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                // A failure is logged with its exception first; then the exception returned by
                // HandleException is thrown in place of the original, and that is what the
                // caller's task faults with.
                try
                {
                    Session.Objects.EventLogRoot.ClearLog();
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, ex.Message);
                    
                    throw HandleException(ex);
                }

            }, cancellationToken);
        }
    }
}
