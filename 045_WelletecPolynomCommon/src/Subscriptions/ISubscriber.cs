/*
 * Event receiver that holds its EventProcessing callback and a settable list of publishers.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Common.Subscriptions
{
    public interface ISubscriber : ISubscriptionMember
	{
		EventProcessing EventProcessing { get; }

		IReadOnlyCollection<IPublisher> Publishers { get; set; }
	}
}
