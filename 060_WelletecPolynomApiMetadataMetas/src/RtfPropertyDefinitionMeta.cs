/*
 * Describes the RTF property-definition type. It forwards all nine interface descriptors unchanged
 * to PropertyDefinitionMeta and then registers four operations of its own, all with
 * OperationOptions.None. It adds no attributes or collections. Each operation descriptor is stored
 * in a get-only property, so callers can reach it without looking it up by name.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class RtfPropertyDefinitionMeta : PropertyDefinitionMeta
{
    public RtfPropertyDefinitionMeta(
        ObjectType objectType, 
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, 
        IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, 
        IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, 
        IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, 
        IntfPropertyQualifierMeta intfPropertyQualifierMeta, 
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, 
        IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, 
        IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, 
        IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
    {
        // The three Assign variants differ only in their registered names. The string literal, not
        // the property name, is what RegisterOperationMeta receives, so renaming one does not
        // change the other.
        AssignRtfPropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignRtfPropertyValueByOwnerAndContractAndValue", OperationOptions.None);
        AssignRtfPropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignRtfPropertyValueByWideOperationAndOwnerAndContractAndValue", OperationOptions.None);
        AssignRtfPropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignRtfPropertyValueByOwnerAndContractAndData", OperationOptions.None);
        // Registered the same way as the Assign operations, with OperationOptions.None, as the
        // last member of this type.
        CreateRtfPropertyValueDataByValue = RegisterOperationMeta("CreateRtfPropertyValueDataByValue", OperationOptions.None);
    }
    public OperationMeta AssignRtfPropertyValueByOwnerAndContractAndValue { get; }
    public OperationMeta AssignRtfPropertyValueByWideOperationAndOwnerAndContractAndValue { get; }
    public OperationMeta AssignRtfPropertyValueByOwnerAndContractAndData { get; }
    public OperationMeta CreateRtfPropertyValueDataByValue { get; }
}
