/*
 * Covariant enumerable of core objects that is also a subscription publisher. It can return its
 * items as a read-only list.
 */
using IPublisher = Welletec.Polynom.Common.Subscriptions.IPublisher;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface IPublisherEnumerable<out TCoreObject> : IEnumerable<TCoreObject>, IPublisher
    where TCoreObject : ICoreObject
  {
    IReadOnlyList<TCoreObject> GetCoreObjects();
  }
}
