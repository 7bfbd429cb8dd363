using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

/// <summary>
/// Turns any event from the watched publisher into a WriteAccess property change on the stored
/// publisher.
/// </summary>
public class StoreablePublisherRightChangedEventProvider(ISubscriptionsManager subscriptionsManager, IStoreablePublisher publisher)
{
    private readonly IStoreablePublisher _publisher = publisher;
    private Subscriber _subscriber;

    private void EventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
    {
        // Перевычислить заново изменяемость объекта может WrappingModelObject, но WrappingModelObject подписан на ValueChanged\PropertyChanged
        // Поэтому перевычислить WriteRight может только кто-то, кто подписался на PropertyChanged("WriteAccess")
        _publisher.EmitEvent(new PropertyChangedEvent("WriteAccess"));
    }

    public void SubscribeFor(IPublisher publisher)
    {
        _subscriber = new Subscriber(subscriptionsManager) {EventProcessing = EventProcessing};
        _subscriber.SubscribeTo(publisher, new SubscriptionInfo(SubscriptionPriority.Third));
    }
}
