/*
 * A many-end collection keyed by core object identifier, taking and returning entries as either a
 * core object or a bare identifier, chosen by overload.
 */
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Core.Interfaces.Private
{
    public interface IToAssociationClassCollection : IManyEndCollection
    {
        bool ContainsKey(CoreObjectIdentifier key);
        bool TryGetValue(CoreObjectIdentifier key, out ICoreObject coreObject);
        bool TryGetValue(CoreObjectIdentifier key, out CoreObjectIdentifier identifier);
        void Add(CoreObjectIdentifier key, ICoreObject obj);
        void Add(CoreObjectIdentifier key, CoreObjectIdentifier identifier);
    }
}
