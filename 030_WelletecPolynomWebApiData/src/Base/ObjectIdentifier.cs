/*
 * Immutable type-and-id value key. Its text form is Name:Number:Id, and TryParse reads it back by
 * the numbers only; it also has an eight-byte form. Factories turn a zero id into type None.
 */
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Base;

public readonly struct ObjectIdentifier : IEquatable<ObjectIdentifier>, IEquatable<string>
{
    public readonly IdentifiableObjectType TypeId;
    public readonly int ObjectId;

    private ObjectIdentifier(IdentifiableObjectType typeId, int objectId)
    {
        this.TypeId = typeId;
        this.ObjectId = objectId;
    }

    [JsonIgnore]
    public bool IsEmpty => this.ObjectId == 0;

    public static ObjectIdentifier Empty => new ObjectIdentifier(IdentifiableObjectType.None, 0);

    #region Equality members

    public bool Equals(ObjectIdentifier other)
    {
        return this.TypeId == other.TypeId && this.ObjectId == other.ObjectId;
    }

    public bool Equals(string other)
    {
        // Compares the full text, so "User:1:5" matches but "x:1:5" does not, although TryParse
        // would accept both.
        return Object.Equals(this.ToString(), other);
    }

    public override int GetHashCode()
    {
        return 13 * this.ObjectId.GetHashCode() + this.TypeId.GetHashCode();
    }
    #endregion
    public override string ToString()
    {
        return $"{this.TypeId}:{(int)this.TypeId}:{this.ObjectId}";
    }

    public byte[] ToByteArray()
    {
        // Type in bytes 0–3 and id in bytes 4–7, each in BitConverter's machine byte order.
        var bytes = new byte[8];
        BitConverter.GetBytes((int)this.TypeId).CopyTo(bytes, 0);
        BitConverter.GetBytes(this.ObjectId).CopyTo(bytes, 4);
        return bytes;
    }

    public static bool TryParse(string? id, out ObjectIdentifier identifier)
    {
        // Every failing path leaves this empty None:0 value in the out parameter.
        identifier = new ObjectIdentifier(IdentifiableObjectType.None, 0);

        if (String.IsNullOrEmpty(id))
        {
            return false;
        }

        var parts = id.Split(':');
        if (parts.Length != 3)
        {
            return false;
        }

        // The name in part 0 is ignored, so "Foo:1:5" parses as type code 1 (User) with id 5.
        if (!Int32.TryParse(parts[1], out var typeId) || !Int32.TryParse(parts[2], out var objectId))
        {
            return false;
        }

        identifier = new ObjectIdentifier((IdentifiableObjectType)typeId, objectId);
        return true;
    }

    /// <summary>
    /// Bad input returns None:0 without throwing, the same result as a real zero identifier.
    /// </summary>
    public static ObjectIdentifier Parse(string? id)
    {
        ObjectIdentifier.TryParse(id, out var identifier);
        return identifier;
    }

    public static ObjectIdentifier Create(IdentifiableObjectType typeId, int objectId)
    {
        // A zero id forces type None, so Create(User, 0) equals Empty.
        var type = objectId == 0 ? IdentifiableObjectType.None : typeId;
        return new ObjectIdentifier(type, objectId);
    }

    public static ObjectIdentifier Create(string id)
    {
        return ObjectIdentifier.Parse(id);
    }
}
