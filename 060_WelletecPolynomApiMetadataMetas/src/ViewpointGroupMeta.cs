/*
 * Viewpoint group metadata receives seventeen interface metas and divides them between its base
 * and its own body. The ObjectType goes to the BaseGroupMeta constructor with five of them: the
 * locateable, id, changeable-name, name and description metas. The constructor body registers
 * thirteen interface metas. It then registers a Viewpoints collection, two Role attributes for the
 * parent catalog and parent group, two creation operations and three copy or move operations.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ViewpointGroupMeta : BaseGroupMeta
    {
        public ViewpointGroupMeta(ObjectType objectType,
            IntfConceptAppointerMeta intfConceptAppointerMeta,
            IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
            IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
            IntfViewpointGroupOwnerMeta intfViewpointGroupOwnerMeta,
            IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta,
            IntfGroupWithSecurityMeta intfGroupWithSecurityMeta,
            IntfStructureItemWithSecurityMeta intfStructureItemWithSecurityMeta,
            IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta,
            IntfFormulaAppointerMeta intfFormulaAppointerMeta,
            IntfStructureItemWithTableSettingsMeta intfStructureItemWithTableSettingsMeta,
            IntfAbleToHaveClassIdMeta intfAbleToHaveClassIdMeta,
            IntfAbleToHaveIconMeta intfAbleToHaveIconMeta,
            IntfStructureItemMeta intfStructureItemMeta,
            IntfLocateableApiObjectMeta intfLocateableApiObjectMeta,
            IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
            IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
            IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) :
            base(objectType, intfLocateableApiObjectMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
        {
            // Interfaces are registered before this class's own attributes and operations, in
            // parameter order. The locateable, changeable-name, name and description metas are
            // left out here because only the base receives them.
            RegisterInterface<IntfConceptAppointerMeta>(intfConceptAppointerMeta);
            RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
            RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
            RegisterInterface<IntfViewpointGroupOwnerMeta>(intfViewpointGroupOwnerMeta);
            RegisterInterface<IntfBaseGroupOwnerMeta>(intfBaseGroupOwnerMeta);
            RegisterInterface<IntfGroupWithSecurityMeta>(intfGroupWithSecurityMeta);
            RegisterInterface<IntfStructureItemWithSecurityMeta>(intfStructureItemWithSecurityMeta);
            RegisterInterface<IntfPropertyOwnerScopeMeta>(intfPropertyOwnerScopeMeta);
            RegisterInterface<IntfFormulaAppointerMeta>(intfFormulaAppointerMeta);
            RegisterInterface<IntfStructureItemWithTableSettingsMeta>(intfStructureItemWithTableSettingsMeta);
            RegisterInterface<IntfAbleToHaveClassIdMeta>(intfAbleToHaveClassIdMeta);
            RegisterInterface<IntfAbleToHaveIconMeta>(intfAbleToHaveIconMeta);
            RegisterInterface<IntfStructureItemMeta>(intfStructureItemMeta);

            // Viewpoints is the only collection this constructor registers; it goes through
            // RegisterCollectionMeta and so is typed CollectionMeta, not AttributeMeta.
            Viewpoints = RegisterCollectionMeta(nameof(Viewpoints));

            // ParentCatalog and ParentGroup are both MemberTypes.Role attributes, whereas
            // ObjectInfo and WriteAccess from ApiObjectMeta use the default member type.
            ParentCatalog = RegisterAttributeMeta(nameof(ParentCatalog), MemberTypes.Role);
            ParentGroup = RegisterAttributeMeta(nameof(ParentGroup), MemberTypes.Role);

            // Both creation operations keep default options, unlike the copy and move operations
            // registered below.
            CreateViewpointGroupByNameAndIconCodeAndIdAndStorageType = RegisterOperationMeta(nameof(CreateViewpointGroupByNameAndIconCodeAndIdAndStorageType));
            CreateViewpointByNameAndIdAndStorageTypeAndProtection = RegisterOperationMeta(nameof(CreateViewpointByNameAndIdAndStorageTypeAndProtection));

            // Copying and moving carry OperationOptions.Unsafe, but the CanMoveToByGroupOwner
            // check between them does not. The same split appears in IntfFormulaTargetMeta, where
            // CanAddAppointedFormula keeps default options.
            CopyToByGroupOwnerAndNameOfTheCopyAndOptions = RegisterOperationMeta(nameof(CopyToByGroupOwnerAndNameOfTheCopyAndOptions), OperationOptions.Unsafe);
            CanMoveToByGroupOwner = RegisterOperationMeta(nameof(CanMoveToByGroupOwner));
            MoveToByGroupOwner = RegisterOperationMeta(nameof(MoveToByGroupOwner), OperationOptions.Unsafe);
        }

        // Attributes

        public CollectionMeta Viewpoints { get; }
        public AttributeMeta ParentCatalog { get; }
        public AttributeMeta ParentGroup { get; }

        // Operations

        public OperationMeta CreateViewpointGroupByNameAndIconCodeAndIdAndStorageType { get; }
        public OperationMeta CreateViewpointByNameAndIdAndStorageTypeAndProtection { get; }

        public OperationMeta CopyToByGroupOwnerAndNameOfTheCopyAndOptions { get; }
        public OperationMeta CanMoveToByGroupOwner { get; }
        public OperationMeta MoveToByGroupOwner { get; }
    }
}
