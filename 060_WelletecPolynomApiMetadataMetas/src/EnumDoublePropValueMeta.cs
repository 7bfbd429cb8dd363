/*
 * Double enum property value metadata; it passes ObjectType.AbstractClass and adds no members.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumDoublePropValueMeta : EnumWithDescriptionPropValueMeta
    {
        public EnumDoublePropValueMeta()
            : base(ObjectType.AbstractClass)
        {
        }
    }
}
