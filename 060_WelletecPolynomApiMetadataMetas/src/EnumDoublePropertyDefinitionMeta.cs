/*
 * Holds the metadata for a double enum property definition. The constructor forwards the object
 * type and nine interface metas unchanged to EnumWithDescriptionPropertyDefinitionMeta. It then
 * registers an Items collection and nine operations, all with OperationOptions.None, and keeps
 * each returned meta in a get-only property. The set matches the Bool, Int and String definition
 * metas except for the type word inside the operation names.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumDoublePropertyDefinitionMeta : EnumWithDescriptionPropertyDefinitionMeta
    {
        /// <summary>
        /// No RegisterInterface call appears here; the interface metas reach the base constructor
        /// untouched and in the order they are declared.
        /// </summary>
        public EnumDoublePropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
        {
            // Items is the single collection. The Contains, AddItem and RemoveItem operations
            // after it identify entries by value, and some also take a description.
            Items = RegisterCollectionMeta("Items");
            ContainsByValue = RegisterOperationMeta("ContainsByValue", OperationOptions.None);
            ContainsByValueAndDescription = RegisterOperationMeta("ContainsByValueAndDescription", OperationOptions.None);
            AddItemByValueAndDescription = RegisterOperationMeta("AddItemByValueAndDescription", OperationOptions.None);
            RemoveItemByValue = RegisterOperationMeta("RemoveItemByValue", OperationOptions.None);
            // Assignment comes in three forms: owner, contract and value; a wide operation plus
            // those three; and owner, contract and data.
            AssignEnumDoublePropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignEnumDoublePropertyValueByOwnerAndContractAndValue", OperationOptions.None);
            AssignEnumDoublePropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignEnumDoublePropertyValueByWideOperationAndOwnerAndContractAndValue", OperationOptions.None);
            AssignEnumDoublePropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignEnumDoublePropertyValueByOwnerAndContractAndData", OperationOptions.None);
            // The data-creation pair differs only in whether a description accompanies the value.
            CreateEnumDoublePropertyValueDataByValue = RegisterOperationMeta("CreateEnumDoublePropertyValueDataByValue", OperationOptions.None);
            CreateEnumDoublePropertyValueDataByValueAndDescription = RegisterOperationMeta("CreateEnumDoublePropertyValueDataByValueAndDescription", OperationOptions.None);
        }
        /// <summary>
        /// Get-only properties hold the registered metas, and each property name equals the string
        /// it was registered under.
        /// </summary>
        public Welletec.Polynom.Api.Metadata.Base.CollectionMeta Items { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta ContainsByValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta ContainsByValueAndDescription { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AddItemByValueAndDescription { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta RemoveItemByValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumDoublePropertyValueByOwnerAndContractAndValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumDoublePropertyValueByWideOperationAndOwnerAndContractAndValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumDoublePropertyValueByOwnerAndContractAndData { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta CreateEnumDoublePropertyValueDataByValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta CreateEnumDoublePropertyValueDataByValueAndDescription { get; }
    }
}
