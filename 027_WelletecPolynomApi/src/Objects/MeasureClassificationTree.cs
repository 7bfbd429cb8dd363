/*
 * Typed marker for a measure classification tree: it adds nothing to Tree and passes its metadata
 * and object id straight to the base constructor.
 */
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects;

internal class MeasureClassificationTree : Tree, IMeasureClassificationTree
{
    public MeasureClassificationTree(Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }
}
