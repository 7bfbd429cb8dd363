/*
 * API object metadata whose object type is fixed to ObjectType.AllStandardReferences, adding no
 * members.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class AllStandardReferencesMeta : ApiObjectMeta
    {
        public AllStandardReferencesMeta()
            : base(ObjectType.AllStandardReferences)
        {
        }
    }
}
