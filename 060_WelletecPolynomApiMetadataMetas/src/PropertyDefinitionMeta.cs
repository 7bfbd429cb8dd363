/*
 * Describes a property definition as metadata. Unlike PropDefGroupMeta, it passes only the object
 * type to ApiObjectMeta and registers all nine interface descriptors itself. The constructor then
 * registers two derived attributes, one attribute, one role, one collection and eleven operations.
 * Last, it calls InternalConstructor, which registers one more operation. Because that handle is
 * assigned outside the constructor body, its property needs a private setter, while the other
 * properties stay get-only.
 */
namespace Welletec.Polynom.Api.Metadata.Metas;

using Welletec.Polynom.Api.Metadata.Base;

/// <summary>
/// MetadataClass "PropertyDefinition" - Входящий в группу определений свойств элемент, абстрактное определение типа свойства.<br/>
/// Является континентом, своего рода "словарем", описывающим определение типизации свойства;<br/>
/// Реальные свойства объектов ссылаются на него и инкапсулируют значение и связь с объектом, когда контекст их проставления.<br/>
/// Имя и Код для свойства задаются в различных контрактах.
/// </summary>
public class PropertyDefinitionMeta : ApiObjectMeta
{
    
    /// <summary>
    /// Метаклассный конструктор.
    /// </summary>
    public PropertyDefinitionMeta(ObjectType objectType, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta): base(objectType)
    {
        // Interfaces
        RegisterInterface(intfDeleteableApiObjectMeta);
        RegisterInterface(intfCodeableApiObjectMeta);
        RegisterInterface(intfAbsoluteCodeableApiObjectMeta);
        RegisterInterface(intfBaseGroupMemberMeta);
        RegisterInterface(intfPropertyQualifierMeta);
        RegisterInterface(intfAbleToHaveIdMeta);
        RegisterInterface(intfAbleToHaveChangeableNameMeta);
        RegisterInterface(intfAbleToHaveNameMeta);
        RegisterInterface(intfAbleToHaveDescriptionMeta);
        
        // Attributes, roles and collections
        DefaultPropertyValue = RegisterAttributeMeta("DefaultPropertyValue", MemberTypes.Derived);
        // HasValues is registered as Derived, like DefaultPropertyValue above. The separate
        // operation CheckHasValues is registered below.
        HasValues = RegisterAttributeMeta("HasValues", MemberTypes.Derived);
        ContractsWhereThisPropertyDefinitionIsUsed = RegisterCollectionMeta("ContractsWhereThisPropertyDefinitionIsUsed");
        // Type combines MemberTypes.Attribute and MemberTypes.Undefined with a bitwise OR, so its
        // member type carries both flags.
        Type = RegisterAttributeMeta("Type", MemberTypes.Attribute|MemberTypes.Undefined);
        OwnerGroup = RegisterAttributeMeta("OwnerGroup", MemberTypes.Role);
        
        // Operations
        Statistic = RegisterOperationMeta("Statistic", OperationOptions.None);
        CheckPropValueExistsByHashAndBigHash = RegisterOperationMeta("CheckPropValueExistsByHashAndBigHash", OperationOptions.None);
        CheckHasValues = RegisterOperationMeta("CheckHasValues", OperationOptions.None);
        GetMetadata = RegisterOperationMeta("GetMetadata", OperationOptions.None);
        // CanChangeTypeByNewType uses OperationOptions.None, while ChangeTypeByNewType on the next
        // line uses Unsafe. The same None/Unsafe split repeats for
        // CanMoveToByDestinationPropDefGroup and MoveToByDestinationPropDefGroup.
        CanChangeTypeByNewType = RegisterOperationMeta("CanChangeTypeByNewType", OperationOptions.None);
        ChangeTypeByNewType = RegisterOperationMeta("ChangeTypeByNewType", OperationOptions.Unsafe);
        // This operation is flagged Unsafe. The similarly named
        // AssignPropertyValueByOwnerAndContractAndDataWideOperation, registered later in
        // InternalConstructor, uses OperationOptions.None.
        AssignPropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignPropertyValueByOwnerAndContractAndData", OperationOptions.Unsafe);
        MoveToByDestinationPropDefGroup = RegisterOperationMeta("MoveToByDestinationPropDefGroup", OperationOptions.Unsafe);
        CanMoveToByDestinationPropDefGroup = RegisterOperationMeta("CanMoveToByDestinationPropDefGroup", OperationOptions.None);
        IsValueValidByUniquenessByPropertyOwnerAndContractAndValueData = RegisterOperationMeta("IsValueValidByUniquenessByPropertyOwnerAndContractAndValueData", OperationOptions.None);
        OnEventProcessingOverrideByPublisherAndEvent = RegisterOperationMeta("OnEventProcessingOverrideByPublisherAndEvent", OperationOptions.None);
        

        // Called last, so this registration follows every operation above. Moving the call changes
        // the registration order. Removing it leaves
        // AssignPropertyValueByOwnerAndContractAndDataWideOperation at its default of null.
        InternalConstructor();
    }
    #region Attributes and roles
    public AttributeMeta DefaultPropertyValue { get; }
    public AttributeMeta HasValues { get; }
    public AttributeMeta Type { get; }
    public AttributeMeta OwnerGroup { get; }
    #endregion
    
    #region Collections
    public CollectionMeta ContractsWhereThisPropertyDefinitionIsUsed { get; }
    #endregion
    
    #region Operations
    public OperationMeta Statistic { get; }
    public OperationMeta CheckPropValueExistsByHashAndBigHash { get; }
    public OperationMeta CheckHasValues { get; }
    public OperationMeta GetMetadata { get; }
    public OperationMeta CanChangeTypeByNewType { get; }
    public OperationMeta ChangeTypeByNewType { get; }
    public OperationMeta AssignPropertyValueByOwnerAndContractAndData { get; }
    public OperationMeta MoveToByDestinationPropDefGroup { get; }
    public OperationMeta CanMoveToByDestinationPropDefGroup { get; }
    public OperationMeta IsValueValidByUniquenessByPropertyOwnerAndContractAndValueData { get; }
    public OperationMeta OnEventProcessingOverrideByPublisherAndEvent { get; }
    #endregion
    /// <summary>
    /// Registers the one operation that the main constructor body does not. A second call would
    /// repeat the registration and overwrite the stored handle through the private setter.
    /// </summary>
    private void InternalConstructor()
    {
        AssignPropertyValueByOwnerAndContractAndDataWideOperation = RegisterOperationMeta("AssignPropertyValueByOwnerAndContractAndDataWideOperation", OperationOptions.None);
    }

    /// <summary>
    /// - Общая ассинхронная операция присваивания свойства по коду владельца, контракта и новому значению свойства.<br/>
    /// Реплицируется.
    /// </summary>
    public OperationMeta AssignPropertyValueByOwnerAndContractAndDataWideOperation { get; private set; }
}
