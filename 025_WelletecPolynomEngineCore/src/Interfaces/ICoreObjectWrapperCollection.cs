/*
 * Typed core object collection that is also an ICollection and a subscription publisher. Items can
 * be indexed by position or by identifier, and moved in a direction.
 */
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface ICoreObjectWrapperCollection<TCoreObject> : ICoreObjectCollection, ICollection<TCoreObject>, IPublisherEnumerable<TCoreObject>
    where TCoreObject : ICoreObject
  {
    int IndexOf(TCoreObject obj);

    TCoreObject this[int index] { get; }

    TCoreObject this[CoreObjectIdentifier id] { get; }

    /// <summary>
    /// CanMove lets callers test a move in advance; Move also returns a bool.
    /// </summary>
    bool CanMove(int index, Direction direction);

    bool Move(int index, Direction direction);
  }
}
