/*
 * Extends BaseGroupMeta for a multi group. Five interface metas go to the base constructor, ten
 * are registered here, and one collection plus one operation are added. IntfAbleToHaveIdMeta is in
 * both sets, so it reaches the base and is also registered directly; the fourteen parameters cover
 * fifteen uses.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.MultiGroup"/>.
	/// </summary>
	public class MultiGroupMeta : BaseGroupMeta
	{
		/// <summary>
		/// The parameter order differs from the argument order in the base call. Positional callers
		/// must follow this parameter list, not the base call.
		/// </summary>
		public MultiGroupMeta(
			ObjectType objectType,
			IntfReferenceEntryMeta intfReferenceEntryMeta,
			IntfConceptAppointerMeta intfConceptAppointerMeta,
			IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
			IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
			IntfGroupWithSecurityMeta intfGroupWithSecurityMeta,
			IntfStructureItemWithSecurityMeta intfStructureItemWithSecurityMeta,
			IntfFormulaAppointerMeta intfFormulaAppointerMeta,
			IntfStructureItemWithTableSettingsMeta intfStructureItemWithTableSettingsMeta,
			IntfAbleToHaveClassIdMeta intfAbleToHaveClassIdMeta,
			IntfAbleToHaveIconMeta intfAbleToHaveIconMeta,
			IntfLocateableApiObjectMeta intfLocateableApiObjectMeta,
			IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
			IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
			IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta)
			: base(
				objectType,
				intfLocateableApiObjectMeta,
				intfAbleToHaveIdMeta,
				intfAbleToHaveChangeableNameMeta,
				intfAbleToHaveNameMeta,
				intfAbleToHaveDescriptionMeta)
		{
			// The interfaces registered here are the ones the base constructor does not receive,
			// plus the id meta.
			this.RegisterInterface<IntfReferenceEntryMeta>(intfReferenceEntryMeta);
			this.RegisterInterface<IntfConceptAppointerMeta>(intfConceptAppointerMeta);
			this.RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
			this.RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
			this.RegisterInterface<IntfGroupWithSecurityMeta>(intfGroupWithSecurityMeta);
			this.RegisterInterface<IntfStructureItemWithSecurityMeta>(intfStructureItemWithSecurityMeta);
			this.RegisterInterface<IntfFormulaAppointerMeta>(intfFormulaAppointerMeta);
			this.RegisterInterface<IntfStructureItemWithTableSettingsMeta>(intfStructureItemWithTableSettingsMeta);
			this.RegisterInterface<IntfAbleToHaveClassIdMeta>(intfAbleToHaveClassIdMeta);
			this.RegisterInterface<IntfAbleToHaveIconMeta>(intfAbleToHaveIconMeta);

			// The collection MultiCatalogedItems and the operation
			// RemoveMultiCatalogedItemByMultiCatalogedItem are the only members this class adds.
			// The operation is flagged OperationOptions.Unsafe.
			this.MultiCatalogedItems = this.RegisterCollectionMeta("MultiCatalogedItems");
			this.RemoveMultiCatalogedItemByMultiCatalogedItem = this.RegisterOperationMeta("RemoveMultiCatalogedItemByMultiCatalogedItem", OperationOptions.Unsafe);
		}

		public CollectionMeta MultiCatalogedItems { get; }

		public OperationMeta RemoveMultiCatalogedItemByMultiCatalogedItem { get; }
	}
}
