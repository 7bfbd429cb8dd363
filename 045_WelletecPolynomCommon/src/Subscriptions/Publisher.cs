using System.Collections.Generic;

namespace Welletec.Polynom.Common.Subscriptions
{
    /// <summary>
    /// Base of objects that only emit events through their subscriptions manager.
    /// </summary>
    public class Publisher : IPublisher
    {
        public Publisher(ISubscriptionsManager subscriptionsManager)
        {
            SubscriptionsManager = subscriptionsManager;
        }

        public ISubscriptionsManager SubscriptionsManager { get; }

        public bool CanEmit { get; set; } = true;

        public IEnumerable<ISubscriber> Subscribers { get; set; }

        public void EmitEvent(Event anEvent) { SubscriptionsManager.EmitEvent(this, anEvent); }
    }
}
