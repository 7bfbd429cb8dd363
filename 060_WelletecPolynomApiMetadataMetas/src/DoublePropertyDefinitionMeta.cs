/*
 * Holds the metadata for a double-valued property definition. The interface metas are forwarded to
 * the PropertyDefinitionMeta base constructor, which runs before this body. This class then adds
 * one attribute and eighteen operations. By their names, the operations group into families over
 * four value shapes, each paired with a measure unit: single value, min/max range, value with
 * lower and upper tolerance, and mode with value and range. Every handle is stored in a get-only
 * property and is fixed after construction.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class DoublePropertyDefinitionMeta : PropertyDefinitionMeta
    {
        /// <summary>
        /// This constructor registers no interfaces itself. All nine interface metas are forwarded
        /// unchanged, in the same order, to the base constructor.
        /// </summary>
        public DoublePropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
        {
            // MeasureEntity uses MemberTypes.RoleDefault, the same kind that
            // DoublePropertyValueMeta gives its MeasureUnit attribute.
            this.MeasureEntity = this.RegisterAttributeMeta("MeasureEntity", MemberTypes.RoleDefault);
            // These four Create...Data operations cover the four value shapes. None of the
            // eighteen operations in this class passes OperationOptions, so all use the default
            // registration call.
            this.CreateDoublePropertyValueDataByValueAndMeasureUnit = this.RegisterOperationMeta("CreateDoublePropertyValueDataByValueAndMeasureUnit");
            this.CreateDoublePropertyValueDataByMinValueAndMaxValueAndMeasureUnit = this.RegisterOperationMeta("CreateDoublePropertyValueDataByMinValueAndMaxValueAndMeasureUnit");
            this.CreateDoublePropertyValueDataByValueAndLowerToleranceAndUpperToleranceAndMeasureUnit = this.RegisterOperationMeta("CreateDoublePropertyValueDataByValueAndLowerToleranceAndUpperToleranceAndMeasureUnit");
            this.CreateDoublePropertyValueDataByModeAndValueAndMinValueAndMaxValueAndMeasureUnit = this.RegisterOperationMeta("CreateDoublePropertyValueDataByModeAndValueAndMinValueAndMaxValueAndMeasureUnit");
            // Registered with default options like the rest, although its name refers to changing
            // the MeasureEntity attribute registered above.
            this.ChangeMeasureEntityAsyncByMeasureEntityAndMeasureUnit = this.RegisterOperationMeta("ChangeMeasureEntityAsyncByMeasureEntityAndMeasureUnit");
            // Assign operations come in pairs: a plain form and a WideOperation form for each
            // value shape, four pairs in all. The value and min/max pairs are listed together, but
            // the tolerance and mode pairs are interleaved, with both plain forms before both
            // WideOperation forms.
            this.AssignDoublePropertyValueByOwnerAndContractAndValueAndMeasureUnit = this.RegisterOperationMeta("AssignDoublePropertyValueByOwnerAndContractAndValueAndMeasureUnit");
            this.AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndValueAndMeasureUnit = this.RegisterOperationMeta("AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndValueAndMeasureUnit");
            this.AssignDoublePropertyValueByOwnerAndContractAndMinValueAndMaxValueAndMeasureUnit = this.RegisterOperationMeta("AssignDoublePropertyValueByOwnerAndContractAndMinValueAndMaxValueAndMeasureUnit");
            this.AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndMinValueAndMaxValueAndMeasureUnit = this.RegisterOperationMeta("AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndMinValueAndMaxValueAndMeasureUnit");
            this.AssignDoublePropertyValueByOwnerAndContractAndValueAndLowerToleranceAndUpperToleranceAndMeasureUnit = this.RegisterOperationMeta("AssignDoublePropertyValueByOwnerAndContractAndValueAndLowerToleranceAndUpperToleranceAndMeasureUnit");
            this.AssignDoublePropertyValueByOwnerAndContractAndModeAndValueAndMinValueAndMaxValueAndMeasureUnit = this.RegisterOperationMeta("AssignDoublePropertyValueByOwnerAndContractAndModeAndValueAndMinValueAndMaxValueAndMeasureUnit");
            this.AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndValueAndLowerToleranceAndUpperToleranceAndMeasureUnit = this.RegisterOperationMeta("AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndValueAndLowerToleranceAndUpperToleranceAndMeasureUnit");
            this.AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndModeAndValueAndMinValueAndMaxValueAndMeasureUnit = this.RegisterOperationMeta("AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndModeAndValueAndMinValueAndMaxValueAndMeasureUnit");
            // This is the only assign operation with no WideOperation counterpart. Its name lists
            // Data in place of separate value and measure unit arguments.
            this.AssignDoublePropertyValueByOwnerAndContractAndData = this.RegisterOperationMeta("AssignDoublePropertyValueByOwnerAndContractAndData");
            // A second set of four create operations, one per value shape, each naming its data
            // kind: Simple, Range, Tolerance, NumberInRange. The NumberInRange variant carries no
            // Mode, unlike the earlier Mode variant.
            this.CreateDoublePropertyValueSimpleDataByValueAndMeasureUnit = this.RegisterOperationMeta("CreateDoublePropertyValueSimpleDataByValueAndMeasureUnit");
            this.CreateDoublePropertyValueRangeDataByMinValueAndMaxValueAndMeasureUnit = this.RegisterOperationMeta("CreateDoublePropertyValueRangeDataByMinValueAndMaxValueAndMeasureUnit");
            this.CreateDoublePropertyValueToleranceDataByValueAndLowerToleranceAndUpperToleranceAndMeasureUnit = this.RegisterOperationMeta("CreateDoublePropertyValueToleranceDataByValueAndLowerToleranceAndUpperToleranceAndMeasureUnit");
            this.CreateDoublePropertyValueNumberInRangeDataByValueAndMinValueAndMaxValueAndMeasureUnit = this.RegisterOperationMeta("CreateDoublePropertyValueNumberInRangeDataByValueAndMinValueAndMaxValueAndMeasureUnit");
        }

        /// <summary>
        /// Filled once by the constructor; the property name matches its registration string
        /// exactly.
        /// </summary>
        public AttributeMeta MeasureEntity { get; }

        /// <summary>
        /// Each operation handle below is registered under a string identical to its property name,
        /// so renaming one requires changing the other.
        /// </summary>
        public OperationMeta CreateDoublePropertyValueDataByValueAndMeasureUnit { get; }

        public OperationMeta CreateDoublePropertyValueDataByMinValueAndMaxValueAndMeasureUnit { get; }

        public OperationMeta CreateDoublePropertyValueDataByValueAndLowerToleranceAndUpperToleranceAndMeasureUnit { get; }

        public OperationMeta CreateDoublePropertyValueDataByModeAndValueAndMinValueAndMaxValueAndMeasureUnit { get; }

        public OperationMeta ChangeMeasureEntityAsyncByMeasureEntityAndMeasureUnit { get; }

        public OperationMeta AssignDoublePropertyValueByOwnerAndContractAndValueAndMeasureUnit { get; }

        public OperationMeta AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndValueAndMeasureUnit { get; }

        public OperationMeta AssignDoublePropertyValueByOwnerAndContractAndMinValueAndMaxValueAndMeasureUnit { get; }

        public OperationMeta AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndMinValueAndMaxValueAndMeasureUnit { get; }

        public OperationMeta AssignDoublePropertyValueByOwnerAndContractAndValueAndLowerToleranceAndUpperToleranceAndMeasureUnit { get; }

        public OperationMeta AssignDoublePropertyValueByOwnerAndContractAndModeAndValueAndMinValueAndMaxValueAndMeasureUnit { get; }

        public OperationMeta AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndValueAndLowerToleranceAndUpperToleranceAndMeasureUnit { get; }

        public OperationMeta AssignDoublePropertyValueByWideOperationAndOwnerAndContractAndModeAndValueAndMinValueAndMaxValueAndMeasureUnit { get; }

        public OperationMeta AssignDoublePropertyValueByOwnerAndContractAndData { get; }

        public OperationMeta CreateDoublePropertyValueSimpleDataByValueAndMeasureUnit { get; }

        public OperationMeta CreateDoublePropertyValueRangeDataByMinValueAndMaxValueAndMeasureUnit { get; }

        public OperationMeta CreateDoublePropertyValueToleranceDataByValueAndLowerToleranceAndUpperToleranceAndMeasureUnit { get; }

        public OperationMeta CreateDoublePropertyValueNumberInRangeDataByValueAndMinValueAndMaxValueAndMeasureUnit { get; }
    }
}
