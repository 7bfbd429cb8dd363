namespace Welletec.Polynom.Common.Subscriptions
{
    /// <summary>
    /// A subscriber that refreshes its publisher set from a delegate on every event.
    /// </summary>
    public interface IReusableSubscriber : ISubscriber
    {
    }
}
