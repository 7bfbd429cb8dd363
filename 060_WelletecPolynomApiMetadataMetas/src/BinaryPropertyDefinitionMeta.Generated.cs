/*
 * Extends PropertyDefinitionMeta with operation descriptors for binary values. The constructor
 * forwards the object type and all nine interface descriptors to the base constructor unchanged
 * and in the same order. By C# rules the base constructor finishes before the four operations here
 * are registered. The Boolean and Color definition metas follow the same pattern with their own
 * operation names.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class BinaryPropertyDefinitionMeta : PropertyDefinitionMeta
	{
		/// <summary>
		/// The nine interface parameters all have different types, so a swapped pair in the base
		/// call fails to compile.
		/// </summary>
		public BinaryPropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta)
			: base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
		{
			// None of the four operations registered here passes an OperationOptions flag.
			AssignBinaryPropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignBinaryPropertyValueByOwnerAndContractAndValue");
			AssignBinaryPropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignBinaryPropertyValueByWideOperationAndOwnerAndContractAndValue");
			AssignBinaryPropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignBinaryPropertyValueByOwnerAndContractAndData");
			CreateBinaryPropertyValueDataByValue = RegisterOperationMeta("CreateBinaryPropertyValueDataByValue");
		}

		public OperationMeta AssignBinaryPropertyValueByOwnerAndContractAndValue { get; }
		public OperationMeta AssignBinaryPropertyValueByWideOperationAndOwnerAndContractAndValue { get; }
		public OperationMeta AssignBinaryPropertyValueByOwnerAndContractAndData { get; }
		public OperationMeta CreateBinaryPropertyValueDataByValue { get; }
	}
}
