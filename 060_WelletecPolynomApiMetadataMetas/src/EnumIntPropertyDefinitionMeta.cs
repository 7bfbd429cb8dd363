/*
 * Holds the metadata for an int enum property definition. The constructor forwards the object type
 * and nine interface metas as given to EnumWithDescriptionPropertyDefinitionMeta. It then
 * registers an Items collection and nine operations, each with OperationOptions.None, and stores
 * every result in a get-only property. The Bool, Double and String definition metas follow the
 * same pattern, differing only in the type word within the names.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumIntPropertyDefinitionMeta : EnumWithDescriptionPropertyDefinitionMeta
    {
        /// <summary>
        /// Interface registration is left entirely to the base constructor, which receives the
        /// metas in parameter order.
        /// </summary>
        public EnumIntPropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
        {
            // Items is the only collection. The following Contains, AddItem and RemoveItem
            // operations work on entries by value, and some also work by description.
            Items = RegisterCollectionMeta("Items");
            ContainsByValue = RegisterOperationMeta("ContainsByValue", OperationOptions.None);
            ContainsByValueAndDescription = RegisterOperationMeta("ContainsByValueAndDescription", OperationOptions.None);
            AddItemByValueAndDescription = RegisterOperationMeta("AddItemByValueAndDescription", OperationOptions.None);
            RemoveItemByValue = RegisterOperationMeta("RemoveItemByValue", OperationOptions.None);
            // Three ways to assign a value are registered: by owner, contract and value; by wide
            // operation, owner, contract and value; and by owner, contract and data.
            AssignEnumIntPropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignEnumIntPropertyValueByOwnerAndContractAndValue", OperationOptions.None);
            AssignEnumIntPropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignEnumIntPropertyValueByWideOperationAndOwnerAndContractAndValue", OperationOptions.None);
            AssignEnumIntPropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignEnumIntPropertyValueByOwnerAndContractAndData", OperationOptions.None);
            // The two data-creation operations take either a value alone or a value with a
            // description.
            CreateEnumIntPropertyValueDataByValue = RegisterOperationMeta("CreateEnumIntPropertyValueDataByValue", OperationOptions.None);
            CreateEnumIntPropertyValueDataByValueAndDescription = RegisterOperationMeta("CreateEnumIntPropertyValueDataByValueAndDescription", OperationOptions.None);
        }
        /// <summary>
        /// Each property is set once in the constructor and shares its name with the registration
        /// string.
        /// </summary>
        public Welletec.Polynom.Api.Metadata.Base.CollectionMeta Items { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta ContainsByValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta ContainsByValueAndDescription { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AddItemByValueAndDescription { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta RemoveItemByValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumIntPropertyValueByOwnerAndContractAndValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumIntPropertyValueByWideOperationAndOwnerAndContractAndValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumIntPropertyValueByOwnerAndContractAndData { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta CreateEnumIntPropertyValueDataByValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta CreateEnumIntPropertyValueDataByValueAndDescription { get; }
    }
}
