namespace Welletec.Polynom.Api.Metadata.Metas
{
    /// <summary>
    /// Assigned boolean enumeration value held by an owner.
    /// </summary>
    public class EnumBoolPropertyValueMeta : EnumWithDescriptionPropertyValueMeta
    {
        public EnumBoolPropertyValueMeta(ObjectType objectType) : base(objectType)
        {

            // Also flagged Undefined, unlike the item's Value, so a property value may lack a
            // value.
            Value = RegisterAttributeMeta("Value", MemberTypes.Attribute | MemberTypes.Undefined);
        }
        public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Value { get; }
    }
}
