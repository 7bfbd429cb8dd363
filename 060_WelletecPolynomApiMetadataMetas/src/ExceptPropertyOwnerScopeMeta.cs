/*
 * Scope metadata bound to ObjectType.ExceptPropertyOwnerScope; the PropertyOwnerScopeMeta base
 * registers the scope interface meta it is given.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ExceptPropertyOwnerScopeMeta : PropertyOwnerScopeMeta
    {
        public ExceptPropertyOwnerScopeMeta(IntfPropertyOwnerScopeMeta propertyOwnerScopeMeta) :
            base(ObjectType.ExceptPropertyOwnerScope, propertyOwnerScopeMeta)
        {
        }
    }
}
