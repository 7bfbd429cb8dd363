namespace Welletec.Polynom.Common.Subscriptions
{
    /// <summary>
    /// Base class of the events publishers emit to their subscribers.
    /// </summary>
    public class Event
    {
    }
}
