/*
 * Viewpoint factory table metadata is built from four interface metas supplied by the caller plus
 * its own members. The constructor first lets ApiObjectMeta record the ObjectType and register the
 * common attributes and operations. It then registers the four interfaces, a Role attribute, a
 * collection of rows and a row-creating operation with default options.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ViewpointFactoryTableMeta : ApiObjectMeta
    {
        public ViewpointFactoryTableMeta(ObjectType objectType,
            IntfConceptAppointerMeta intfConceptAppointerMeta,
            IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
            IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
            IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta) :
            base(objectType)
        {
            // Each registration is keyed by the generic type argument matching the parameter's
            // declared type.
            RegisterInterface<IntfConceptAppointerMeta>(intfConceptAppointerMeta);
            RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
            RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
            RegisterInterface<IntfPropertyOwnerScopeMeta>(intfPropertyOwnerScopeMeta);

            // ElementFactoryTableRow is a Role member, while the rows are exposed as a
            // CollectionMeta.
            ElementFactoryTableRow = RegisterAttributeMeta(nameof(ElementFactoryTableRow), MemberTypes.Role);
            ViewpointFactoryTableRows = RegisterCollectionMeta(nameof(ViewpointFactoryTableRows));
            CreateViewpointFactoryTableRow = RegisterOperationMeta(nameof(CreateViewpointFactoryTableRow));
        }

        public AttributeMeta ElementFactoryTableRow { get; }
        public CollectionMeta ViewpointFactoryTableRows { get; }
        public OperationMeta CreateViewpointFactoryTableRow { get; }
    }
}
