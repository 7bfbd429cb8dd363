/*
 * Shared base for the enum property value metas; it forwards the given ObjectType to
 * PropertyValueMeta unchanged.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumWithDescriptionPropValueMeta : PropertyValueMeta
    {
        public EnumWithDescriptionPropValueMeta(ObjectType objectType)
            : base(objectType)
        {
        }
    }
}
