using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Describes the property definition type whose operations are named for Integer values. All nine
/// interface metas and objectType pass unchanged to PropertyDefinitionMeta, and no interfaces are
/// registered here. Four operation metas are then registered by name. The Guid and Image
/// definitions register all four of their operations with OperationOptions.None instead.
/// </summary>
public class IntegerPropertyDefinitionMeta : PropertyDefinitionMeta
{
    public IntegerPropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
    {
        // The assign operations are marked Unsafe; the create operation is not.
        AssignIntegerPropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignIntegerPropertyValueByOwnerAndContractAndValue", OperationOptions.Unsafe);
        // The WideOperation variant keeps the same options as the plain Assign above it.
        AssignIntegerPropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignIntegerPropertyValueByWideOperationAndOwnerAndContractAndValue", OperationOptions.Unsafe);
        AssignIntegerPropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignIntegerPropertyValueByOwnerAndContractAndData", OperationOptions.Unsafe);
        CreateIntegerPropertyValueDataByValue = RegisterOperationMeta("CreateIntegerPropertyValueDataByValue", OperationOptions.None);
    }

    /// <summary>
    /// The properties are get-only, so the handles set in the constructor cannot be replaced
    /// afterwards.
    /// </summary>
    public OperationMeta AssignIntegerPropertyValueByOwnerAndContractAndValue { get; }

    public OperationMeta AssignIntegerPropertyValueByWideOperationAndOwnerAndContractAndValue { get; }

    public OperationMeta AssignIntegerPropertyValueByOwnerAndContractAndData { get; }

    public OperationMeta CreateIntegerPropertyValueDataByValue { get; }
}
