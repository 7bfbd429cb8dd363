using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// SetPropertyDefinition-объект. Определение свойства с множественным значением.
///</summary>
public class SetPropertyDefinitionMeta : SimpleRowPropertyDefinitionMeta
{
    /// <summary>
    /// The constructor takes the full interface set and hands all of it to the simple-row base, so
    /// this type exposes every interface registered there. Only the members below are added on top
    /// of that.
    /// </summary>
    public SetPropertyDefinitionMeta
    (
        ObjectType objectType,
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
        IntfCodeableApiObjectMeta intfCodeableApiObjectMeta,
        IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta,
        IntfBaseGroupMemberMeta intfBaseGroupMemberMeta,
        IntfPropertyQualifierMeta intfPropertyQualifierMeta,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta,
        IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta,
        IntfAbleToHaveNameMeta intfAbleToHaveNameMeta,
        IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta
    ) : base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta,
        intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta,
        intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
    {
        // Items and AddItemByItem are registered again under the same names the base already uses.
        // These properties therefore hide the base ones, so a caller typed as the base class gets
        // the base registrations.
        Items = RegisterCollectionMeta("Items");
        AddItemByItem = RegisterOperationMeta("AddItemByItem");
        // The three Assign operations are registered separately. They differ only by parameter
        // set: a plain value, a value under a wide operation, or prepared data.
        AssignSetPropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignSetPropertyValueByOwnerAndContractAndValue");
        AssignSetPropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignSetPropertyValueByWideOperationAndOwnerAndContractAndValue");
        AssignSetPropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignSetPropertyValueByOwnerAndContractAndData");
        // This produces the data object that the ...ByOwnerAndContractAndData assignment accepts.
        // Calling it first lets one prepared value be assigned to many owners.
        CreateSetPropertyValueDataByValue = RegisterOperationMeta("CreateSetPropertyValueDataByValue");
    }

    /// <summary>
    /// Возможные значения свойства.
    /// </summary>
    public CollectionMeta Items { get; }

    /// <summary>
    /// Операция добавления возможного значения к определению свойства с множественным значением.
    /// </summary>
    public OperationMeta AddItemByItem { get; }

    /// <summary>
    /// Операция добавления значения свойства типа Множество.
    /// </summary>
    public OperationMeta AssignSetPropertyValueByOwnerAndContractAndValue { get; }

    /// <summary>
    /// Операция добавления значения свойства типа Множество.
    /// </summary>
    public OperationMeta AssignSetPropertyValueByWideOperationAndOwnerAndContractAndValue { get; }

    /// <summary>
    /// Операция добавления значения свойства типа Множество.
    /// </summary>
    public OperationMeta AssignSetPropertyValueByOwnerAndContractAndData { get; }

    /// <summary>
    /// Операция получения PropertyValueData для SetPropertyValue с заданным набором значений.
    /// </summary>
    public OperationMeta CreateSetPropertyValueDataByValue { get; }
}
