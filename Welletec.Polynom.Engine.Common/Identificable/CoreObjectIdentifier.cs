using System;
using System.Buffers.Binary;
using System.Globalization;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Engine.Common.Identificable
{
    /// <summary>
    /// Identifier of an engine object: the short type (class) id and the object id within that type.
    /// Two identifiers are equal when both parts are equal. Text form: "TypeId:ObjectId".
    /// </summary>
    [Serializable]
    public readonly struct CoreObjectIdentifier : IEquatable<CoreObjectIdentifier>, IComparable<CoreObjectIdentifier>, IIdentificable
    {
        public static readonly CoreObjectIdentifier Empty = new CoreObjectIdentifier(0, 0);

        public short TypeId { get; }

        public int ObjectId { get; }

        public CoreObjectIdentifier(short typeId, int objectId)
        {
            TypeId = typeId;
            ObjectId = objectId;
        }

        public bool IsEmpty => TypeId == Empty.TypeId && ObjectId == Empty.ObjectId;

        public static CoreObjectIdentifier Create(short typeId, int objectId) => new CoreObjectIdentifier(typeId, objectId);

        public static CoreObjectIdentifier Create(IIdentificable identificable)
        {
            if (identificable == null)
                return Empty;
            if (identificable is CoreObjectIdentifier identifier)
                return identifier;
            return new CoreObjectIdentifier(identificable.TypeId, identificable.ObjectId);
        }

        public bool Equals(CoreObjectIdentifier other) => TypeId == other.TypeId && ObjectId == other.ObjectId;

        public override bool Equals(object obj) => obj is CoreObjectIdentifier other && Equals(other);

        public override int GetHashCode() => (ObjectId * 397) ^ TypeId;

        public int CompareTo(CoreObjectIdentifier other)
        {
            var result = TypeId.CompareTo(other.TypeId);
            return result != 0 ? result : ObjectId.CompareTo(other.ObjectId);
        }

        public static bool operator ==(CoreObjectIdentifier left, CoreObjectIdentifier right) => left.Equals(right);

        public static bool operator !=(CoreObjectIdentifier left, CoreObjectIdentifier right) => !left.Equals(right);

        /// <summary>
        /// Six bytes, little-endian: TypeId (2) then ObjectId (4); the same on every machine, so
        /// hashes built from it can be stored.
        /// </summary>
        public byte[] ToByteArray()
        {
            var bytes = new byte[6];
            BinaryPrimitives.WriteInt16LittleEndian(bytes, TypeId);
            BinaryPrimitives.WriteInt32LittleEndian(bytes.AsSpan(2), ObjectId);
            return bytes;
        }

        public override string ToString() => TypeId.ToString(CultureInfo.InvariantCulture) + ":" + ObjectId.ToString(CultureInfo.InvariantCulture);

        public static bool TryParse(string text, out CoreObjectIdentifier identifier)
        {
            identifier = Empty;
            if (string.IsNullOrEmpty(text))
                return false;
            var parts = text.Split(':');
            if (parts.Length != 2
                || !short.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var typeId)
                || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var objectId))
                return false;
            identifier = new CoreObjectIdentifier(typeId, objectId);
            return true;
        }

        /// <summary>
        /// Reads the text form written by ToString; null or malformed text throws.
        /// </summary>
        public static CoreObjectIdentifier Parse(string text)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));
            if (!TryParse(text, out var identifier))
                throw new FormatException($"\"{text}\" is not an object identifier (TypeId:ObjectId).");
            return identifier;
        }
    }
}
