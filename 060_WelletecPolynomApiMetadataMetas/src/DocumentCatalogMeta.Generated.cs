/*
 * Describes a document catalog type on top of MultiCatalogMeta and adds one operation for creating
 * document groups. The constructor passes part of the interface metas to the base and registers
 * the rest itself. The operation's name matches the one DocumentGroupMeta registers, so a lookup
 * by that member name finds it on both types.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class DocumentCatalogMeta : MultiCatalogMeta
    {
        /// <summary>
        /// Fifteen interface metas arrive and ten of them go to the base constructor. The
        /// property-owner-scope, document-group-owner, base-group-owner, changeable-name, name and
        /// structure-item metas are registered in the body.
        /// </summary>
        public DocumentCatalogMeta(ObjectType objectType, IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta, IntfDocumentGroupOwnerMeta intfDocumentGroupOwnerMeta, IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfStructureItemMeta intfStructureItemMeta, IntfCatalogWithSecurityMeta intfCatalogWithSecurityMeta, IntfStructureItemWithSecurityMeta intfStructureItemWithSecurityMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfStructureItemWithTableSettingsMeta intfStructureItemWithTableSettingsMeta, IntfFormulaAppointerMeta intfFormulaAppointerMeta, IntfAbleToHaveClassIdMeta intfAbleToHaveClassIdMeta, IntfConceptAppointerMeta intfConceptAppointerMeta, IntfReferenceEntryMeta intfReferenceEntryMeta, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta) : base(objectType, intfCatalogWithSecurityMeta, intfStructureItemWithSecurityMeta, intfAbleToHaveIdMeta, intfStructureItemWithTableSettingsMeta, intfFormulaAppointerMeta, intfAbleToHaveClassIdMeta, intfConceptAppointerMeta, intfReferenceEntryMeta, intfLocateableApiObjectMeta, intfAbleToHaveNameMeta)
        {
            RegisterInterface(intfPropertyOwnerScopeMeta);
            RegisterInterface(intfDocumentGroupOwnerMeta);
            RegisterInterface(intfBaseGroupOwnerMeta);
            RegisterInterface(intfAbleToHaveChangeableNameMeta);
            // intfAbleToHaveNameMeta is the one meta that is both passed to the base constructor
            // and registered here.
            RegisterInterface(intfAbleToHaveNameMeta);
            RegisterInterface(intfStructureItemMeta);
            CreateDocumentGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType = RegisterOperationMeta(nameof(CreateDocumentGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType), OperationOptions.None);
        }

        public OperationMeta CreateDocumentGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType { get; }
    }
}
