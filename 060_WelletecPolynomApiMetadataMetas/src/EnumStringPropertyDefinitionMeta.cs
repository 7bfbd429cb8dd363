/*
 * Holds the metadata for a string enum property definition. The constructor forwards the object
 * type and nine interface metas unchanged to EnumWithDescriptionPropertyDefinitionMeta. It then
 * registers an Items collection and nine operations, every one with OperationOptions.None, and
 * keeps each returned meta in a get-only property. The Bool, Int and Double definition metas
 * mirror this list, changing only the type word in the names.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumStringPropertyDefinitionMeta : EnumWithDescriptionPropertyDefinitionMeta
    {
        /// <summary>
        /// This constructor does no interface registration of its own; it relays the metas to the
        /// base constructor in the declared order.
        /// </summary>
        public EnumStringPropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
        {
            // Items is the lone collection. The four item operations after it find, add or remove
            // entries by value, and some also use a description.
            Items = RegisterCollectionMeta("Items");
            ContainsByValue = RegisterOperationMeta("ContainsByValue", OperationOptions.None);
            ContainsByValueAndDescription = RegisterOperationMeta("ContainsByValueAndDescription", OperationOptions.None);
            AddItemByValueAndDescription = RegisterOperationMeta("AddItemByValueAndDescription", OperationOptions.None);
            RemoveItemByValue = RegisterOperationMeta("RemoveItemByValue", OperationOptions.None);
            // Assignment is registered three ways: owner, contract and value; wide operation with
            // owner, contract and value; and owner, contract and data.
            AssignEnumStringPropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignEnumStringPropertyValueByOwnerAndContractAndValue", OperationOptions.None);
            AssignEnumStringPropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignEnumStringPropertyValueByWideOperationAndOwnerAndContractAndValue", OperationOptions.None);
            AssignEnumStringPropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignEnumStringPropertyValueByOwnerAndContractAndData", OperationOptions.None);
            // The data-creation pair differs only in whether a description is supplied along with
            // the value.
            CreateEnumStringPropertyValueDataByValue = RegisterOperationMeta("CreateEnumStringPropertyValueDataByValue", OperationOptions.None);
            CreateEnumStringPropertyValueDataByValueAndDescription = RegisterOperationMeta("CreateEnumStringPropertyValueDataByValueAndDescription", OperationOptions.None);
        }
        /// <summary>
        /// Each property keeps the meta from the registration call whose string matches its name,
        /// and is assigned only in the constructor.
        /// </summary>
        public Welletec.Polynom.Api.Metadata.Base.CollectionMeta Items { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta ContainsByValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta ContainsByValueAndDescription { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AddItemByValueAndDescription { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta RemoveItemByValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumStringPropertyValueByOwnerAndContractAndValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumStringPropertyValueByWideOperationAndOwnerAndContractAndValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumStringPropertyValueByOwnerAndContractAndData { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta CreateEnumStringPropertyValueDataByValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta CreateEnumStringPropertyValueDataByValueAndDescription { get; }
    }
}
