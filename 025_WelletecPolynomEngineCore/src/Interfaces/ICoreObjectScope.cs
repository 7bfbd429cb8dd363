/*
 * Enumerates core object identifiers tied to an object manager and a search query. It can turn
 * them into typed objects, count them, and test membership by object or by identifier.
 */
using System.Collections;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface ICoreObjectScope : IEnumerable<CoreObjectIdentifier>
  {
    ICoreObjectManager ObjectManager { get; }

    ISearchQuery Query { get; }

    IEnumerable<TCoreObject> GetObjects<TCoreObject>() where TCoreObject : class, ICoreObject;

    int Count { get; }

    bool Contains(ICoreObject obj);

    bool Contains(CoreObjectIdentifier identifier);
  }
}
