/*
 * Viewpoint metadata derives from ApiObjectMeta directly. All fourteen interface metas given to
 * the constructor are registered in the body, one RegisterInterface call per parameter in
 * parameter order, and none are passed to the base. It then registers an OwnerGroup Role
 * attribute, an Elements collection and eight operations. These cover linking and unlinking one or
 * many elements, copying to a destination group, two path lookups and an event-processing
 * override.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ViewpointMeta : ApiObjectMeta
    {
        public ViewpointMeta(ObjectType objectType,
            IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
            IntfPropertyOwnerMeta intfPropertyOwnerMeta,
            IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta,
            IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
            IntfBaseGroupMemberMeta intfBaseGroupMemberMeta,
            IntfLocateableApiObjectMeta intfLocateableApiObjectMeta,
            IntfSerialNumberOwnerMeta intfSerialNumberOwnerMeta,
            IntfAbleToHaveUniqueIdMeta intfAbleToHaveUniqueIdMeta,
            IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
            IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
            IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta,
            IntfAbleToBeFavoriteMeta intfAbleToBeFavoriteMeta,
            IntfAbleToHaveElementFactoryLocationMeta intfAbleToHaveElementFactoryLocationMeta,
            IntfAbleToBeRecentMeta intfAbleToBeRecentMeta) :
                base(objectType)
        {
            // Each call is keyed by a generic type argument equal to the parameter's declared
            // type. Swapping two differently typed arguments at a call site therefore fails to
            // compile instead of registering the wrong interface.
            RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
            RegisterInterface<IntfPropertyOwnerMeta>(intfPropertyOwnerMeta);
            RegisterInterface<IntfPropertyValueOwnerMeta>(intfPropertyValueOwnerMeta);
            RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
            RegisterInterface<IntfBaseGroupMemberMeta>(intfBaseGroupMemberMeta);
            RegisterInterface<IntfLocateableApiObjectMeta>(intfLocateableApiObjectMeta);
            RegisterInterface<IntfSerialNumberOwnerMeta>(intfSerialNumberOwnerMeta);
            RegisterInterface<IntfAbleToHaveUniqueIdMeta>(intfAbleToHaveUniqueIdMeta);
            RegisterInterface<IntfAbleToHaveChangeableNameMeta>(intfAbleToHaveChangeableNameMeta);
            RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
            RegisterInterface<IntfAbleToHaveDescriptionMeta>(intfAbleToHaveDescriptionMeta);
            RegisterInterface<IntfAbleToBeFavoriteMeta>(intfAbleToBeFavoriteMeta);
            RegisterInterface<IntfAbleToHaveElementFactoryLocationMeta>(intfAbleToHaveElementFactoryLocationMeta);
            RegisterInterface<IntfAbleToBeRecentMeta>(intfAbleToBeRecentMeta);

            // OwnerGroup is a Role attribute, unlike the inherited ObjectInfo and WriteAccess.
            // Elements is a CollectionMeta created through RegisterCollectionMeta.
            OwnerGroup = RegisterAttributeMeta(nameof(OwnerGroup), MemberTypes.Role);
            Elements = RegisterCollectionMeta(nameof(Elements));

            // Single-element and multi-element variants are separate operations with their own
            // names. Like unlinking and copying below, they carry OperationOptions.Unsafe.
            LinkElementByElement = RegisterOperationMeta(nameof(LinkElementByElement), OperationOptions.Unsafe);
            LinkElementsByElements = RegisterOperationMeta(nameof(LinkElementsByElements), OperationOptions.Unsafe);

            UnlinkElementByElement = RegisterOperationMeta(nameof(UnlinkElementByElement), OperationOptions.Unsafe);
            UnlinkElementsByElements = RegisterOperationMeta(nameof(UnlinkElementsByElements), OperationOptions.Unsafe);

            // Copying carries OperationOptions.Unsafe, matching the link and unlink operations
            // above.
            CopyToByDestinationGroupAndNameOfTheCopyAndOptions = RegisterOperationMeta(nameof(CopyToByDestinationGroupAndNameOfTheCopyAndOptions), OperationOptions.Unsafe);

            // Both path operations are registered without options, so neither carries NoEvents or
            // Unsafe.
            GetPreviewPathByCustomParameterValues = RegisterOperationMeta(nameof(GetPreviewPathByCustomParameterValues));
            GetSpecificFormatPathByFileFormatAndCustomParameterValues = RegisterOperationMeta(nameof(GetSpecificFormatPathByFileFormatAndCustomParameterValues));

            // Registered with default options, like the path lookups, rather than with NoEvents.
            OnEventProcessingOverrideByPublisherAndEvent = RegisterOperationMeta(nameof(OnEventProcessingOverrideByPublisherAndEvent));
        }

        // Attributes

        public AttributeMeta OwnerGroup { get; }
        public CollectionMeta Elements { get; }

        // Operations

        public OperationMeta LinkElementByElement { get;  }
        public OperationMeta LinkElementsByElements { get; }

        public OperationMeta UnlinkElementByElement { get; }
        public OperationMeta UnlinkElementsByElements { get; }

        public OperationMeta CopyToByDestinationGroupAndNameOfTheCopyAndOptions { get; }

        public OperationMeta GetPreviewPathByCustomParameterValues { get; }
        public OperationMeta GetSpecificFormatPathByFileFormatAndCustomParameterValues { get; }

        public OperationMeta OnEventProcessingOverrideByPublisherAndEvent { get; }
    }
}
