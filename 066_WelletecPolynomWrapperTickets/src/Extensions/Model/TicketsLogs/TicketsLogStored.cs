/*
 * Wraps persisted tickets-log data as a model object. Its owning classification item and its
 * records are built from that data through the registry's factories. New records are not added to
 * the collection directly; AddRecord delegates their creation to the registry with this log as the
 * target.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using System;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsLogs
{
    /// <summary>
    /// Класс записанный в базу журнал заявок
    /// </summary>
    public class TicketsLogStored : ModelObject, ITicketsLogStored
    {
        private readonly ITicketsModelRegistry _registry;
        /// <summary>
        /// Passed by ref with Data.Records to EnsureStoredCollectionMember on each read of
        /// CompletedTicketRecords, and held only weakly.
        /// </summary>
        private WeakReference<IStoredCollectionMember<ITicketsLogRecord>> _completedTicketRecordsMember;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="data"> Данные модели </param>
        /// <param name="subscriptionsManager"> Менеджер подписок </param>
        /// <param name="registry"> Реестр модели </param>
        public TicketsLogStored(ITicketsLogData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) : base(data, subscriptionsManager, registry)
        {
            // Kept separately from the base class so that the ticket-specific registry members,
            // TicketsModelFactory, MembersFactory and CreateTicketsLogRecord, can be reached.
            _registry = registry;
        }

        /// <summary>
        /// Данные модели
        /// </summary>
        public new ITicketsLogData Data => (ITicketsLogData)base.Data;

        /// <inheritdoc cref="ITicketsLogStored.ClassificationItem"/>
        public IClassificationItem ClassificationItem => (IClassificationItem)_registry.TicketsModelFactory.Create(Data.ClassificationItem);

        /// <inheritdoc cref="ITicketsLogStored.CompletedTicketRecords"/>
        public IModelCollection<ITicketsLogRecord> CompletedTicketRecords => _registry.MembersFactory.EnsureStoredCollectionMember(ref _completedTicketRecordsMember,
                                                                                                                                    Data.Records,
                                                                                                                                    this,
                                                                                                                                    nameof(CompletedTicketRecords))
                                                                                                                                   .Collection;

        /// <inheritdoc cref="ITicketsLogStored.AddRecord(ITicket)"/>
        public void AddRecord(ITicket ticket)
        {
            // Nothing is returned here; the new record appears in CompletedTicketRecords only
            // through Data.Records, and TicketsLog sorts it by completion date when it reads that
            // collection.
            _registry.CreateTicketsLogRecord(this, ticket);
        }
    }
}
