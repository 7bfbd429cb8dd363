/*
 * Describes a document group type on top of MultiGroupMeta. Beyond what the base registers, it
 * adds parent-group and parent-catalog links, the Documents collection, and operations for
 * statistics, adding and removing documents, copying, moving and creating documents and
 * sub-groups. The Add, Remove, Copy and Move operations use OperationOptions.Unsafe, while the Can
 * checks, Statistic and both Create operations use None.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class DocumentGroupMeta : MultiGroupMeta
    {
        /// <summary>
        /// Eighteen interface metas arrive. The last fourteen parameters go to the base constructor
        /// in the same order, and the first four are registered in the body, so each one is handled
        /// in exactly one place.
        /// </summary>
        public DocumentGroupMeta(ObjectType objectType, IntfDocumentGroupOwnerMeta intfDocumentGroupOwnerMeta, IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta, IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta, IntfStructureItemMeta intfStructureItemMeta, IntfReferenceEntryMeta intfReferenceEntryMeta, IntfConceptAppointerMeta intfConceptAppointerMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfGroupWithSecurityMeta intfGroupWithSecurityMeta, IntfStructureItemWithSecurityMeta intfStructureItemWithSecurityMeta, IntfFormulaAppointerMeta intfFormulaAppointerMeta, IntfStructureItemWithTableSettingsMeta intfStructureItemWithTableSettingsMeta, IntfAbleToHaveClassIdMeta intfAbleToHaveClassIdMeta, IntfAbleToHaveIconMeta intfAbleToHaveIconMeta, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfReferenceEntryMeta, intfConceptAppointerMeta, intfAbleToHaveIdMeta, intfDeleteableApiObjectMeta, intfGroupWithSecurityMeta, intfStructureItemWithSecurityMeta, intfFormulaAppointerMeta, intfStructureItemWithTableSettingsMeta, intfAbleToHaveClassIdMeta, intfAbleToHaveIconMeta, intfLocateableApiObjectMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
        {
            RegisterInterface(intfDocumentGroupOwnerMeta);
            RegisterInterface(intfBaseGroupOwnerMeta);
            RegisterInterface(intfPropertyOwnerScopeMeta);
            RegisterInterface(intfStructureItemMeta);
            // Both parent links combine MemberTypes.Attribute with Undefined and are not
            // registered as Role, unlike SuperDepartment on DepartmentMeta.
            ParentGroup = RegisterAttributeMeta(nameof(ParentGroup), MemberTypes.Attribute | MemberTypes.Undefined);
            ParentCatalog = RegisterAttributeMeta(nameof(ParentCatalog), MemberTypes.Attribute | MemberTypes.Undefined);
            // Documents is the only collection this class adds; any others come from the base.
            Documents = RegisterCollectionMeta(nameof(Documents));
            Statistic = RegisterOperationMeta(nameof(Statistic), OperationOptions.None);
            // There are two add variants, the second also taking a multi-cataloged item id, and
            // both are Unsafe. The single CanAddDocumentByDocument check mirrors only the first
            // one's name.
            AddDocumentByDocument = RegisterOperationMeta(nameof(AddDocumentByDocument), OperationOptions.Unsafe);
            AddDocumentByDocumentAndMultiCatalogedItemId = RegisterOperationMeta(nameof(AddDocumentByDocumentAndMultiCatalogedItemId), OperationOptions.Unsafe);
            CanAddDocumentByDocument = RegisterOperationMeta(nameof(CanAddDocumentByDocument), OperationOptions.None);
            RemoveDocumentByDocument = RegisterOperationMeta(nameof(RemoveDocumentByDocument), OperationOptions.Unsafe);
            // Copying takes the target group owner, a name for the copy and options, and is
            // registered as Unsafe like the other operations that change group contents or
            // placement.
            CopyToByGroupOwnerAndNameOfTheCopyAndOptions = RegisterOperationMeta(nameof(CopyToByGroupOwnerAndNameOfTheCopyAndOptions), OperationOptions.Unsafe);
            // The check and the move take the same group-owner argument by name. The check is
            // registered with None and the move with Unsafe.
            CanMoveToByGroupOwner = RegisterOperationMeta(nameof(CanMoveToByGroupOwner), OperationOptions.None);
            MoveToByGroupOwner = RegisterOperationMeta(nameof(MoveToByGroupOwner), OperationOptions.Unsafe);
            // Creating a document uses OperationOptions.None, unlike AddDocumentByDocument.
            CreateDocumentByNameAndDescriptionAndDesignationAndCreationDateAndIdAndStorageTypeAndProtection = RegisterOperationMeta(nameof(CreateDocumentByNameAndDescriptionAndDesignationAndCreationDateAndIdAndStorageTypeAndProtection), OperationOptions.None);
            // DocumentCatalogMeta registers an operation with this same name, so a document group
            // can be created through either type's meta under one member name.
            CreateDocumentGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType = RegisterOperationMeta(nameof(CreateDocumentGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType), OperationOptions.None);
        }

        public AttributeMeta ParentGroup { get; }
        public AttributeMeta ParentCatalog { get; }

        public CollectionMeta Documents { get; }
        public OperationMeta Statistic { get; }
        public OperationMeta AddDocumentByDocument { get; }
        public OperationMeta AddDocumentByDocumentAndMultiCatalogedItemId { get; }
        public OperationMeta CanAddDocumentByDocument { get; }
        public OperationMeta RemoveDocumentByDocument { get; }
        public OperationMeta CopyToByGroupOwnerAndNameOfTheCopyAndOptions { get; }
        public OperationMeta CanMoveToByGroupOwner { get; }
        public OperationMeta MoveToByGroupOwner { get; }
        public OperationMeta CreateDocumentByNameAndDescriptionAndDesignationAndCreationDateAndIdAndStorageTypeAndProtection { get; }
        public OperationMeta CreateDocumentGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType { get; }
    }
}
