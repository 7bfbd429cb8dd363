/*
 * Link definition classification tree registered under ILinkableEndsTree that adds no members and
 * inherits all state and SetValue handling.
 */
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

[ApiObjectContainer(typeof(ILinkableEndsTree))]
internal class LinkableEndsTree : LinkDefClassificationTree, ILinkableEndsTree
{
    public LinkableEndsTree(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }
}
