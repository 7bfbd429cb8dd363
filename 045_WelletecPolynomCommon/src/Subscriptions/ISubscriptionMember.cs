/*
 * Shared base of publishers and subscribers: each exposes its subscriptions manager.
 */
namespace Welletec.Polynom.Common.Subscriptions
{
    public interface ISubscriptionMember
	{
		ISubscriptionsManager SubscriptionsManager { get; }
	}
}
