/*
 * Gives a nested contract property source wrapper its metadata. The object type goes to
 * ApiObjectMeta, two qualifier interface metas are registered, and two role attributes,
 * ContainingItem and NestedItem, are added and kept in get-only properties.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.NestedContractPropertySourceWrapper"/>.
	/// </summary>
	public class NestedContractPropertySourceWrapperMeta : ApiObjectMeta
	{
		public NestedContractPropertySourceWrapperMeta(ObjectType objectType, IntfFormulaTargetQualifierMeta intfFormulaTargetQualifierMeta, IntfSearchConditionTargetQualifierMeta intfSearchConditionTargetQualifierMeta)
			: base(objectType)
		{
			this.RegisterInterface<IntfFormulaTargetQualifierMeta>(intfFormulaTargetQualifierMeta);
			this.RegisterInterface<IntfSearchConditionTargetQualifierMeta>(intfSearchConditionTargetQualifierMeta);

			// Both attributes use MemberTypes.Role; the wrapper has no plain attributes or
			// operations.
			this.ContainingItem = this.RegisterAttributeMeta("ContainingItem", MemberTypes.Role);
			this.NestedItem = this.RegisterAttributeMeta("NestedItem", MemberTypes.Role);
		}

		public AttributeMeta ContainingItem { get; }
		public AttributeMeta NestedItem { get; }
	}
}
