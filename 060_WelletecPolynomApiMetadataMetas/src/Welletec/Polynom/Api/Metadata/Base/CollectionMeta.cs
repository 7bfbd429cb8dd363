/*
 * A member meta whose kind is always MemberTypes.Collection; the caller supplies only the owner,
 * index and name.
 */
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Metadata.Base
{
    public class CollectionMeta : MemberMeta
    {
        public CollectionMeta(ClassifierMeta classifier, int index, string name) : base(classifier, index, name, MemberTypes.Collection)
        {
        }
    }
}
