/*
 * A classification tree for scopes that adds nothing beyond its own type, so all behaviour comes
 * from ClassificationTree.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal class ScopeClassificationTree : ClassificationTree, IScopeClassificationTree
    {
        public ScopeClassificationTree(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }
    }
}
