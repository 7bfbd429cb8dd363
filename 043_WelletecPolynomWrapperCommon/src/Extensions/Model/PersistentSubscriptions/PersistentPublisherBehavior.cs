/*
 * Implements raise, subscribe and unsubscribe for a persistent publisher by working on the
 * publisher's stored subscriber roles. Raising walks the publisher's current PersistentSubscribers
 * and passes each one the publisher and the args. Subscribing ensures that a role link exists.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions
{
    public class PersistentPublisherBehavior : IPersistentPublisherBehavior
    {
        private readonly IPersistentPublisher _publisher;

        public PersistentPublisherBehavior(IPersistentPublisher publisher)
        {
            _publisher = publisher;
        }

        public void RaisePersistentEvent(IPersistentEventArgs args)
        {
            foreach (var subscriber in _publisher.PersistentSubscribers)
            {
                subscriber.ProcessPersistentEvent(_publisher, args);
            }
        }

        public void PersistentSubscribe(IPersistentSubscriber subscriber)
        {
            _publisher.EnsureRolePersistentSubscribers(subscriber);
        }

        /// <summary>
        /// The role link for the subscriber is deleted when one is found. If there is none, the
        /// cast gives null and Delete is skipped, so unsubscribing an absent subscriber does
        /// nothing.
        /// </summary>
        public void PersistentUnsubscribe(IPersistentSubscriber subscriber)
        {
            ((IDeleteable)_publisher.GetRolePersistentSubscribers(subscriber))?.Delete();
        }
    }
}
