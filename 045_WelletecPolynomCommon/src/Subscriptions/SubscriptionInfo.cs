namespace Welletec.Polynom.Common.Subscriptions
{
    /// <summary>
    /// Describes one subscription: its priority (lower bit values are served first) and an
    /// optional tag that tells apart subscriptions of one pair. Compared by value.
    /// </summary>
    public sealed class SubscriptionInfo : IEquatable<SubscriptionInfo>
    {
        public static readonly SubscriptionInfo SelfSubscriptionInfo = new SubscriptionInfo(SubscriptionPriority.Highest);

        public SubscriptionInfo(SubscriptionPriority priority = SubscriptionPriority.Normal, object tag = null)
        {
            Priority = priority;
            Tag = tag;
        }

        public SubscriptionPriority Priority { get; }

        public object Tag { get; }

        public bool Equals(SubscriptionInfo other)
            => other is not null && Priority == other.Priority && Equals(Tag, other.Tag);

        public override bool Equals(object obj) => obj is SubscriptionInfo other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Priority, Tag);

        public override string ToString() => Tag == null ? Priority.ToString() : $"{Priority} {Tag}";
    }
}
