/*
 * Scope subclass that adds no behaviour of its own; it only hands its meta and object id to
 * PropertyOwnerScope.
 */
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

internal class LinkedWithPropertyOwnerScope : PropertyOwnerScope
{
    #region constructors

    public LinkedWithPropertyOwnerScope(ApiObjectMeta apiObjectMeta, int objectId)
        : base(apiObjectMeta, objectId)
    {

    }

    #endregion
}
