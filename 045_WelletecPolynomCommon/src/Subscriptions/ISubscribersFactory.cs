/*
 * Builds a reusable subscriber from a manager, an event callback and a delegate that supplies
 * publishers.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Common.Subscriptions
{
    public interface ISubscribersFactory
	{
		IReusableSubscriber CreateSubscriber(ISubscriptionsManager subscriptionsManager, EventProcessing eventProcessing, Func<ICollection<IPublisher>> getPublishersDelegate);
	}
}
