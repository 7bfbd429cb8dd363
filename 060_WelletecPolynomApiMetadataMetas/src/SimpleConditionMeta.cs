using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// SimpleCondition-объект. Условие поиска структурных элементов с простым значением свойства.
///</summary>
public class SimpleConditionMeta : ConditionMeta
{
    /// <summary>
    /// The base receives only the deleteable, owner-scope and id interfaces. The two value-owner
    /// interfaces are registered here, so they belong to simple conditions and not to every
    /// condition.
    /// </summary>
    public SimpleConditionMeta
    (
        ObjectType objectType,
        IntfSinglePropertyValueOwnerMeta intfSinglePropertyValueOwnerMeta,
        IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta,
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta,
        IntfPropertyOwnerScopeMeta intfPropertyOwnerScopeMeta,
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta
    ) : base(objectType, intfDeleteableApiObjectMeta, intfPropertyOwnerScopeMeta, intfAbleToHaveIdMeta)
    {
        // The single-value owner interface is registered before the general value owner, keeping
        // the same order in which the parameters arrive.
        RegisterInterface(intfSinglePropertyValueOwnerMeta);

        RegisterInterface(intfPropertyValueOwnerMeta);

        // Contract, Definition, LinkDefinitionEnd, SearchConditionTargetQualifier and Value are
        // registered as roles, meaning references to other objects. Operation and Options are
        // plain attributes.
        Contract = RegisterAttributeMeta("Contract", MemberTypes.Role);
        Definition = RegisterAttributeMeta("Definition", MemberTypes.Role);
        LinkDefinitionEnd = RegisterAttributeMeta("LinkDefinitionEnd", MemberTypes.Role);
        SearchConditionTargetQualifier = RegisterAttributeMeta("SearchConditionTargetQualifier", MemberTypes.Role);
        Operation = RegisterAttributeMeta("Operation", MemberTypes.Attribute);
        Options = RegisterAttributeMeta("Options", MemberTypes.Attribute);
        Value = RegisterAttributeMeta("Value", MemberTypes.Role);

        // The same event-processing override operation is also registered on StorageMeta.
        OnEventProcessingOverrideByPublisherAndEvent = RegisterOperationMeta("OnEventProcessingOverrideByPublisherAndEvent");
    }

    /// <summary>
    /// Контракт свойства, по которому осуществляется проверка условия.
    /// </summary>
    public AttributeMeta Contract { get; }

    /// <summary>
    /// Определение свойства, по значению которого осуществляется проверка условия.
    /// </summary>
    public AttributeMeta Definition { get; }

    /// <summary>
    /// Значение свойства задано для концевого объекта.
    /// </summary>
    public AttributeMeta LinkDefinitionEnd { get; }

    /// <summary>
    /// Отбор элементов по признаку применения этого свойства (в текущем элементе или проходя по связи).
    /// </summary>
    public AttributeMeta SearchConditionTargetQualifier { get; }

    /// <summary>
    /// Операция условия.
    /// </summary>
    public AttributeMeta Operation { get; }

    /// <summary>
    /// Параметры условия поиска.
    /// </summary>
    public AttributeMeta Options { get; }

    /// <summary>
    /// Значение свойства, по которому осуществляется проверка условия.
    /// </summary>
    public AttributeMeta Value { get; }

    /// <summary>
    /// Процессинг события с переопределением типа публикатора и события.
    /// </summary>
    public OperationMeta OnEventProcessingOverrideByPublisherAndEvent { get; }
}
