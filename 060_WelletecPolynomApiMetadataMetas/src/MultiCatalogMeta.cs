/*
 * Extends BaseCatalogMeta for a multi catalog. Of the ten interface metas received, three go to
 * the base constructor and eight are registered here, and one role attribute named Reference is
 * added. IntfAbleToHaveIdMeta belongs to both groups: it is passed to the base and also registered
 * in this constructor.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.MultiCatalog"/>.
	/// </summary>
	public class MultiCatalogMeta : BaseCatalogMeta
	{
		public MultiCatalogMeta(
			ObjectType objectType,
			IntfCatalogWithSecurityMeta intfCatalogWithSecurityMeta,
			IntfStructureItemWithSecurityMeta intfStructureItemWithSecurityMeta,
			IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
			IntfStructureItemWithTableSettingsMeta intfStructureItemWithTableSettingsMeta,
			IntfFormulaAppointerMeta intfFormulaAppointerMeta,
			IntfAbleToHaveClassIdMeta intfAbleToHaveClassIdMeta,
			IntfConceptAppointerMeta intfConceptAppointerMeta,
			IntfReferenceEntryMeta intfReferenceEntryMeta,
			IntfLocateableApiObjectMeta intfLocateableApiObjectMeta,
			IntfAbleToHaveNameMeta intfAbleToHaveNameMeta)
			: base(objectType, intfLocateableApiObjectMeta, intfAbleToHaveIdMeta, intfAbleToHaveNameMeta)
		{
			// The locateable and name metas are not registered here; only the BaseCatalogMeta
			// constructor receives them.
			this.RegisterInterface<IntfCatalogWithSecurityMeta>(intfCatalogWithSecurityMeta);
			this.RegisterInterface<IntfStructureItemWithSecurityMeta>(intfStructureItemWithSecurityMeta);
			this.RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
			this.RegisterInterface<IntfStructureItemWithTableSettingsMeta>(intfStructureItemWithTableSettingsMeta);
			this.RegisterInterface<IntfFormulaAppointerMeta>(intfFormulaAppointerMeta);
			this.RegisterInterface<IntfAbleToHaveClassIdMeta>(intfAbleToHaveClassIdMeta);
			this.RegisterInterface<IntfConceptAppointerMeta>(intfConceptAppointerMeta);
			this.RegisterInterface<IntfReferenceEntryMeta>(intfReferenceEntryMeta);

			// Reference is the only member this class adds beyond its base, and it is registered
			// as MemberTypes.Role.
			this.Reference = this.RegisterAttributeMeta("Reference", MemberTypes.Role);
		}

		public AttributeMeta Reference { get; }
	}
}
