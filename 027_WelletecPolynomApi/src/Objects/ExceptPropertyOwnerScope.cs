/*
 * A property owner scope with no behaviour of its own beyond its meta and object id.
 */
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

internal class ExceptPropertyOwnerScope : PropertyOwnerScope
{
    public ExceptPropertyOwnerScope(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }
}
