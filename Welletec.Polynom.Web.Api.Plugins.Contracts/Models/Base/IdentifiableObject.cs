using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

/// <summary>
/// Type and object id of an object of the storage.
/// </summary>
public class IdentifiableObject : IIdentifiableObject
{
    public static IdentifiableObject DefaultObject => Create(0, IdentifiableObjectType.None);

    public static IdentifiableObject Create(int objectId, IdentifiableObjectType typeId)
    {
        return new IdentifiableObject { ObjectId = objectId, TypeId = typeId };
    }

    public static T Create<T>(int objectId, IdentifiableObjectType typeId) where T : IdentifiableObject, new()
    {
        return new T { ObjectId = objectId, TypeId = typeId };
    }

    public int ObjectId { get; set; }

    public IdentifiableObjectType TypeId { get; set; }

    [JsonIgnore]
    public ObjectIdentifier Identifier => ObjectIdentifier.Create(TypeId, ObjectId);

    public override string ToString() => Identifier.ToString();

    public bool Equals(ObjectIdentifier other) => Identifier.Equals(other);

    public bool Equals(IIdentifiableObject? other) => other is not null && ObjectId == other.ObjectId && TypeId == other.TypeId;

    public override bool Equals(object? obj) => obj is IIdentifiableObject other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(ObjectId, (int)TypeId);
}
