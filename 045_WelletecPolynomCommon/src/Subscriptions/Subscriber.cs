/*
 * Base subscriber that keeps the subscriptions manager it was built with and an event callback;
 * the callback falls back to the overridable default handler, so it never holds null.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Common.Subscriptions
{
    public class Subscriber: ISubscriber
    {
        /// <inheritdoc />
        public IReadOnlyCollection<IPublisher> Publishers { get; set; }

        #region Реализация интерфейса ISubscriber

        private EventProcessing _eventProcessing;

        public Subscriber(ISubscriptionsManager subscriptionsManager) 
        {
            SubscriptionsManager = subscriptionsManager;
            // The method group binds virtually, so a derived class's override becomes the handler
            // even though this runs in the base constructor.
            this.EventProcessing = DefaultEventProcessing;
        }

        public ISubscriptionsManager SubscriptionsManager { get; }

        public EventProcessing EventProcessing
        {
            get => _eventProcessing;
            set => _eventProcessing = value ?? DefaultEventProcessing;
        }

        protected virtual void DefaultEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info
            , Event @event) { }

        #endregion Реализация интерфейса ISubscriber
    }
}
