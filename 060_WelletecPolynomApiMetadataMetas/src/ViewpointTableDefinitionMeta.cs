/*
 * Table definition metadata: after ApiObjectMeta registers its shared members, the constructor
 * registers four caller-supplied interface metas and one Role attribute, ElementFactory. It
 * declares no collections or operations of its own.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ViewpointTableDefinitionMeta : ApiObjectMeta
    {
        public ViewpointTableDefinitionMeta(ObjectType objectType,
            IntfPropertyOwnerMeta intfPropertyOwnerMeta,
            IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta,
            IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
            IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta) :
            base(objectType)
        {
            RegisterInterface<IntfPropertyOwnerMeta>(intfPropertyOwnerMeta);
            RegisterInterface<IntfPropertyValueOwnerMeta>(intfPropertyValueOwnerMeta);
            RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
            RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);

            // MemberTypes.Role here is the same member type used for ElementFactoryTableRow and
            // ViewpointFactoryTable in the factory table metas.
            ElementFactory = RegisterAttributeMeta(nameof(ElementFactory), MemberTypes.Role);
        }

        public AttributeMeta ElementFactory { get; }
    }
}
