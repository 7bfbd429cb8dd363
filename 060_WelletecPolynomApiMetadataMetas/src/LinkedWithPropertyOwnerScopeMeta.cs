/*
 * Scope metadata bound to ObjectType.LinkedWithPropertyOwnerScope; the PropertyOwnerScopeMeta base
 * registers the scope interface meta it is given.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class LinkedWithPropertyOwnerScopeMeta : PropertyOwnerScopeMeta
    {
        public LinkedWithPropertyOwnerScopeMeta(IntfPropertyOwnerScopeMeta propertyOwnerScopeMeta) :
            base(ObjectType.LinkedWithPropertyOwnerScope, propertyOwnerScopeMeta)
        {
        }
    }
}
