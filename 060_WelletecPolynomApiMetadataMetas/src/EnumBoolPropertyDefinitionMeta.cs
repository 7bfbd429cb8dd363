/*
 * Holds the metadata for a boolean enum property definition. The constructor forwards the object
 * type and its nine interface metas unchanged to EnumWithDescriptionPropertyDefinitionMeta. It
 * then registers an Items collection and nine operations by name, storing each result in a
 * get-only property. Every operation here uses OperationOptions.None. The Int, Double and String
 * definition metas register the same set, with only the type word in the names changed.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumBoolPropertyDefinitionMeta : EnumWithDescriptionPropertyDefinitionMeta
    {
        /// <summary>
        /// Unlike ElementMeta, this constructor registers no interfaces itself. It only passes the
        /// metas to the base constructor in parameter order.
        /// </summary>
        public EnumBoolPropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
        {
            // Items is the only collection added. The four item operations that follow look up,
            // add or remove entries by value, and some of them also take a description.
            Items = RegisterCollectionMeta("Items");
            ContainsByValue = RegisterOperationMeta("ContainsByValue", OperationOptions.None);
            ContainsByValueAndDescription = RegisterOperationMeta("ContainsByValueAndDescription", OperationOptions.None);
            AddItemByValueAndDescription = RegisterOperationMeta("AddItemByValueAndDescription", OperationOptions.None);
            RemoveItemByValue = RegisterOperationMeta("RemoveItemByValue", OperationOptions.None);
            // There are three assign variants: by owner, contract and value; the same with a wide
            // operation first; and by owner, contract and data.
            AssignEnumBoolPropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignEnumBoolPropertyValueByOwnerAndContractAndValue", OperationOptions.None);
            AssignEnumBoolPropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignEnumBoolPropertyValueByWideOperationAndOwnerAndContractAndValue", OperationOptions.None);
            AssignEnumBoolPropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignEnumBoolPropertyValueByOwnerAndContractAndData", OperationOptions.None);
            // Two data-creation operations close the list, one taking only a value and one taking
            // a value and a description.
            CreateEnumBoolPropertyValueDataByValue = RegisterOperationMeta("CreateEnumBoolPropertyValueDataByValue", OperationOptions.None);
            CreateEnumBoolPropertyValueDataByValueAndDescription = RegisterOperationMeta("CreateEnumBoolPropertyValueDataByValueAndDescription", OperationOptions.None);
        }
        /// <summary>
        /// Each property is assigned once in the constructor from the registration call with the
        /// matching name string.
        /// </summary>
        public Welletec.Polynom.Api.Metadata.Base.CollectionMeta Items { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta ContainsByValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta ContainsByValueAndDescription { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AddItemByValueAndDescription { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta RemoveItemByValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumBoolPropertyValueByOwnerAndContractAndValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumBoolPropertyValueByWideOperationAndOwnerAndContractAndValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumBoolPropertyValueByOwnerAndContractAndData { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta CreateEnumBoolPropertyValueDataByValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta CreateEnumBoolPropertyValueDataByValueAndDescription { get; }
    }
}
