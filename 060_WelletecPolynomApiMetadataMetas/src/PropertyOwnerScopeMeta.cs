/*
 * Common base of the scope metas. It keeps the given ObjectType through ApiObjectMeta and then
 * registers the supplied IntfPropertyOwnerScopeMeta as an interface.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class PropertyOwnerScopeMeta : ApiObjectMeta
    {
        public PropertyOwnerScopeMeta(ObjectType objectType, IntfPropertyOwnerScopeMeta propertyOwnerScopeMeta) :
            base(objectType)
        {
            RegisterInterface<IntfPropertyOwnerScopeMeta>(propertyOwnerScopeMeta);
        }
    }
}
