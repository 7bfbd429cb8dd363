using System;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Interfaces;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Events;

/// <summary>
/// Event of changes in the property of an object of a business class.
/// </summary>
public class PropertyApiEvent : ApiEvent, IEquatable<PropertyApiEvent>
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="identifier">Identifier of the object whose property has changed.</param>
    /// <param name="attributeUid">UID of the changed property.</param>
    public PropertyApiEvent(ApiObjectIdentifier identifier, ushort attributeUid) : base(identifier, ApiEventType.PropertyChanged)
    {
        // Only the UID is stored. PropertyName looks the name up through Meta on every read.
        AttributeUid = attributeUid;
    }

    /// <summary>
    /// UID of the changed property.
    /// </summary>
    public ushort AttributeUid { get; }
    /// <summary>
    /// The name of the changed property.
    /// </summary>
    public string PropertyName => Meta.GetMemberMeta(AttributeUid).Name;

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool Equals(PropertyApiEvent? other)
    {
        // Two events are equal when they name the same object and the same property UID.
        if ((other != null) && Identifier.Equals(other.Identifier))
        {
            return AttributeUid == other.AttributeUid;
        }
        return false;
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object? obj) => Equals(obj as PropertyApiEvent);

    /// <summary>
    /// Returns hash-code.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        // Combines both fields that Equals uses. For example, an identifier hash of 5 and UID 7
        // give 13 * 5 + 7 = 72.
        return 13 * Identifier.GetHashCode() + AttributeUid;
    }
}
