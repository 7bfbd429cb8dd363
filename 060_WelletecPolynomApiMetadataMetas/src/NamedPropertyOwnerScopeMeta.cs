/*
 * Scope metadata bound to ObjectType.NamedPropertyOwnerScope. It adds a Name attribute, registered
 * after the base constructor has already registered the scope interface.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class NamedPropertyOwnerScopeMeta : PropertyOwnerScopeMeta
    {
        public NamedPropertyOwnerScopeMeta(IntfPropertyOwnerScopeMeta propertyOwnerScopeMeta) :
            base(ObjectType.NamedPropertyOwnerScope, propertyOwnerScopeMeta)
        {
            Name = RegisterAttributeMeta(nameof(Name));
        }

        public Base.AttributeMeta Name { get; }
    }
}
