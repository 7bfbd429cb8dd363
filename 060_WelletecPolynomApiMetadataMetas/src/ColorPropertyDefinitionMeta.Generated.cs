/*
 * Extends PropertyDefinitionMeta with operation descriptors for color values. The constructor
 * takes the object type plus nine interface descriptors and forwards all of them unchanged and in
 * order to the base constructor. By C# rules that runs before the four operations are registered.
 * The shape matches the Binary and Boolean definition metas, differing only in operation names.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	public class ColorPropertyDefinitionMeta : PropertyDefinitionMeta
	{
		/// <summary>
		/// Adding a new interface to this type means extending both this parameter list and the
		/// base call, since nothing is registered directly here.
		/// </summary>
		public ColorPropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta)
			: base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
		{
			// The four color operations are registered by name only; none carries an
			// OperationOptions flag.
			AssignColorPropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignColorPropertyValueByOwnerAndContractAndValue");
			AssignColorPropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignColorPropertyValueByWideOperationAndOwnerAndContractAndValue");
			AssignColorPropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignColorPropertyValueByOwnerAndContractAndData");
			CreateColorPropertyValueDataByValue = RegisterOperationMeta("CreateColorPropertyValueDataByValue");
		}

		public OperationMeta AssignColorPropertyValueByOwnerAndContractAndValue { get; }
		public OperationMeta AssignColorPropertyValueByWideOperationAndOwnerAndContractAndValue { get; }
		public OperationMeta AssignColorPropertyValueByOwnerAndContractAndData { get; }
		public OperationMeta CreateColorPropertyValueDataByValue { get; }
	}
}
