/*
 * String enum property value metadata; it passes ObjectType.AbstractClass and adds no members.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumStringPropValueMeta : EnumWithDescriptionPropValueMeta
    {
        public EnumStringPropValueMeta()
            : base(ObjectType.AbstractClass)
        {
        }
    }
}
