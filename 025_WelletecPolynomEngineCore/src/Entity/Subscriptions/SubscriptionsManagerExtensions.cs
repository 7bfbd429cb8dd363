using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Engine.Core.Entity.Subscriptions
{
    /// <summary>
    /// Sends one event to one subscriber of a publisher, bypassing the other subscribers.
    /// </summary>
    internal static class SubscriptionsManagerExtensions
    {
        public static void EmitEventToSubscriber(this ISubscriptionsManager manager, IPublisher publisher, ISubscriber subscriber,
            SubscriptionInfo info, Event anEvent)
        {
            if (manager == null || publisher == null || subscriber == null || !publisher.CanEmit)
            {
                return;
            }
            subscriber.EventProcessing?.Invoke(publisher, subscriber, info, anEvent);
        }
    }
}
