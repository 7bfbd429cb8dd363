/*
 * Bool enum property value metadata; it passes ObjectType.AbstractClass and adds no members.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumBoolPropValueMeta : EnumWithDescriptionPropValueMeta
    {
        public EnumBoolPropValueMeta()
            : base(ObjectType.AbstractClass)
        {
        }
    }
}
