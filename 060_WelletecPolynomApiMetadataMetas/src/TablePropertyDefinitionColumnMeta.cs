/*
 * Describes the metadata of a table property definition column on top of
 * ContractPropertySourceMeta. The constructor forwards all eight interface metas to the base
 * constructor in the order they arrive and calls RegisterInterface for none of them itself. It
 * then adds two attributes and two operations.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class TablePropertyDefinitionColumnMeta : ContractPropertySourceMeta
{
	public TablePropertyDefinitionColumnMeta(
		ObjectType objectType,
		IntfSinglePropertyValueOwnerMeta intfSinglePropertyValueOwnerMeta,
		IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta,
		IntfPropertyQualifierMeta intfPropertyQualifierMeta,
		IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
		IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta,
		IntfFormulaTargetQualifierMeta intfFormulaTargetQualifierMeta,
		IntfSearchConditionTargetQualifierMeta intfSearchConditionTargetQualifierMeta
	)
		: base(
			objectType,
			intfSinglePropertyValueOwnerMeta,
			intfPropertyValueOwnerMeta,
			intfPropertyQualifierMeta,
			intfAbleToHaveIdMeta,
			intfAbsoluteCodeableApiObjectMeta,
			intfFormulaTargetQualifierMeta,
			intfSearchConditionTargetQualifierMeta
		)
	{
		// IsUniqueInTable is registered as a DerivedAttribute. The two operations that set and
		// reset it are registered separately below, both with OperationOptions.None.
		IsUniqueInTable = RegisterAttributeMeta(nameof(IsUniqueInTable), MemberTypes.DerivedAttribute);
		// TablePropertyDefinition is registered as a Role.
		TablePropertyDefinition = RegisterAttributeMeta(nameof(TablePropertyDefinition), MemberTypes.Role);
		SetIsUniqueInTableAsync = RegisterOperationMeta(nameof(SetIsUniqueInTableAsync), OperationOptions.None);
		ResetIsUniqueInTableAsync = RegisterOperationMeta(nameof(ResetIsUniqueInTableAsync), OperationOptions.None);
	}

	public AttributeMeta IsUniqueInTable { get; }
	public AttributeMeta TablePropertyDefinition { get; }
	public OperationMeta SetIsUniqueInTableAsync { get; }
	public OperationMeta ResetIsUniqueInTableAsync { get; }
}
