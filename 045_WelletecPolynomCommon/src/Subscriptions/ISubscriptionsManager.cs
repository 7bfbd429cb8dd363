/*
 * Declares the manager that links subscribers to publishers for each SubscriptionInfo.
 * Subscriptions are added one by one or assigned in bulk. They are removed per pair, per info or
 * for all publishers at once. Events are emitted through the manager, and Freeze, Unfreeze, Close
 * and Dispose control its lifecycle.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Common.Subscriptions
{
	internal enum PublisherListAction { None, Add, Remove }

	/// <summary>
	/// SubscribeValue equals Hard (0), so the two compare equal. Weak is 1, and All, Normal and
	/// OnApply take 2, 3 and 4.
	/// </summary>
	public enum SubscriptionMode { Hard, Weak, SubscribeValue = Hard,
		// Members the application server's callers use.
		All = 2, Normal = 3, OnApply = 4 }

	public interface ISubscriptionsManager : IDisposable
	{
		void Close();

		void AddSubscription(ISubscriber subscriber, IPublisher publisher, SubscriptionInfo info, SubscriptionMode mode = SubscriptionMode.Hard);

		void AssignPublishers(ISubscriber subscriber, ICollection<IPublisher> publishers, SubscriptionInfo info, SubscriptionMode mode = SubscriptionMode.Hard);

		/// <summary>
		/// This overload takes publishers grouped by SubscriptionInfo, so many infos can be
		/// assigned in one call.
		/// </summary>
		void AssignPublishers(ISubscriber subscriber, IDictionary<SubscriptionInfo, List<IPublisher>> publishersDictionary, SubscriptionMode mode = SubscriptionMode.Hard);

		void RemoveSubscription(ISubscriber subscriber, IPublisher publisher, SubscriptionInfo info);

		void RemoveSubscriptions(ISubscriber subscriber, IPublisher publisher);

		void UnSubscribeAllPublishers(ISubscriber subscriber);

		void UnSubscribeAllPublishers(ISubscriber subscriber, SubscriptionInfo info);

		void RemovePublisher(IPublisher publisher);

		void EmitEvent(IPublisher publisher, Event anEvent);

		void Freeze();

		void Unfreeze();

		IReadOnlyList<IPublisher> GetPublishers(ISubscriber subscriber);
	}
}
