/*
 * Describes an RTF property-value type derived from PropertyValueMeta. It adds the IsNull and
 * Value attributes, both registered as Attribute combined with Undefined via bitwise OR, and one
 * ToPlainText operation.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class RtfPropertyValueMeta : PropertyValueMeta
{
    public RtfPropertyValueMeta(ObjectType objectType) : base(objectType)
    {
        IsNull = RegisterAttributeMeta("IsNull", MemberTypes.Attribute | MemberTypes.Undefined);
        Value = RegisterAttributeMeta("Value", MemberTypes.Attribute | MemberTypes.Undefined);
        ToPlainText = RegisterOperationMeta("ToPlainText", OperationOptions.None);
    }
    public AttributeMeta IsNull { get; }
    public AttributeMeta Value { get; }
    public OperationMeta ToPlainText { get; }
}
