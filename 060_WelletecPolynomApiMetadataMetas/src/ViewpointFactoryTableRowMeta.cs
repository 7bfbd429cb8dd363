/*
 * Metadata for one row of a viewpoint factory table. After the ApiObjectMeta base registers the
 * shared members, the constructor registers six interface metas from the caller, each under its
 * own generic type, and then one Role attribute, ViewpointFactoryTable. Unlike
 * ViewpointFactoryTableMeta, it declares no collections or operations of its own.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ViewpointFactoryTableRowMeta : ApiObjectMeta
    {
        public ViewpointFactoryTableRowMeta(ObjectType objectType,
            IntfPropertyOwnerMeta intfPropertyOwnerMeta,
            IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta,
            IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
            IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
            IntfCodeableApiObjectMeta intfCodeableApiObjectMeta,
            IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta) :
            base(objectType)
        {
            RegisterInterface<IntfPropertyOwnerMeta>(intfPropertyOwnerMeta);
            RegisterInterface<IntfPropertyValueOwnerMeta>(intfPropertyValueOwnerMeta);
            RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
            RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
            RegisterInterface<IntfCodeableApiObjectMeta>(intfCodeableApiObjectMeta);
            RegisterInterface<IntfAbsoluteCodeableApiObjectMeta>(intfAbsoluteCodeableApiObjectMeta);

            // Like ElementFactoryTableRow in ViewpointFactoryTableMeta, this is registered as a
            // Role member rather than with the default member type.
            ViewpointFactoryTable = RegisterAttributeMeta(nameof(ViewpointFactoryTable), MemberTypes.Role);
        }

        public AttributeMeta ViewpointFactoryTable { get; }
    }
}
