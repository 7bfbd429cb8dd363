/*
 * Names one member slot of a core object by owner identifier, member index and many-end flag;
 * Empty, with index -1, marks no key.
 */
using System;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Core.Interfaces.Private
{
    public readonly partial struct CoreObjectMemberKey : IEquatable<CoreObjectMemberKey>
    {
        public readonly CoreObjectIdentifier OwnerId;
        public int Index { get; }
        public bool IsManyEnd { get; }
        public CoreObjectMemberKey(CoreObjectIdentifier ownerId, int index, bool isManyEnd)
        {
            OwnerId = ownerId;
            Index = index;
            IsManyEnd = isManyEnd;
        }
        public override bool Equals(object? obj)
        {
            // Boxed keys of this type go to the typed Equals; anything else, null included, is
            // unequal.
            if (obj is CoreObjectMemberKey key)
                return Equals(key);
            return false;
        }
        public override string ToString()
        {
            // IsManyEnd is not printed, so keys differing only in that flag look alike.
            return $"{OwnerId}[{Index}]";
        }

        public bool IsEmpty => Equals(Empty);
        public static CoreObjectMemberKey Empty { get; } = new CoreObjectMemberKey(CoreObjectIdentifier.Empty, -1, false);

    }
}
