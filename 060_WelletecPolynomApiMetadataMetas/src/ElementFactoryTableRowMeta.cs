/*
 * Holds the metadata for one row of an element factory table. Seven interface metas are
 * registered, then three role attributes, a Guid attribute, a CoreProperties collection and two
 * create operations.
 */
using Welletec.Polynom.Api.Metadata.Base;
using System;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ElementFactoryTableRowMeta : ApiObjectMeta
    {
        public ElementFactoryTableRowMeta(ObjectType objectType, IntfPropertyOwnerMeta intfPropertyOwnerMeta, IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfLinkableMeta intfLinkableMeta, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta) : base(objectType)
        {
            this.RegisterInterface<IntfPropertyOwnerMeta>(intfPropertyOwnerMeta);
            this.RegisterInterface<IntfPropertyValueOwnerMeta>(intfPropertyValueOwnerMeta);
            this.RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
            this.RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
            this.RegisterInterface<IntfAbsoluteCodeableApiObjectMeta>(intfAbsoluteCodeableApiObjectMeta);
            // Among the metas shown here, IntfLinkableMeta is registered only on this row meta.
            this.RegisterInterface<IntfLinkableMeta>(intfLinkableMeta);
            this.RegisterInterface<IntfLocateableApiObjectMeta>(intfLocateableApiObjectMeta);

            // ElementFactoryTable, Viewpoint2dFactoryTable and Viewpoint3dFactoryTable are all
            // MemberTypes.Role. The two viewpoint roles each have a matching create operation
            // below.
            this.ElementFactoryTable = this.RegisterAttributeMeta("ElementFactoryTable", MemberTypes.Role);
            this.Viewpoint2dFactoryTable = this.RegisterAttributeMeta("Viewpoint2dFactoryTable", MemberTypes.Role);
            this.Viewpoint3dFactoryTable = this.RegisterAttributeMeta("Viewpoint3dFactoryTable", MemberTypes.Role);
            // Guid is the only plain MemberTypes.Attribute member on the row.
            this.Guid = this.RegisterAttributeMeta("Guid", MemberTypes.Attribute);
            this.CoreProperties = this.RegisterCollectionMeta("CoreProperties");
            // Neither create operation passes OperationOptions, so this class registers no
            // operation flagged Unsafe.
            this.CreateViewpoint2dFactoryTable = this.RegisterOperationMeta("CreateViewpoint2dFactoryTable");
            this.CreateViewpoint3dFactoryTable = this.RegisterOperationMeta("CreateViewpoint3dFactoryTable");
        }

        public AttributeMeta ElementFactoryTable { get; }

        public AttributeMeta Viewpoint2dFactoryTable { get; }
        
        public AttributeMeta Viewpoint3dFactoryTable { get; }

        public AttributeMeta Guid { get; }

        public CollectionMeta CoreProperties { get; }

        public OperationMeta CreateViewpoint2dFactoryTable { get; }

        public OperationMeta CreateViewpoint3dFactoryTable { get; }
    }
}
