/*
 * Serves as the base for the typed enum item metas. It registers a Description attribute, so the
 * Bool, Int, Double and String item metas each add only Value on top of it.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumWithDescriptionItemMeta : RowPropertyDefinitionItemMeta
    {
        public EnumWithDescriptionItemMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta) : base(objectType, intfDeleteableApiObjectMeta, intfAbleToHaveIdMeta)
        {

            Description = RegisterAttributeMeta("Description", MemberTypes.Attribute);
        }
        public Welletec.Polynom.Api.Metadata.Base.AttributeMeta Description { get; }
    }
}
