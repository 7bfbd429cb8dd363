/*
 * Extends PropertyDefinitionMeta with four operations whose names are specific to date-time
 * values, while all interface handling comes from the base. The operation names mention Value and
 * UseTime, the same two members that DateTimePropertyValueMeta registers as attributes.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class DateTimePropertyDefinitionMeta : PropertyDefinitionMeta
    {
        /// <summary>
        /// All ten interface metas are forwarded unchanged, in the same order, to the base
        /// constructor. This class registers none itself, so a new interface has to be added to the
        /// base signature or registered in this body.
        /// </summary>
        public DateTimePropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
        {
            // The three Assign variants differ in the arguments spelled out in their names. One
            // takes value and UseTime, one adds a leading wide-operation argument, and one takes
            // data. All four operations, including the Create one, use OperationOptions.None.
            AssignDateTimePropertyValueByOwnerAndContractAndValueAndUseTime = RegisterOperationMeta(nameof(AssignDateTimePropertyValueByOwnerAndContractAndValueAndUseTime), OperationOptions.None);
            AssignDateTimePropertyValueByWideOperationAndOwnerAndContractAndValueAndUseTime = RegisterOperationMeta(nameof(AssignDateTimePropertyValueByWideOperationAndOwnerAndContractAndValueAndUseTime), OperationOptions.None);
            AssignDateTimePropertyValueByOwnerAndContractAndData = RegisterOperationMeta(nameof(AssignDateTimePropertyValueByOwnerAndContractAndData), OperationOptions.None);
            CreateDateTimePropertyValueDataByValueAndUseTime = RegisterOperationMeta(nameof(CreateDateTimePropertyValueDataByValueAndUseTime), OperationOptions.None);
        }

        public OperationMeta AssignDateTimePropertyValueByOwnerAndContractAndValueAndUseTime { get; }
        public OperationMeta AssignDateTimePropertyValueByWideOperationAndOwnerAndContractAndValueAndUseTime { get; }
        public OperationMeta AssignDateTimePropertyValueByOwnerAndContractAndData { get; }
        public OperationMeta CreateDateTimePropertyValueDataByValueAndUseTime { get; }
    }
}
