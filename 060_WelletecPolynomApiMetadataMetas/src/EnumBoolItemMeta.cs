/*
 * Adds a Value attribute meta to the described enum item metadata for boolean items, passing both
 * interface metas straight through to the base constructor.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumBoolItemMeta : EnumWithDescriptionItemMeta
    {
        public EnumBoolItemMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta) : base(objectType, intfDeleteableApiObjectMeta, intfAbleToHaveIdMeta)
        {

            Value = RegisterAttributeMeta("Value", MemberTypes.Attribute);
        }
        public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Value { get; }
    }
}
