/*
 * Describes an element API object type as metadata. The constructor passes the object type to
 * ApiObjectMeta and registers the eighteen interface metas it receives. It then registers one role
 * attribute, three collections and nine operations by name, and keeps each returned meta in a
 * get-only property. Callers reach a member through these typed properties rather than through its
 * name string. Because the properties are get-only, they are assigned only in this constructor.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ElementMeta : ApiObjectMeta
    {
        /// <summary>
        /// Takes one meta per supported interface. Each of the eighteen is handed to
        /// RegisterInterface in the same order as the parameters are declared.
        /// </summary>
        public ElementMeta(ObjectType objectType, IntfGroupPropertyOwnerMeta intfGroupPropertyOwnerMeta, IntfPropertyOwnerMeta intfPropertyOwnerMeta, IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfDocumentOwnerMeta intfDocumentOwnerMeta, IntfSerialNumberOwnerMeta intfSerialNumberOwnerMeta, IntfApplicableApiObjectMeta intfApplicableApiObjectMeta, IntfAbleToHaveUniqueIdMeta intfAbleToHaveUniqueIdMeta, IntfAbleToBeRecentMeta intfAbleToBeRecentMeta, IntfAbleToBeFavoriteMeta intfAbleToBeFavoriteMeta, IntfLinkableMeta intfLinkableMeta, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta, IntfAbleToHaveElementFactoryLocationMeta intfAbleToHaveElementFactoryLocationMeta) : base(objectType)
        {
            // All interfaces are registered before any of the element's own attributes,
            // collections or operations.
            RegisterInterface(intfGroupPropertyOwnerMeta);
            RegisterInterface(intfPropertyOwnerMeta);
            RegisterInterface(intfPropertyValueOwnerMeta);
            RegisterInterface(intfAbleToHaveIdMeta);
            RegisterInterface(intfBaseGroupMemberMeta);
            RegisterInterface(intfAbleToHaveChangeableNameMeta);
            RegisterInterface(intfAbleToHaveNameMeta);
            RegisterInterface(intfAbleToHaveDescriptionMeta);
            RegisterInterface(intfDeleteableApiObjectMeta);
            RegisterInterface(intfDocumentOwnerMeta);
            RegisterInterface(intfSerialNumberOwnerMeta);
            RegisterInterface(intfApplicableApiObjectMeta);
            RegisterInterface(intfAbleToHaveUniqueIdMeta);
            RegisterInterface(intfAbleToBeRecentMeta);
            RegisterInterface(intfAbleToBeFavoriteMeta);
            RegisterInterface(intfLinkableMeta);
            RegisterInterface(intfLocateableApiObjectMeta);
            RegisterInterface(intfAbleToHaveElementFactoryLocationMeta);

            // OwnerGroup is the only attribute registered here, and it is tagged MemberTypes.Role,
            // whereas the enum item metas tag their Value with MemberTypes.Attribute.
            OwnerGroup = RegisterAttributeMeta("OwnerGroup", MemberTypes.Role);
            // Collections are registered by name alone and carry no OperationOptions.
            Viewpoints = RegisterCollectionMeta("Viewpoints");
            ExtraLocations = RegisterCollectionMeta("ExtraLocations");
            AvailableLinkDefinitionEndsForCompatibilitySearch = RegisterCollectionMeta("AvailableLinkDefinitionEndsForCompatibilitySearch");
            // Five operations here use OperationOptions.Unsafe: this copy, the plural link and
            // unlink, creating an extra location, and the move. The other four use None.
            CopyToByDestinationGroupAndNameOfTheCopyAndOptions = RegisterOperationMeta("CopyToByDestinationGroupAndNameOfTheCopyAndOptions", OperationOptions.Unsafe);
            // The single-viewpoint link and unlink use None, while their plural counterparts on
            // the next lines use Unsafe, so the flag differs between the two forms of the same
            // action.
            LinkViewpointByViewpoint = RegisterOperationMeta("LinkViewpointByViewpoint", OperationOptions.None);
            LinkViewpointsByViewpoints = RegisterOperationMeta("LinkViewpointsByViewpoints", OperationOptions.Unsafe);
            UnlinkViewpointByViewpoint = RegisterOperationMeta("UnlinkViewpointByViewpoint", OperationOptions.None);
            UnlinkViewpointsByViewpoints = RegisterOperationMeta("UnlinkViewpointsByViewpoints", OperationOptions.Unsafe);
            GetBOSimpleLocation = RegisterOperationMeta("GetBOSimpleLocation", OperationOptions.None);
            CreateExtraLocationByExtraLocation = RegisterOperationMeta("CreateExtraLocationByExtraLocation", OperationOptions.Unsafe);
            // MoveToByDestinationGroup is Unsafe, while CanMoveToByDestinationGroup, registered
            // right after it, uses None.
            MoveToByDestinationGroup = RegisterOperationMeta("MoveToByDestinationGroup", OperationOptions.Unsafe);
            CanMoveToByDestinationGroup = RegisterOperationMeta("CanMoveToByDestinationGroup", OperationOptions.None);
        }
        /// <summary>
        /// Each get-only property holds the meta returned by its registration call in the
        /// constructor, and each registration string equals the property's own name.
        /// </summary>
        public Welletec.Polynom.Api.Metadata.Base.AttributeMeta OwnerGroup { get; }
        public Welletec.Polynom.Api.Metadata.Base.CollectionMeta Viewpoints { get; }
        public Welletec.Polynom.Api.Metadata.Base.CollectionMeta ExtraLocations { get; }
        public Welletec.Polynom.Api.Metadata.Base.CollectionMeta AvailableLinkDefinitionEndsForCompatibilitySearch { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta CopyToByDestinationGroupAndNameOfTheCopyAndOptions { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta LinkViewpointByViewpoint { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta LinkViewpointsByViewpoints { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta UnlinkViewpointByViewpoint { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta UnlinkViewpointsByViewpoints { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta GetBOSimpleLocation { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta CreateExtraLocationByExtraLocation { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta MoveToByDestinationGroup { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta CanMoveToByDestinationGroup { get; }
    }
}
