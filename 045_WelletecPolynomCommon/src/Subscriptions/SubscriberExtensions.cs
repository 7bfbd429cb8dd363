namespace Welletec.Polynom.Common.Subscriptions
{
    /// <summary>
    /// Subscription calls made on the member itself; each goes to its subscriptions manager.
    /// </summary>
    public static class SubscriberExtensions
    {
        public static void SubscribeTo(this ISubscriber subscriber, IPublisher publisher, SubscriptionInfo info,
            SubscriptionMode mode = SubscriptionMode.Hard)
            => subscriber.SubscriptionsManager.AddSubscription(subscriber, publisher, info, mode);

        public static void AssignPublishers(this ISubscriber subscriber, ICollection<IPublisher> publishers, SubscriptionInfo info,
            SubscriptionMode mode = SubscriptionMode.Hard)
            => subscriber.SubscriptionsManager.AssignPublishers(subscriber, publishers, info, mode);

        public static void UnSubscribeAllPublishers(this ISubscriber subscriber)
            => subscriber.SubscriptionsManager.UnSubscribeAllPublishers(subscriber);

        public static void UnSubscribeAllPublishers(this ISubscriber subscriber, SubscriptionInfo info)
            => subscriber.SubscriptionsManager.UnSubscribeAllPublishers(subscriber, info);

        public static void UnSubscribeAllSubscribers(this IPublisher publisher)
            => publisher.SubscriptionsManager.RemovePublisher(publisher);
    }
}
