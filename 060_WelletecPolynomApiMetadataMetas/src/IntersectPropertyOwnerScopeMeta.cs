/*
 * Scope metadata bound to ObjectType.IntersectPropertyOwnerScope; the PropertyOwnerScopeMeta base
 * registers the scope interface meta it is given.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class IntersectPropertyOwnerScopeMeta : PropertyOwnerScopeMeta
    {
        public IntersectPropertyOwnerScopeMeta(IntfPropertyOwnerScopeMeta propertyOwnerScopeMeta) :
            base(ObjectType.IntersectPropertyOwnerScope, propertyOwnerScopeMeta)
        {
        }
    }
}
