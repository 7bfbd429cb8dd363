/*
 * Holds the metadata for an untyped enum property definition. It derives from
 * SimpleRowPropertyDefinitionMeta rather than the described enum base, and forwards its nine
 * interface metas there unchanged. It then registers an Items collection and five operations, all
 * with OperationOptions.None, each kept in a get-only property.
 */
namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class EnumPropertyDefinitionMeta : SimpleRowPropertyDefinitionMeta
    {
        public EnumPropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
        {
            Items = RegisterCollectionMeta("Items");
            // Items are added as whole items here, not by value and description as in the typed
            // definitions, and no remove or contains operation is registered.
            AddItemByItem = RegisterOperationMeta("AddItemByItem", OperationOptions.None);
            // The same three assign variants as the typed definitions appear: by value, by wide
            // operation plus value, and by data.
            AssignEnumPropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignEnumPropertyValueByOwnerAndContractAndValue", OperationOptions.None);
            AssignEnumPropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignEnumPropertyValueByWideOperationAndOwnerAndContractAndValue", OperationOptions.None);
            AssignEnumPropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignEnumPropertyValueByOwnerAndContractAndData", OperationOptions.None);
            // Only a by-value data-creation operation is registered; there is no variant that
            // takes a description.
            CreateEnumPropertyValueDataByValue = RegisterOperationMeta("CreateEnumPropertyValueDataByValue", OperationOptions.None);
        }
        /// <summary>
        /// Each property equals the name it was registered under and is assigned only in the
        /// constructor.
        /// </summary>
        public Welletec.Polynom.Api.Metadata.Base.CollectionMeta Items { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AddItemByItem { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumPropertyValueByOwnerAndContractAndValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumPropertyValueByWideOperationAndOwnerAndContractAndValue { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta AssignEnumPropertyValueByOwnerAndContractAndData { get; }
        public Welletec.Polynom.Api.Metadata.Base.OperationMeta CreateEnumPropertyValueDataByValue { get; }
    }
}
