/*
 * Property owner scope that adds nothing to its base beyond a distinct type.
 */
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    internal class UnionPropertyOwnerScope : PropertyOwnerScope
    {
        public UnionPropertyOwnerScope(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }
    }
}
