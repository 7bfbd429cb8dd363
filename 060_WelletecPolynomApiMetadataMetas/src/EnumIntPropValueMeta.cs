/*
 * Int enum property value metadata; it passes ObjectType.AbstractClass and adds no members.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumIntPropValueMeta : EnumWithDescriptionPropValueMeta
    {
        public EnumIntPropValueMeta()
            : base(ObjectType.AbstractClass)
        {
        }
    }
}
