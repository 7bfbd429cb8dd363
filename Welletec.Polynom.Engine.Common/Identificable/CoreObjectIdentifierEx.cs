using System;

namespace Welletec.Polynom.Engine.Common.Identificable
{
    /// <summary>
    /// An identifier as held in a many-end collection: the object identifier plus the flag that
    /// the object was not yet persisted when it was added. Both parts take part in equality, so
    /// callers look an object up in both forms.
    /// </summary>
    [Serializable]
    public readonly struct CoreObjectIdentifierEx : IEquatable<CoreObjectIdentifierEx>
    {
        public static readonly CoreObjectIdentifierEx Empty = new CoreObjectIdentifierEx(CoreObjectIdentifier.Empty);

        public CoreObjectIdentifierEx(CoreObjectIdentifier identifier, bool withOid = false)
        {
            Identifier = identifier;
            IsTransient = withOid;
        }

        public CoreObjectIdentifier Identifier { get; }

        public bool IsTransient { get; }

        public bool IsEmpty => Identifier.IsEmpty;

        public bool Equals(CoreObjectIdentifierEx other) => Identifier.Equals(other.Identifier) && IsTransient == other.IsTransient;

        public override bool Equals(object obj) => obj is CoreObjectIdentifierEx other && Equals(other);

        public override int GetHashCode() => (Identifier.GetHashCode() * 2) + (IsTransient ? 1 : 0);

        public static bool operator ==(CoreObjectIdentifierEx left, CoreObjectIdentifierEx right) => left.Equals(right);

        public static bool operator !=(CoreObjectIdentifierEx left, CoreObjectIdentifierEx right) => !left.Equals(right);

        public override string ToString() => IsTransient ? Identifier + "*" : Identifier.ToString();
    }
}
