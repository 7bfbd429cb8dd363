/*
 * Prepares the metadata for a measure unit. After ApiObjectMeta receives the object type, the
 * constructor registers the same six interface metas, in the same order, as MeasureEntityMeta. It
 * then registers nine attributes and four operations and stores each result in a get-only
 * property. The attributes use three member kinds: IsBasic uses
 * MemberTypes.DerivedDefaultAttribute, MeasureEntity uses MemberTypes.Role, and the other seven
 * use MemberTypes.Attribute.
 */
using System;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.MeasureUnit"/>.
	/// </summary>
	public class MeasureUnitMeta : ApiObjectMeta
	{
		public MeasureUnitMeta(
			ObjectType objectType,
			IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
			IntfCodeableApiObjectMeta intfCodeableApiObjectMeta,
			IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
			IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
			IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta,
			IntfAbleToHaveIdMeta intfAbleToHaveIdMeta)
			: base(objectType)
		{
			// Interfaces are registered before any attribute or operation, the same order used by
			// every constructor here that registers interfaces.
			this.RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
			this.RegisterInterface<IntfCodeableApiObjectMeta>(intfCodeableApiObjectMeta);
			this.RegisterInterface<IntfAbleToHaveChangeableNameMeta>(intfAbleToHaveChangeableNameMeta);
			this.RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
			this.RegisterInterface<IntfAbleToHaveDescriptionMeta>(intfAbleToHaveDescriptionMeta);
			this.RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);

			// IsBasic alone carries MemberTypes.DerivedDefaultAttribute. The value passed here is
			// the only thing that sets it apart from the attributes registered after it.
			this.IsBasic = this.RegisterAttributeMeta("IsBasic", MemberTypes.DerivedDefaultAttribute);
			this.Designation = this.RegisterAttributeMeta("Designation", MemberTypes.Attribute);
			this.FromBasicFactor = this.RegisterAttributeMeta("FromBasicFactor", MemberTypes.Attribute);
			this.FromBasicOffset = this.RegisterAttributeMeta("FromBasicOffset", MemberTypes.Attribute);
			// MeasureEntity is registered as MemberTypes.Role, the same kind MeasureEntityMeta
			// uses for its BasicUnit attribute.
			this.MeasureEntity = this.RegisterAttributeMeta("MeasureEntity", MemberTypes.Role);
			this.CodeOkei = this.RegisterAttributeMeta("CodeOkei", MemberTypes.Attribute);
			this.InternationalDesignationOkei = this.RegisterAttributeMeta("InternationalDesignationOkei", MemberTypes.Attribute);
			this.InternationalLiteralDesignation = this.RegisterAttributeMeta("InternationalLiteralDesignation", MemberTypes.Attribute);
			this.LiteralDesignation = this.RegisterAttributeMeta("LiteralDesignation", MemberTypes.Attribute);

			// All four conversion and statistic operations are registered with
			// OperationOptions.None. Each string must match its property name character for
			// character.
			this.Statistic = this.RegisterOperationMeta("Statistic", OperationOptions.None);
			this.ConvertToByDstUnitAndValue = this.RegisterOperationMeta("ConvertToByDstUnitAndValue", OperationOptions.None);
			this.ConvertToBasicUnitByValue = this.RegisterOperationMeta("ConvertToBasicUnitByValue", OperationOptions.None);
			this.ConvertFromBasicUnitByValue = this.RegisterOperationMeta("ConvertFromBasicUnitByValue", OperationOptions.None);
		}

		public AttributeMeta IsBasic { get; }
		public AttributeMeta Designation { get; }
		public AttributeMeta FromBasicFactor { get; }
		public AttributeMeta FromBasicOffset { get; }
		public AttributeMeta MeasureEntity { get; }
		public AttributeMeta CodeOkei { get; }
		public AttributeMeta InternationalDesignationOkei { get; }
		public AttributeMeta InternationalLiteralDesignation { get; }
		public AttributeMeta LiteralDesignation { get; }

		public OperationMeta Statistic { get; }
		public OperationMeta ConvertToByDstUnitAndValue { get; }
		public OperationMeta ConvertToBasicUnitByValue { get; }
		public OperationMeta ConvertFromBasicUnitByValue { get; }
	}
}
