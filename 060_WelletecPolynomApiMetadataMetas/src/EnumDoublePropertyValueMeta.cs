/*
 * Registers a Value attribute on double enum property value metadata, flagged Attribute combined
 * with Undefined, unlike the item meta's plain Attribute.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumDoublePropertyValueMeta : EnumWithDescriptionPropertyValueMeta
    {
        public EnumDoublePropertyValueMeta(ObjectType objectType) : base(objectType)
        {

            Value = RegisterAttributeMeta("Value", MemberTypes.Attribute | MemberTypes.Undefined);
        }
        public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Value { get; }
    }
}
