/*
 * Declares a metadata type for ObjectType.AbstractClass with no members of its own.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class WideOperationMeta : ApiObjectMeta
    {
        public WideOperationMeta() : base(ObjectType.AbstractClass) { }
    }
}
