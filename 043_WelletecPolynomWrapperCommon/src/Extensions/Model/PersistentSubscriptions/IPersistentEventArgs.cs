namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions
{
    /// <summary>
    /// Arguments of an event passed from a persistent publisher to its persistent subscribers.
    /// </summary>
    public interface IPersistentEventArgs
    {
    }
}
