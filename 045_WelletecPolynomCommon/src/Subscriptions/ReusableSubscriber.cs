/*
 * Keeps a subscriber's publisher set in step with a delegate: the set is fetched and assigned with
 * highest priority in hard mode at construction, and again each time an event arrives, before the
 * event goes to the callback supplied by the caller.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Common.Subscriptions
{
    public class ReusableSubscriber : Subscriber, IReusableSubscriber
    {
        #region Поля
        
        private readonly EventProcessing _eventProcessing;

        private readonly Func<ICollection<IPublisher>> _getPublishersDelegate;

        #endregion Поля

        #region Конструкторы

        public ReusableSubscriber(ISubscriptionsManager subscriptionsManager, Func<ICollection<IPublisher>> getPublishersDelegate
            ,EventProcessing eventProcessing) : base(subscriptionsManager)
        {
            _getPublishersDelegate = getPublishersDelegate;
            _eventProcessing = eventProcessing;
            // Must run after both fields are set, since it calls the publisher delegate.
            Resubscribe();
        }

        #endregion Конструкторы

        #region Методы

        protected override void DefaultEventProcessing(IPublisher publisher, ISubscriber subscriber
            , SubscriptionInfo info, Event @event)
        {
            // Refreshing first brings the publisher set up to date with the delegate before the
            // callback runs.
            Resubscribe();
            _eventProcessing(publisher, subscriber, info, @event);
        }

        private void Resubscribe()
        {
            var publishers = _getPublishersDelegate();
            this.AssignPublishers(publishers, new SubscriptionInfo(SubscriptionPriority.Highest), SubscriptionMode.Hard);
        }

        #endregion Методы
    }
}
