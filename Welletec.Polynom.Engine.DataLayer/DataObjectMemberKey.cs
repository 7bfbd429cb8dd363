using System;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.DataLayer
{
    /// <summary>
    /// One member slot of one object: the owner's identifier and the member index. Used as a
    /// dictionary key, so equality and hashing take both parts.
    /// </summary>
    public readonly struct DataObjectMemberKey : IEquatable<DataObjectMemberKey>
    {
        public DataObjectMemberKey(CoreObjectIdentifier ownerId, int index)
        {
            OwnerId = ownerId;
            Index = index;
        }

        public CoreObjectIdentifier OwnerId { get; }

        public int Index { get; }

        public bool Equals(DataObjectMemberKey other) => OwnerId.Equals(other.OwnerId) && Index == other.Index;

        public override bool Equals(object obj) => obj is DataObjectMemberKey other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(OwnerId, Index);

        public override string ToString() => $"{OwnerId}[{Index}]";
    }
}
