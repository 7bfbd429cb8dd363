/*
 * Refreshes a model object's access right whenever a subscribed publisher emits any event, then
 * reports the change. SubscribeFor must run first. It creates a Subscriber at third priority, and
 * its handler snapshots the old right, calls ResetRight, reads the new right and passes both to
 * NotifyRightChangedEvent.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

public class ModelObjectRightChangedEventProvider(ISubscriptionsManager subscriptionsManager, IModelObject modelObject)
{
    private Subscriber _subscriber;

    private void EventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
    {
        var oldRight = modelObject.Data.Right;
        modelObject.Data.ResetRight(); // Запрашиваем право на объект
        var newRight = modelObject.Data.Right;

        modelObject.Data.NotifyRightChangedEvent(oldRight, newRight);
    }

    public void SubscribeFor(IPublisher publisher)
    {
        // The subscriber is kept in a field, so the provider holds a reference to it for as long
        // as the provider lives.
        _subscriber = new Subscriber(subscriptionsManager) { EventProcessing = EventProcessing };
        _subscriber.SubscribeTo(publisher, new SubscriptionInfo(SubscriptionPriority.Third));
    }
}
