namespace Welletec.Polynom.Common.ManagedRef
{
    /// <summary>
    /// Tells whether a collection provider got or lost a subscription.
    /// </summary>
    public class NotifyCollectionSubscriptionEventArgs : EventArgs
    {
        public NotifyCollectionSubscriptionEventArgs(CollectionSubscriptionInfo subscriptionInfo)
        {
            SubscriptionInfo = subscriptionInfo;
        }

        public CollectionSubscriptionInfo SubscriptionInfo { get; }
    }
}
