/*
 * Declares the disposable registry for the event-log model. It exposes the factory, the tickets
 * registry, the log root and the members factory. It creates sessions, transactions and event
 * records under a given parent group, and looks up existing ones from their data objects. It also
 * covers log upkeep: clearing the log, listing session groups up to a bound day and finding
 * records by message text. Further members prefetch parents, query active and failed sessions, and
 * give display strings for transaction states.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    public interface IEventLogRecordsModelRegistry : IModelRegistry, IDisposable
    {
        IEventLogRecordsModelFactory ModelObjectsFactory { get; }

        ITicketsModelRegistry TicketsModelRegistry { get; }

        IEventLogRoot EventLogRoot { get; }

        /// <summary>
        /// The new modifier marks this member as hiding an inherited member of the same name. Which
        /// one a call reaches depends on the static type of the reference.
        /// </summary>
        new IModelCollection<ISessionRecordsGroup> AllSessionRecordsGroups { get; }

        bool SessionIsActive { get; }

        IMembersFactory MembersFactory { get; }

        ITransactionRecordsGroup CreateTransactionRecordsGroup(IRecordsGroup parent, DateTime openingDateTime,
            DateTime closingDateTime, TransactionResultTypes result);
        ISessionRecordsGroup CreateSessionRecordsGroup(IRecordsGroup parent, string moduleName, string machineName,
            int currentUserId, int sessionId, DateTime openingDateTime, DateTime closingDateTime, SessionResultTypes result);
        IEventRecord CreateEventRecord(IRecordsGroup parent, string message, DateTime dateTime, int loggedObjectId, 
            short loggedTypeId, EventRecordTypes type, Guid referenceId);
        void ClearLog();
        void PrefetchParents(IEnumerable<IEventRecord> eventRecords);
        IEnumerable<ISessionRecordsGroup> RequestFailedSessions();
        ISet<int> GetActiveSessions();
        /// <summary>
        /// Also declared with new, so a call through this interface gets a result typed as
        /// IObjectSpaceTransaction.
        /// </summary>
        new IObjectSpaceTransaction BeginTransaction();
        void Deploy();
        void Update();
        IEnumerable<IIdentificable> GetSessionRecordsGroupIdentifiers();
        IEventRecord GetEventRecord(IEventRecordData data);
        ISessionRecordsGroup GetSessionRecordsGroup(ISessionRecordsGroupData data);
        ITransactionRecordsGroup GetTransactionRecordsGroup(ITransactionRecordsGroupData data);
        IReadOnlyList<ISessionRecordsGroup> GetAllRecordsToDelete(DateTime clearingBoundDay);
        IEnumerable<IEventRecord> FindEventRecordsContainsMessage(string message);
        IEnumerable<IEventRecord> FindEventRecordsContainsMessage(string message, DateTime startDateTime,
            DateTime finishDateTime);
        string TransactionCommitedDisplayValue { get; }

        string TransactionRolledBackDisplayValue { get; }

        string TransactionOpenedDisplayValue { get; }

        IEventKindToMessagesMapper EventKindToMessagesMapper { get; }
    }
}
