/*
 * Builds the catalog's metadata on top of MultiCatalogMeta. The constructor receives twenty
 * interface descriptors; ten of them go to the base constructor, in an order that differs from
 * this parameter list. Once the base returns, eleven RegisterInterface calls register further
 * descriptors. Two operations of the catalog's own are registered last. The descriptors are all
 * supplied by the caller, so this class builds none of them.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class CatalogMeta : MultiCatalogMeta
	{
		/// <summary>
		/// When changing the base call, match MultiCatalogMeta's parameter order rather than this
		/// list's order; for example intfCatalogWithSecurityMeta is twelfth here but first in the
		/// base call.
		/// </summary>
		public CatalogMeta(ObjectType objectType, IntfLinkScopeMeta intfLinkScopeMeta, IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfGroupOwnerMeta intfGroupOwnerMeta, IntfBaseGroupOwnerMeta intfBaseGroupOwnerMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta, IntfAbleToHaveIconMeta intfAbleToHaveIconMeta, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfStructureItemMeta intfStructureItemMeta, IntfCatalogWithSecurityMeta intfCatalogWithSecurityMeta, IntfStructureItemWithSecurityMeta intfStructureItemWithSecurityMeta, IntfStructureItemWithTableSettingsMeta intfStructureItemWithTableSettingsMeta, IntfFormulaAppointerMeta intfFormulaAppointerMeta, IntfAbleToHaveClassIdMeta intfAbleToHaveClassIdMeta, IntfConceptAppointerMeta intfConceptAppointerMeta, IntfReferenceEntryMeta intfReferenceEntryMeta, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta)
			: base(objectType, intfCatalogWithSecurityMeta, intfStructureItemWithSecurityMeta, intfAbleToHaveIdMeta, intfStructureItemWithTableSettingsMeta, intfFormulaAppointerMeta, intfAbleToHaveClassIdMeta, intfConceptAppointerMeta, intfReferenceEntryMeta, intfLocateableApiObjectMeta, intfAbleToHaveNameMeta)
		{
			// By C# rules these calls run only after the MultiCatalogMeta constructor has
			// returned, so whatever the base registers comes first.
			RegisterInterface<IntfLinkScopeMeta>(intfLinkScopeMeta);
			RegisterInterface<IntfPropertyOwnerScopeMeta>(intfPropertyOwnerScopeMeta);
			RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
			RegisterInterface<IntfGroupOwnerMeta>(intfGroupOwnerMeta);
			RegisterInterface<IntfBaseGroupOwnerMeta>(intfBaseGroupOwnerMeta);
			RegisterInterface<IntfAbleToHaveChangeableNameMeta>(intfAbleToHaveChangeableNameMeta);
			RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
			RegisterInterface<IntfAbleToHaveDescriptionMeta>(intfAbleToHaveDescriptionMeta);
			RegisterInterface<IntfAbleToHaveIconMeta>(intfAbleToHaveIconMeta);
			RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
			RegisterInterface<IntfStructureItemMeta>(intfStructureItemMeta);

			CreateGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType = RegisterOperationMeta("CreateGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType");
			// CopyTo... is flagged OperationOptions.Unsafe while CreateGroup... passes no option;
			// although their names list several inputs, this constructor passes only the name and
			// the flag.
			CopyToByDestinationReferenceAndNameOfTheCopyAndOptions = RegisterOperationMeta("CopyToByDestinationReferenceAndNameOfTheCopyAndOptions", OperationOptions.Unsafe);
		}

		public OperationMeta CreateGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType { get; }
		public OperationMeta CopyToByDestinationReferenceAndNameOfTheCopyAndOptions { get; }
	}
}
