/*
 * API object metadata that passes ObjectType.AbstractClass and has no members of its own.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class LicenseMeta : ApiObjectMeta
    {
        public LicenseMeta() : base(ObjectType.AbstractClass)
        {
        }
    }
}
