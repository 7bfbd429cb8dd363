namespace Welletec.Polynom.Engine.Core.Interfaces.Private
{
    /// <summary>
    /// The typed equality of <see cref="CoreObjectMemberKey"/>: owner, slot index and many-end flag.
    /// </summary>
    public readonly partial struct CoreObjectMemberKey
    {
        public bool Equals(CoreObjectMemberKey other)
        {
            return OwnerId.Equals(other.OwnerId) && Index == other.Index && IsManyEnd == other.IsManyEnd;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(OwnerId, Index, IsManyEnd);
        }
    }
}
