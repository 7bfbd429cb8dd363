/*
 * Many-end collection that maps key identifiers to association-class objects. Lookups return
 * either the object or its identifier, and entries are added as objects or as extended
 * identifiers.
 */
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Core.Interfaces.Private
{
  public interface IAssociationClassCollection : IManyEndCollection
  {
    bool ContainsKey(CoreObjectIdentifier key);

    bool TryGetValue(CoreObjectIdentifier key, out ICoreObject coreObject);

    bool TryGetValue(CoreObjectIdentifier key, out CoreObjectIdentifier identifier);

    void Add(ICoreObject key, ICoreObject obj);

    void Add(CoreObjectIdentifierEx key, CoreObjectIdentifierEx obj);
  }
}
