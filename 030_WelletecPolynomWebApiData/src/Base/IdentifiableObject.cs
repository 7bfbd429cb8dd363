/*
 * Base type for objects keyed by a numeric id plus an object type. Equality and hashing use both
 * fields, and the pair converts to an ObjectIdentifier for comparisons and for its text form.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Base;

public class IdentifiableObject : IIdentifiableObject
{

    public static IdentifiableObject DefaultObject => Create(0, IdentifiableObjectType.None);
    public static IdentifiableObject Create(int objectId, IdentifiableObjectType typeId)
    {
        return new IdentifiableObject { ObjectId = objectId, TypeId = typeId };
    }
    /// <summary>
    /// Activator needs a public parameterless constructor on T and throws if there is none.
    /// </summary>
    public static T Create<T>(int objectId, IdentifiableObjectType typeId) where T : IdentifiableObject
    {
        var newObj = Activator.CreateInstance<T>();
        newObj.ObjectId = objectId;
        newObj.TypeId = typeId;
        return newObj;
    }

    public int ObjectId { get; set; }

    public IdentifiableObjectType TypeId { get; set; }

    /// <summary>
    /// Not serialized. It is built through ObjectIdentifier.Create, so an object with ObjectId 0
    /// yields None:0 whatever its TypeId.
    /// </summary>
    [JsonIgnore]
    public ObjectIdentifier Identifier => ObjectIdentifier.Create(TypeId, ObjectId);

    public override string ToString()
    {
        // Same text layout as ObjectIdentifier, for example User:1:5, so ObjectIdentifier.TryParse
        // can read it back.
        return $"{TypeId}:{(int)TypeId}:{ObjectId}";
    }

    #region IEquatable

    private bool Equals(IdentifiableObject other)
    {
        return this.ObjectId == other.ObjectId && this.TypeId == other.TypeId;
    }

    public bool Equals(ObjectIdentifier other)
    {
        return this.Identifier.Equals(other);
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // The runtime type must match exactly, so a NamedObject never equals a plain
        // IdentifiableObject with the same ids.
        if (obj.GetType() != GetType()) return false;

        return Equals((IdentifiableObject)obj);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(ObjectId, (int)TypeId);
    }
    #endregion
}
