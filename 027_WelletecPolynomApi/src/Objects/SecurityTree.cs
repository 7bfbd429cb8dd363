/*
 * Forwards metadata and object id to Tree's constructor and adds no behavior of its own.
 */
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class SecurityTree : Tree, ISecurityTree
    {
        public SecurityTree(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        { }
    }
}
