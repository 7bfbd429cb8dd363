/*
 * Contract for an ordered collection of core objects, addressed both by position and by
 * CoreObjectIdentifier. Items can be added as objects or as extended identifiers, then removed,
 * located, moved and read back either as objects or as identifiers. It extends the Core.Interfaces
 * ICollection, so RawCount and InnerClear come with it.
 */
namespace Welletec.Polynom.Engine.Core.Interfaces
{
    using System.Collections.Generic;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.DataLayer;

    public interface ICoreObjectCollection : ICollection
    {
        bool Any();
        void Add(CoreObjectIdentifierEx identifier);
        void Add(ICoreObject obj);
        void AddRange(IEnumerable<ICoreObject> collection);
        bool Remove(ICoreObject obj);
        bool Remove(CoreObjectIdentifier objectIdentifier);
        void RemoveRange(IEnumerable<ICoreObject> collection);
        int IndexOf(ICoreObject obj);
        int IndexOf(CoreObjectIdentifier identifier);
        bool Contains(ICoreObject obj);
        bool Contains(CoreObjectIdentifier id);
        /// <summary>
        /// Move returns the CoreObjectIdentifierEx of the entry moved from oldIndex to newIndex.
        /// </summary>
        CoreObjectIdentifierEx Move(int oldIndex, int newIndex);
        ICoreObject this[CoreObjectIdentifier key] { get; }
        ICoreObject this[int index] { get; }
        IReadOnlyList<ICoreObject> ToList();
        /// <summary>
        /// GetObjects uses DataObjectLoadType.Full when no load type is given.
        /// </summary>
        IReadOnlyList<ICoreObject> GetObjects(DataObjectLoadType loadType = DataObjectLoadType.Full);
        IReadOnlyList<CoreObjectIdentifierEx> GetIdentifiers();
    }
}
