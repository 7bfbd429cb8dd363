/*
 * Exposes the property owners of a model collection as owners-table rows and relays the
 * collection's events to its own subscribers. The constructor subscribes this source to the
 * collection returned by the supplied function at normal priority. Each event that then arrives
 * goes through OnEventProcessing, which emits it again through the subscriptions manager with this
 * source as the publisher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.RowSource
{
    public class OwnersTableMemberRowSource : IOwnersTableRowSource
    {
        private readonly Func<IModelCollection<IModelObject>> _getCollectionFunc;

        /// <summary>
        /// Takes its concepts from the appointer's GetPredefinedConcepts and passes them to the
        /// other constructor.
        /// </summary>
        public OwnersTableMemberRowSource(ISubscriptionsManager subscriptionsManager, IConceptAppointer conceptAppointer,
            Func<IModelCollection<IModelObject>> getCollectionFunc)
            : this(subscriptionsManager,
                conceptAppointer.GetPredefinedConcepts(),
                getCollectionFunc)
        {
        }

        public bool CanEmit { get; set; } = true;

        public OwnersTableMemberRowSource(ISubscriptionsManager subscriptionsManager, IList<IConcept> concepts,
            Func<IModelCollection<IModelObject>> getCollectionFunc)
        {
            SubscriptionsManager = subscriptionsManager;
            _getCollectionFunc = getCollectionFunc;
            PredefinedConcepts = concepts;

            EventProcessing = OnEventProcessing;
            this.SubscribeTo(getCollectionFunc(), new SubscriptionInfo(SubscriptionPriority.Normal));
        }

        public IList<IConcept> PredefinedConcepts { get; }

        /// <summary>
        /// Calls the collection function on every read and builds a new set of only the elements
        /// that are IPropertyOwner, so callers get a snapshot that later collection changes do not
        /// alter.
        /// </summary>
        public ISet<IPropertyOwner> Items => new HashSet<IPropertyOwner>(_getCollectionFunc().OfType<IPropertyOwner>());

        public ISubscriptionsManager SubscriptionsManager { get; }

        public EventProcessing EventProcessing { get; }

        public IReadOnlyCollection<IPublisher> Publishers { get; set; }

        public IEnumerable<ISubscriber> Subscribers { get; set; }

        public void EmitEvent(Event anEvent)
        {
            SubscriptionsManager.EmitEvent(this, anEvent);
        }

        public void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
        {
            EmitEvent(anEvent);
        }
    }
}
