/*
 * Adds publishing to a subscriber: emitting an event hands this object and the event to the
 * subscriptions manager given at construction.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Common.Subscriptions
{
    public class PublisherSubscriber : Subscriber, IPublisher
    {
        public PublisherSubscriber(ISubscriptionsManager subscriptionsManager) : base(subscriptionsManager)
        {
        }

        /// <inheritdoc />
        public bool CanEmit { get; set; } = true;

        /// <inheritdoc />
        public IEnumerable<ISubscriber> Subscribers { get; set; }

        /// <inheritdoc />
        public void EmitEvent(Event @anEvent) { SubscriptionsManager.EmitEvent(this, anEvent); }
    }
}
