using System;
using System.Collections.Concurrent;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Objects;
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Objects;

/// <summary>
/// This is a composite condition: a set of simple and nested conditions joined by IntersectionType.
/// Creating, adding and removing conditions all run on the server, and nothing here updates the
/// cached collection locally.
/// </summary>
internal class ComplexCondition : Condition, IComplexCondition
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ComplexCondition" /> class.
    /// </summary>
    /// <param name="apiObjectMeta">Reference to the meta.</param>
    /// <param name="objectId">The object id.</param>
    public ComplexCondition(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    #region IСomplexCondition Members

    /// <summary>
    ///     Тип объединения.
    ///     <note type="note">Свойство имеет право read и write.</note>
    /// </summary>
    public IntersectionType IntersectionType
    {
        // The intersection type is fetched from the server once and then served from the field.
        get => RequestData(Meta.ComplexCondition.IntersectionType, ref _intersectionType);
        // Writing the intersection type sends the new value through SendData together with the
        // cached field.
        set => SendData(Meta.ComplexCondition.IntersectionType, ref _intersectionType, value);
    }

    /// <summary>
    ///     Простые и сложные условия составного.
    ///     <note type="note">Свойство имеет право read.</note>
    /// </summary>
    public IApiReadOnlyCollection<ICondition> Conditions => EnsureManagedCollection<ICondition>(Meta.ComplexCondition.Conditions, ref _conditions);

    /// <summary>
    ///     Создать простое условие.
    /// </summary>
    /// <param name="contract">Контракт.</param>
    /// <param name="definition">Определение свойства.</param>
    /// <param name="operation">Операция.</param>
    /// <param name="data">Данные значения свойства.</param>
    /// <param name="linkDefinitionEnd">Определение конца связи на которую распространяется условие.</param>
    /// <param name="options">Параметры.</param>
    /// <param name="id">Уникальный идентификатор вновь создаваемого экземпляра API-класса.</param>
    /// <param name="storageType">Тип хранения вновь создаваемого экземпляра API-класса.</param>
    /// <returns>Созданное условие.</returns>
    public ISimpleCondition CreateSimpleCondition(IContract contract, IPropertyDefinition definition, int operation, IPropertyValueData data, ILinkDefinitionEnd? linkDefinitionEnd = null, int options = 0, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Transient) => ProxyClient.Execute<ISimpleCondition, IComplexCondition>(this, Meta.ComplexCondition.CreateSimpleConditionByContractAndDefinitionAndOperationAndDataAndLinkDefinitionEndAndOptionsAndIdAndStorageType, contract, definition, operation,
                                                                                                                                                                                                                                                                                    PropertyValue.GetApiPropValueDataSerialize(data), linkDefinitionEnd, options, id, (byte)storageType);

    /// <summary>
    ///     Создать простое условие.
    /// </summary>
    /// <param name="searchConditionTargetQualifier">Квалификатор цели для критерия поиска.</param>
    /// <param name="operation">Операция.</param>
    /// <param name="data">Данные значения свойства.</param>
    /// <param name="options">Параметры.</param>
    /// <param name="id">Уникальный идентификатор вновь создаваемого экземпляра API-класса.</param>
    /// <param name="storageType">Тип хранения вновь создаваемого экземпляра API-класса.</param>
    /// <returns>Созданное условие.</returns>
    public ISimpleCondition CreateSimpleCondition(ISearchConditionTargetQualifier searchConditionTargetQualifier, int operation, IPropertyValueData data, int options = 0, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Transient) => ProxyClient.Execute<ISimpleCondition, IComplexCondition>(this, Meta.ComplexCondition.CreateSimpleConditionBySearchConditionTargetQualifierAndOperationAndDataAndOptionsAndIdAndStorageType,
                                                                                                                                                                                   searchConditionTargetQualifier, operation, PropertyValue.GetApiPropValueDataSerialize(data), options, id, (byte)storageType);

    /// <summary>
    ///     Добавить условие.
    /// </summary>
    /// <param name="condition">Условие.</param>
    public void AddCondition(ICondition condition) => ProxyClient.Execute<IComplexCondition>(this, Meta.ComplexCondition.AddConditionByCondition, condition);

    /// <summary>
    ///     Удалить условие.
    /// </summary>
    /// <param name="condition">Условие.</param>
    /// <returns>Признак удалось ли.</returns>
    public bool RemoveCondition(ICondition condition) => ProxyClient.Execute<bool, IComplexCondition>(this, Meta.ComplexCondition.RemoveConditionByCondition, condition);

    /// <summary>
    ///     Задать значение.
    /// </summary>
    /// <param name="index">Индекс member из meta.</param>
    /// <param name="value">Значение.</param>
    /// <returns>True, если найдено member.</returns>
    protected override bool SetValue(byte index, object value)
    {
        // Base members come first, and only the intersection type is handled at this level.
        if (base.SetValue(index, value))
            return true;
        
        // The pushed value is unboxed straight into the enum, which matches the byte form GetValue
        // produces only if the server sends a value of the enum type.
        if (Meta.ComplexCondition.IntersectionType.Match(index))
        {
            _intersectionType = (IntersectionType)(value);
            return true;
        }
        
        return false;
    }

    /// <summary>
    ///     Получить значение.
    /// </summary>
    /// <param name="index">Индекс member из meta.</param>
    /// <param name="value">Значение.</param>
    /// <returns>True, если найдено member.</returns>
    protected override bool GetValue(byte index, out object value)
    {
        // The intersection type is the only member serialised at this level, and all others fall
        // to the base class.
        if (base.GetValue(index, out value))
            return true;
        
        if (Meta.ComplexCondition.IntersectionType.Match(index))
        {
            // The enum goes on the wire as a byte. Any enum value above 255 would lose its upper
            // bits here.
            value = (byte)_intersectionType;
            return true;
        }
        
        return false;
    }

    #endregion

    #region Private Fields
    /// <summary>
    /// The default is the enum's zero value until the server sends a value or the property is set.
    /// </summary>
    private IntersectionType _intersectionType;
    private ManagedApiCollection? _conditions;
    #endregion
}
