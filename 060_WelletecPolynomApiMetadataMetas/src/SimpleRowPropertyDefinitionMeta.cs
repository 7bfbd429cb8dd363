using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// SimpleRowPropertyDefinition-объект. Определение свойства с простым значением.
///</summary>
public class SimpleRowPropertyDefinitionMeta : RowPropertyDefinitionMeta
{
    /// <summary>
    /// Every interface parameter is passed straight through to RowPropertyDefinitionMeta. Nothing
    /// is registered here directly, which keeps the set identical for derived definitions such as
    /// the set definition.
    /// </summary>
    public SimpleRowPropertyDefinitionMeta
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
        // Items is the list of allowed values. ContainsByItem, AddItemByItem and RemoveItemByItem
        // are the only operations shown here that read or change that list.
        Items = RegisterCollectionMeta("Items");
        ContainsByItem = RegisterOperationMeta("ContainsByItem");
        AddItemByItem = RegisterOperationMeta("AddItemByItem");
        RemoveItemByItem = RegisterOperationMeta("RemoveItemByItem");
    }

    /// <summary>
    /// Возможные значения свойства.
    /// </summary>
    public CollectionMeta Items { get; }

    /// <summary>
    /// Операция проверки того, существует ли такое значение свойства.
    /// </summary>
    public OperationMeta ContainsByItem { get; }

    /// <summary>
    /// Добавить запись в список возможных значений определения свойства.
    /// </summary>
    public OperationMeta AddItemByItem { get; }

    /// <summary>
    /// Удалить запись из списка возможных значений определения свойства.
    /// </summary>
    public OperationMeta RemoveItemByItem { get; }
}
