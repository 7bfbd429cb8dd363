/*
 * Describes a property bound to an owner and a contract as metadata. The constructor passes only
 * the object type to ApiObjectMeta and registers no interfaces. It then registers twelve attribute
 * or role members and five operations by name, and keeps each handle in a get-only property of the
 * same name.
 */
namespace Welletec.Polynom.Api.Metadata.Metas;

using Welletec.Polynom.Api.Metadata.Base;

/// <summary>
/// MetadataClass "Property" - свойство, привязанное к определенному объекту по определенному контракту.<br/>
/// Не может быть создано самостоятельно, т.к. является производным от метода AssigPropertyValueByOwnerAndContractAndData.
/// </summary>
public class PropertyMeta : ApiObjectMeta
{
    
    /// <summary>
    /// Метаклассный конструктор.
    /// </summary>
    public PropertyMeta(ObjectType objectType): base(objectType)
    {
        // Attributes and roles
        Owner = RegisterAttributeMeta("Owner", MemberTypes.RoleDefault);
        // DisplayName and IsOwn are the only members here registered as plain
        // MemberTypes.Attribute. Seven others use RoleDefault.
        DisplayName = RegisterAttributeMeta("DisplayName", MemberTypes.Attribute);
        Contract = RegisterAttributeMeta("Contract", MemberTypes.RoleDefault);
        Definition = RegisterAttributeMeta("Definition", MemberTypes.RoleDefault);
        LinkedPropertyInfo = RegisterAttributeMeta("LinkedPropertyInfo", MemberTypes.RoleDefault);
        Value = RegisterAttributeMeta("Value", MemberTypes.RoleDefault);
        IsOwn = RegisterAttributeMeta("IsOwn", MemberTypes.Attribute);
        // IsLinked is registered as DerivedAttribute. PropertySourceMeta registers its own
        // IsLinked as Attribute combined with Undefined.
        IsLinked = RegisterAttributeMeta("IsLinked", MemberTypes.DerivedAttribute);
        ContractPropertySource = RegisterAttributeMeta("ContractPropertySource", MemberTypes.RoleDefault);
        Qualifier = RegisterAttributeMeta("Qualifier", MemberTypes.RoleDefault);
        // EvaluationPropertyInfo is the only role here registered with MemberTypes.Role instead of
        // RoleDefault.
        EvaluationPropertyInfo = RegisterAttributeMeta("EvaluationPropertyInfo", MemberTypes.Role);
        // This class takes no IntfAbleToHaveIdMeta descriptor, so its Id comes from this
        // registration, with Attribute and Undefined combined.
        Id = RegisterAttributeMeta("Id", MemberTypes.Attribute|MemberTypes.Undefined);
        
        // Operations
        EmitPropertyEventsByDifference = RegisterOperationMeta("EmitPropertyEventsByDifference", OperationOptions.None);
        AssignPropertyValueByData = RegisterOperationMeta("AssignPropertyValueByData", OperationOptions.None);
        // Evaluate is the only operation here flagged Unsafe. Calculate and the other three use
        // OperationOptions.None.
        Evaluate = RegisterOperationMeta("Evaluate", OperationOptions.Unsafe);
        OnEventProcessingOverrideByPublisherAndEvent = RegisterOperationMeta("OnEventProcessingOverrideByPublisherAndEvent", OperationOptions.None);
        Calculate = RegisterOperationMeta("Calculate", OperationOptions.None);
    }
    #region Attributes and roles
    public AttributeMeta Owner { get; }
    public AttributeMeta DisplayName { get; }
    public AttributeMeta Contract { get; }
    public AttributeMeta Definition { get; }
    public AttributeMeta LinkedPropertyInfo { get; }
    public AttributeMeta Value { get; }
    public AttributeMeta IsOwn { get; }
    public AttributeMeta IsLinked { get; }
    public AttributeMeta ContractPropertySource { get; }
    public AttributeMeta Qualifier { get; }
    public AttributeMeta EvaluationPropertyInfo { get; }
    public AttributeMeta Id { get; }
    #endregion
    
    #region Operations
    public OperationMeta EmitPropertyEventsByDifference { get; }
    public OperationMeta AssignPropertyValueByData { get; }
    public OperationMeta Evaluate { get; }
    public OperationMeta OnEventProcessingOverrideByPublisherAndEvent { get; }
    public OperationMeta Calculate { get; }
    #endregion
}
