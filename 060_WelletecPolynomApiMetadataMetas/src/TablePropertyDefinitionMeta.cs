/*
 * Describes the metadata of a table property definition on top of PropertyDefinitionMeta. The
 * constructor takes ten interface metas after the object type and passes nine of them to the base
 * constructor, in the base's own parameter order rather than this constructor's. It then registers
 * seven interfaces directly, followed by one collection and seven operations. intfContractMeta
 * reaches only RegisterInterface. intfDeleteableApiObjectMeta, intfBaseGroupMemberMeta and
 * intfPropertyQualifierMeta reach only the base.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TablePropertyDefinitionMeta : PropertyDefinitionMeta
{
	public TablePropertyDefinitionMeta(
		ObjectType objectType,
		IntfContractMeta intfContractMeta,
		IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta,
		IntfCodeableApiObjectMeta intfCodeableApiObjectMeta,
		IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
		IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
		IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta,
		IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
		IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
		IntfBaseGroupMemberMeta intfBaseGroupMemberMeta,
		IntfPropertyQualifierMeta intfPropertyQualifierMeta
	)
		: base(
			  objectType,
			  intfDeleteableApiObjectMeta,
			  intfCodeableApiObjectMeta,
			  intfAbsoluteCodeableApiObjectMeta,
			  intfBaseGroupMemberMeta,
			  intfPropertyQualifierMeta,
			  intfAbleToHaveIdMeta,
			  intfAbleToHaveChangeableNameMeta,
			  intfAbleToHaveNameMeta,
			  intfAbleToHaveDescriptionMeta
		)
	{
		// Six of the seven interfaces registered here were also handed to the base constructor.
		// intfContractMeta is the only one registered solely here.
		RegisterInterface(intfContractMeta);
		RegisterInterface(intfAbsoluteCodeableApiObjectMeta);
		RegisterInterface(intfCodeableApiObjectMeta);
		RegisterInterface(intfAbleToHaveChangeableNameMeta);
		RegisterInterface(intfAbleToHaveNameMeta);
		RegisterInterface(intfAbleToHaveDescriptionMeta);
		RegisterInterface(intfAbleToHaveIdMeta);
		// Columns is the only collection this class adds.
		Columns = RegisterCollectionMeta(nameof(Columns));
		AssignTablePropertyValueByOwnerAndContractAndData = RegisterOperationMeta(
		nameof(
			AssignTablePropertyValueByOwnerAndContractAndData),
		OperationOptions.None);
		// Ensure and Remove are the only operations in this class registered with
		// OperationOptions.Unsafe. The other five use OperationOptions.None.
		EnsurePropertyValueByContractAndOwner = RegisterOperationMeta(nameof(EnsurePropertyValueByContractAndOwner),
		OperationOptions.Unsafe);
		RemovePropertyValueByContractAndOwner = RegisterOperationMeta(nameof(RemovePropertyValueByContractAndOwner),
		OperationOptions.Unsafe);
		GetTablePropertyDefinitionColumnByPropertySource =
			RegisterOperationMeta(nameof(GetTablePropertyDefinitionColumnByPropertySource), OperationOptions.None);
		CreateTablePropertyValueDataByValueAndColumnsAndRowIds =
		RegisterOperationMeta(nameof(CreateTablePropertyValueDataByValueAndColumnsAndRowIds), OperationOptions.None);
		CreateTablePropertyValueDataByValue =
		RegisterOperationMeta(nameof(CreateTablePropertyValueDataByValue), OperationOptions.None);
		// nameof yields only the simple member name even when split across lines, so this long
		// property name is exactly the registered operation name.
		CreateTablePropertyValueColumnDataByFormulaAndMeasureUnitAndWidthAndIsFormulaOverriddenByNull = RegisterOperationMeta(
			nameof(
				CreateTablePropertyValueColumnDataByFormulaAndMeasureUnitAndWidthAndIsFormulaOverriddenByNull),
			OperationOptions.None);
	}

	public CollectionMeta Columns { get; }
	public OperationMeta AssignTablePropertyValueByOwnerAndContractAndData { get; }
	public OperationMeta EnsurePropertyValueByContractAndOwner { get; }
	public OperationMeta RemovePropertyValueByContractAndOwner { get; }
	public OperationMeta GetTablePropertyDefinitionColumnByPropertySource { get; }
	public OperationMeta CreateTablePropertyValueDataByValueAndColumnsAndRowIds { get; }
	public OperationMeta CreateTablePropertyValueDataByValue { get; }
	public OperationMeta CreateTablePropertyValueColumnDataByFormulaAndMeasureUnitAndWidthAndIsFormulaOverriddenByNull { get; }
}
