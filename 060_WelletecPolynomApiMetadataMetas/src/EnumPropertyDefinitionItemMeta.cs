/*
 * Enum property definition item metadata with no members of its own; the constructor only forwards
 * the object type and two interface metas to SimpleRowPropertyDefinitionItemMeta.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumPropertyDefinitionItemMeta : SimpleRowPropertyDefinitionItemMeta
    {
        public EnumPropertyDefinitionItemMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta) : base(objectType, intfDeleteableApiObjectMeta, intfAbleToHaveIdMeta)
        {

        }
    }
}
