/*
 * Value attribute on enum property values, flagged Attribute with Undefined; unlike the typed
 * value metas, this one derives directly from PropertyValueMeta.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumPropertyValueMeta : PropertyValueMeta
    {
        public EnumPropertyValueMeta(ObjectType objectType) : base(objectType)
        {

            Value = RegisterAttributeMeta("Value", MemberTypes.Attribute | MemberTypes.Undefined);
        }
        public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Value { get; }
    }
}
