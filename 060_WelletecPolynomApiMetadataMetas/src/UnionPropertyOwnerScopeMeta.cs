/*
 * Describes the ObjectType.UnionPropertyOwnerScope object type as a PropertyOwnerScopeMeta,
 * passing the given IntfPropertyOwnerScopeMeta straight to the base and adding no members.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class UnionPropertyOwnerScopeMeta : PropertyOwnerScopeMeta
    {
        public UnionPropertyOwnerScopeMeta(IntfPropertyOwnerScopeMeta propertyOwnerScopeMeta) : base(ObjectType.UnionPropertyOwnerScope, propertyOwnerScopeMeta)
        {
        }
    }
}
