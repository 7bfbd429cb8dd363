/*
 * Gives a classification item a transient tickets log whose data is looked up through the registry
 * rather than stored on the object. StoredLog and CompletedTicketRecords are calculated members
 * built by the registry's members factory; each receives a calculation delegate and a delegate
 * that returns the publishers it depends on. CompletedTicketRecords reads StoredLog, so it lists
 * both the StoredLog member and the stored collection as dependencies. The object also acts as a
 * publisher: it takes its ids from the registry's generator at construction, and it drops its
 * subscribers once a deletion event has been emitted.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsLogs
{
    /// <summary>
    /// Класс Журнал заявок
    /// </summary>
    public class TicketsLog : ITicketsLog
    {
        private readonly ITicketsModelRegistry _registry;
        /// <summary>
        /// Created on the first read of StoredLog via ??= and then reused, so both delegates are
        /// bound only once.
        /// </summary>
        private ICalculatedMember<ITicketsLogStored> _storedLog;
        /// <summary>
        /// Passed by ref to EnsureCalculatedCollectionMember on every read of
        /// CompletedTicketRecords, and held only weakly, unlike _storedLog.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<ITicketsLogRecord>> _completedTicketRecordsMember;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="owner"> Владелец журнала </param>
        /// <param name="subscriptionsManager"> Менеджер подписок </param>
        /// <param name="registry"> Реестр модели прикладной функциональности "Заявки" </param>
        public TicketsLog(IClassificationItem owner, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
        {
            Owner = owner;
            _registry = registry;
            SubscriptionsManager = subscriptionsManager;
            // The handler given here has an empty body, so events delivered to this publisher are
            // not acted on.
            EventProcessing = new EventProcessing(EventProcessingMethod);

            // A single generated id supplies both TypeId and ObjectId, using the "TicketsLog" type
            // key.
            var simpleId = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId("TicketsLog");

            TypeId = simpleId.TypeId;
            ObjectId = simpleId.Id;
        }

        /// <inheritdoc cref="ITicketsLog.Owner"/>
        public IClassificationItem Owner { get; }

        /// <inheritdoc/>
        public ITicketsLogStored StoredLog => (_storedLog ??= _registry.MembersFactory
                                                                       .CreateCalculatedMember(this, CalculateStoredLog,
                                                                                                 nameof(StoredLog),
                                                                                                 GetPublishersStoredLog)).Value;

        private ITicketsLogStored CalculateStoredLog()
        {
            // Can yield null when the owner has no stored log, which
            // CalculateCompletedTicketRecords handles.
            return _registry.GetTicketsLogStored(Owner);
        }

        private IList<IPublisher> GetPublishersStoredLog()
        {
            return _registry.GetPublishersTicketsLogStored(Owner);
        }

        /// <inheritdoc/>
        public IModelCollection<ITicketsLogRecord> CompletedTicketRecords => _registry.MembersFactory.EnsureCalculatedCollectionMember(ref _completedTicketRecordsMember,
                                                                                                                                     this,
                                                                                                                                     CalculateCompletedTicketRecords,
                                                                                                                                     GetPublishersCompletedTicketRecords,
                                                                                                                                     nameof(CompletedTicketRecords)).Collection;

        private IEnumerable<ITicketsLogRecord> CalculateCompletedTicketRecords()
        {
            // Without a stored log the collection is empty rather than null.
            if (StoredLog == null)
            {
                return [];
            }
            else
            {
                // Sorted ascending, so a record completed on day 5 and one completed on day 2 come
                // out day 2 first.
                return StoredLog.CompletedTicketRecords.OrderBy(record => record.TicketDateOfCompletion);
            }
        }

        private IList<IPublisher> GetPublishersCompletedTicketRecords()
        {
            // The proxy makes the collection depend on the StoredLog member itself, so a change of
            // stored log is noticed even when none existed before.
            var publishers = new List<IPublisher>
            {
                new MemberProxy(this, nameof(StoredLog))
            };

            // The stored collection can only be watched when a stored log exists, so the list
            // holds one or two publishers.
            if (StoredLog != null)
            {
                publishers.Add(StoredLog.CompletedTicketRecords);
            }

            return publishers;
        }

        #region ICoreObject

        /// <inheritdoc/>
        public int ObjectId { get; }

        /// <inheritdoc/>
        public short TypeId { get; }

        /// <inheritdoc/>
        public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;

        /// <inheritdoc/>
        public bool WriteAccess => true;

        #endregion

        #region IPublisher

        /// <inheritdoc/>
        public ISubscriptionsManager SubscriptionsManager { get; }

        /// <inheritdoc/>
        public EventProcessing EventProcessing { get; }

        private void EventProcessingMethod(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Polynom.Common.Subscriptions.Event @event)
        {
        }
        #endregion

        #region ISubscriptionMember

        /// <inheritdoc/>
        public IReadOnlyCollection<IPublisher> Publishers { get; set; }

        /// <inheritdoc/>
        public bool CanEmit { get => true; set { } }

        /// <inheritdoc/>
        public IEnumerable<ISubscriber> Subscribers { get; set; }

        /// <inheritdoc/>
        public void EmitEvent(Polynom.Common.Subscriptions.Event anEvent)
        {
            SubscriptionsManager?.EmitEvent(this, anEvent);

            // Subscribers are removed only after the deletion event has been emitted, so they
            // still receive it.
            if (anEvent is StateChangedEvent stateChangedEvent && stateChangedEvent.NewState == ObjectState.Deleted)
            {
                this.UnSubscribeAllSubscribers();
            }
        }

        #endregion
    }
}
