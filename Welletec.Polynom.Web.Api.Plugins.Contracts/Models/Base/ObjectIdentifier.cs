using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

/// <summary>
/// Type and object id as a value; text form "Type:typeNumber:objectId".
/// </summary>
public readonly struct ObjectIdentifier : IEquatable<ObjectIdentifier>
{
    public readonly IdentifiableObjectType TypeId;
    public readonly int ObjectId;

    public ObjectIdentifier(IdentifiableObjectType typeId, int objectId)
    {
        TypeId = typeId;
        ObjectId = objectId;
    }

    [JsonIgnore]
    public bool IsEmpty => ObjectId == 0;

    public static ObjectIdentifier Empty => new(IdentifiableObjectType.None, 0);

    public bool Equals(ObjectIdentifier other) => TypeId == other.TypeId && ObjectId == other.ObjectId;

    public override bool Equals(object? obj) => obj is ObjectIdentifier other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(ObjectId, (int)TypeId);

    public override string ToString() => $"{TypeId}:{(int)TypeId}:{ObjectId}";

    public static ObjectIdentifier Create(IdentifiableObjectType typeId, int objectId)
    {
        return new ObjectIdentifier(objectId == 0 ? IdentifiableObjectType.None : typeId, objectId);
    }

    public static bool TryParse(string? id, out ObjectIdentifier identifier)
    {
        identifier = Empty;
        var s = id?.Split(':');
        if (s is not { Length: 3 } || !int.TryParse(s[1], out var type) || !int.TryParse(s[2], out var objectId))
        {
            return false;
        }
        identifier = Create((IdentifiableObjectType)type, objectId);
        return true;
    }

    public static ObjectIdentifier Parse(string? id)
    {
        TryParse(id, out var identifier);
        return identifier;
    }
}
