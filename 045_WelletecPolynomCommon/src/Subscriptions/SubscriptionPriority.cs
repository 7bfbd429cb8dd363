namespace Welletec.Polynom.Common.Subscriptions
{
    public enum SubscriptionPriority : byte
    {
        /// <summary>
        /// Every value except Any is a separate bit, so values can be tested with masks.
        /// </summary>
        Any = 0,
        Highest = 1,
        AboveNormal = 2,
        Normal = 4,
        BelowNormal = 8,
        Lowest = 16,
        /// <summary>
        /// Names the wrappers use: High (and HightSubscribe) is the second level, Third the level
        /// after Normal.
        /// </summary>
        High = AboveNormal,
        HightSubscribe = AboveNormal,
        Third = BelowNormal,
        OwnerProperty = AboveNormal,
        // Members the application server's callers use.
        Critical = 32,
        Object = 64,
        NeedMax = 128
    }
}
