/*
 * Creates the metadata for a measure entity. The object type goes to ApiObjectMeta, six interface
 * metas received as arguments are registered, and then one role attribute, one collection and
 * three operations are added. Every registered meta object is kept in a get-only property, so
 * callers reach members through typed properties instead of by name.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>
	/// Мета-информация о типе <see cref="Polynom.Api.MeasureEntity"/>.
	/// </summary>
	public class MeasureEntityMeta : ApiObjectMeta
	{
		public MeasureEntityMeta(
			ObjectType objectType,
			IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
			IntfCodeableApiObjectMeta intfCodeableApiObjectMeta,
			IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
			IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
			IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta,
			IntfAbleToHaveIdMeta intfAbleToHaveIdMeta)
			: base(objectType)
		{
			// The six interface metas are registered in the order they appear in the parameter
			// list, each with its own parameter type as the generic argument.
			this.RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
			this.RegisterInterface<IntfCodeableApiObjectMeta>(intfCodeableApiObjectMeta);
			this.RegisterInterface<IntfAbleToHaveChangeableNameMeta>(intfAbleToHaveChangeableNameMeta);
			this.RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
			this.RegisterInterface<IntfAbleToHaveDescriptionMeta>(intfAbleToHaveDescriptionMeta);
			this.RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);

			// BasicUnit is registered as MemberTypes.Role, not as a plain attribute. Units goes
			// through RegisterCollectionMeta, which takes only a name and no member kind.
			this.BasicUnit = this.RegisterAttributeMeta("BasicUnit", MemberTypes.Role);
			this.Units = this.RegisterCollectionMeta("Units");

			this.Statistic = this.RegisterOperationMeta("Statistic", OperationOptions.None);
			this.ConvertBySrcUnitAndDstUnitAndValue = this.RegisterOperationMeta("ConvertBySrcUnitAndDstUnitAndValue", OperationOptions.None);
			this.CreateMeasureUnitByNameAndFromBasicFactorAndFromBasicOffsetAndDesignationAndCodeAndIdAndStorageType = this.RegisterOperationMeta("CreateMeasureUnitByNameAndFromBasicFactorAndFromBasicOffsetAndDesignationAndCodeAndIdAndStorageType", OperationOptions.None);
		}

		public AttributeMeta BasicUnit { get; }
		public CollectionMeta Units { get; }

		public OperationMeta Statistic { get; }
		public OperationMeta ConvertBySrcUnitAndDstUnitAndValue { get; }
		public OperationMeta CreateMeasureUnitByNameAndFromBasicFactorAndFromBasicOffsetAndDesignationAndCodeAndIdAndStorageType { get; }
	}
}
