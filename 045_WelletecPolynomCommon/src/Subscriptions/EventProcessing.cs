/*
 * Handler signature for an event, given its publisher, subscriber and subscription info.
 */
using Welletec.Polynom.Common.ManagedRef;

namespace Welletec.Polynom.Common.Subscriptions
{
    public delegate void EventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event);
}
