/*
 * Event source: CanEmit, EmitEvent and a settable subscriber list. GetSubscribers maps any source
 * object to its subscribers.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Common.Subscriptions
{
    public delegate IEnumerable<ISubscriber> GetSubscribers(object source);
    
    public interface IPublisher : ISubscriptionMember
	{
		bool CanEmit { get; }

		void EmitEvent(Event anEvent);

		IEnumerable<ISubscriber> Subscribers { get; set; }
}
}
