/*
 * Describes the property definition type whose operations are named for Image values. The
 * constructor hands objectType and the nine interface metas straight to PropertyDefinitionMeta in
 * their declared order and registers no interfaces itself. It then registers three Assign
 * operations and one Create operation by name. Every operation meta is kept in a get-only property
 * set only here.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class ImagePropertyDefinitionMeta : PropertyDefinitionMeta
{
    public ImagePropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
    {
        // All four registrations in this constructor pass OperationOptions.None.
        AssignImagePropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignImagePropertyValueByOwnerAndContractAndValue", OperationOptions.None);
        // The three Assign names differ only after the common prefix, so each needs its own
        // distinct registration string and property.
        AssignImagePropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignImagePropertyValueByWideOperationAndOwnerAndContractAndValue", OperationOptions.None);
        AssignImagePropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignImagePropertyValueByOwnerAndContractAndData", OperationOptions.None);
        CreateImagePropertyValueDataByValue = RegisterOperationMeta("CreateImagePropertyValueDataByValue", OperationOptions.None);
    }

    public OperationMeta AssignImagePropertyValueByOwnerAndContractAndValue { get; }

    public OperationMeta AssignImagePropertyValueByWideOperationAndOwnerAndContractAndValue { get; }

    public OperationMeta AssignImagePropertyValueByOwnerAndContractAndData { get; }

    public OperationMeta CreateImagePropertyValueDataByValue { get; }
}
