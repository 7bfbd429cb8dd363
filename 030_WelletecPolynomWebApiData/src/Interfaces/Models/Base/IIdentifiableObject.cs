/*
 * Identifies an object by an integer ObjectId plus an IdentifiableObjectType, and requires
 * implementers to compare equal both against an ObjectIdentifier and against another
 * IIdentifiableObject.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(IdentifiableObject))]
public interface IIdentifiableObject : IEquatable<ObjectIdentifier>, IEquatable<IIdentifiableObject>
{
    int ObjectId { get; set; }
    IdentifiableObjectType TypeId { get; set; }

    /// <summary>
    /// Built anew on each read from TypeId and ObjectId, so it always matches them; JsonIgnore
    /// keeps this derived value out of JSON.
    /// </summary>
    [JsonIgnore]
    ObjectIdentifier Identifier => new(TypeId, ObjectId);
}
