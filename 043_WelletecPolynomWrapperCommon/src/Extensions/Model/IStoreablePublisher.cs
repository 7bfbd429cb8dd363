using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// A stored object that publishes events.
    /// </summary>
    public interface IStoreablePublisher : IStoreable, IPublisher
    {
    }
}
