/*
 * Describes the property definition type whose operations are named for Guid values. The
 * constructor forwards objectType and all nine interface metas unchanged, in the same order, to
 * PropertyDefinitionMeta, and registers no interfaces of its own. It then adds four operation
 * metas, each registered with a string equal to its property name. Each returned handle stays
 * fixed in a get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class GuidPropertyDefinitionMeta : PropertyDefinitionMeta
{
    public GuidPropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
    {
        // All four operations here are registered with OperationOptions.None.
        AssignGuidPropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignGuidPropertyValueByOwnerAndContractAndValue", OperationOptions.None);
        // Each Assign variant gets its own OperationMeta even though the names share a prefix, so
        // callers pick the handle whose full suffix matches.
        AssignGuidPropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignGuidPropertyValueByWideOperationAndOwnerAndContractAndValue", OperationOptions.None);
        AssignGuidPropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignGuidPropertyValueByOwnerAndContractAndData", OperationOptions.None);
        CreateGuidPropertyValueDataByValue = RegisterOperationMeta("CreateGuidPropertyValueDataByValue", OperationOptions.None);
    }

    public OperationMeta AssignGuidPropertyValueByOwnerAndContractAndValue { get; }

    public OperationMeta AssignGuidPropertyValueByWideOperationAndOwnerAndContractAndValue { get; }

    public OperationMeta AssignGuidPropertyValueByOwnerAndContractAndData { get; }

    public OperationMeta CreateGuidPropertyValueDataByValue { get; }
}
