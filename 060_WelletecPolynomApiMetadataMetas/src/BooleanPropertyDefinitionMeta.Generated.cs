/*
 * Extends PropertyDefinitionMeta with operation descriptors for Boolean values. Every constructor
 * argument after the object type is an interface descriptor that goes straight to the base
 * constructor in its received order. By C# rules that base constructor finishes before any
 * operation below is registered. The structure matches the Binary and Color definition metas, with
 * only the operation names changed.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BooleanPropertyDefinitionMeta : PropertyDefinitionMeta
	{
		/// <summary>
		/// This constructor registers no interfaces itself; all nine descriptors are handled by
		/// PropertyDefinitionMeta through the base call.
		/// </summary>
		public BooleanPropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta)
			: base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
		{
			// All four Boolean operations are registered by name alone, with no OperationOptions
			// flag.
			AssignBooleanPropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignBooleanPropertyValueByOwnerAndContractAndValue");
			AssignBooleanPropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignBooleanPropertyValueByWideOperationAndOwnerAndContractAndValue");
			AssignBooleanPropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignBooleanPropertyValueByOwnerAndContractAndData");
			CreateBooleanPropertyValueDataByValue = RegisterOperationMeta("CreateBooleanPropertyValueDataByValue");
		}

		public OperationMeta AssignBooleanPropertyValueByOwnerAndContractAndValue { get; }
		public OperationMeta AssignBooleanPropertyValueByWideOperationAndOwnerAndContractAndValue { get; }
		public OperationMeta AssignBooleanPropertyValueByOwnerAndContractAndData { get; }
		public OperationMeta CreateBooleanPropertyValueDataByValue { get; }
	}
}
