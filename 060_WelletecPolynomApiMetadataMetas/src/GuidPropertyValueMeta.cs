using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Metadata for a stored Guid property value.
/// </summary>
public class GuidPropertyValueMeta : PropertyValueMeta
{
    public GuidPropertyValueMeta(ObjectType objectType) : base(objectType)
    {
        // Value is flagged Undefined together with Attribute.
        Value = RegisterAttributeMeta("Value", MemberTypes.Attribute | MemberTypes.Undefined);
    }

    public AttributeMeta Value { get; }
}
