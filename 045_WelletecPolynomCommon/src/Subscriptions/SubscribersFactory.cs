namespace Welletec.Polynom.Common.Subscriptions
{
    public class SubscribersFactory : ISubscribersFactory
    {
        public IReusableSubscriber CreateSubscriber(ISubscriptionsManager subscriptionsManager, EventProcessing eventProcessing,
            Func<ICollection<IPublisher>> getPublishersDelegate)
            => new ReusableSubscriber(subscriptionsManager, getPublishersDelegate, eventProcessing);
    }
}
