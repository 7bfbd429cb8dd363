/*
 * Describes the metadata of a string property definition: the constructor hands all ten interface
 * metas to PropertyDefinitionMeta and then registers four operation members of its own. Unlike
 * SimpleRowPropertyDefinitionMeta, it adds no Items collection and only exposes operations that
 * build value data and assign string values.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// StringPropertyDefinition-объект. Определение свойства информация.
///</summary>
public class StringPropertyDefinitionMeta : PropertyDefinitionMeta
{
    /// <summary>
    /// The ten interface metas are only forwarded to the base, and this class keeps none of them
    /// itself.
    /// </summary>
    public StringPropertyDefinitionMeta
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
        // Each string passed to RegisterOperationMeta repeats its property name exactly, and the
        // three Assign variants differ only in their arguments: owner, contract and value; a wide
        // operation plus those; or owner, contract and data.
        CreateStringPropertyValueDataByValue = RegisterOperationMeta("CreateStringPropertyValueDataByValue");
        AssignStringPropertyValueByOwnerAndContractAndValue = RegisterOperationMeta("AssignStringPropertyValueByOwnerAndContractAndValue");
        // Since these properties are get-only, they can be set only in this constructor, so any
        // new operation member must be registered here too.
        AssignStringPropertyValueByWideOperationAndOwnerAndContractAndValue = RegisterOperationMeta("AssignStringPropertyValueByWideOperationAndOwnerAndContractAndValue");
        AssignStringPropertyValueByOwnerAndContractAndData = RegisterOperationMeta("AssignStringPropertyValueByOwnerAndContractAndData");
    }

    /// <summary>
    /// Операция получения PropertyValueData для StringPropertyValue с заданным значением.
    /// </summary>
    public OperationMeta CreateStringPropertyValueDataByValue { get; }

    /// <summary>
    /// Операция добавления значения свойства типа Строка.
    /// </summary>
    public OperationMeta AssignStringPropertyValueByOwnerAndContractAndValue { get; }

    /// <summary>
    /// Операция добавления значения свойства типа Строка.
    /// </summary>
    public OperationMeta AssignStringPropertyValueByWideOperationAndOwnerAndContractAndValue { get; }

    /// <summary>
    /// Операция добавления значения свойства типа Строка.
    /// </summary>
    public OperationMeta AssignStringPropertyValueByOwnerAndContractAndData { get; }
}
