using System.Collections.Concurrent;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Objects;

namespace Welletec.Polynom.Api.Objects;

/// <summary>
/// This is a compatibility condition over a property value. It narrows the type of the inherited
/// ComparingConditions, while value assignment goes through the single-value-owner server members.
/// </summary>
internal class CompatibilityConditionForPropValue : CompatibilityCondition, ICompatibilityConditionForPropValue
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="CompatibilityConditionForPropValue" /> class.
    /// </summary>
    /// <param name="apiObjectMeta">Reference to the meta.</param>
    /// <param name="objectId">The object id.</param>
    public CompatibilityConditionForPropValue(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    #region ICompatibilityConditionForPropValue Members

    /// <summary>
    ///     Коллекция условий сравнения.
    ///     <note type="note">Свойство имеет право read.</note>
    /// </summary>
    public new IApiReadOnlyCollection<IComparingConditionForPropValue> ComparingConditions => EnsureManagedCollection<IComparingConditionForPropValue>(Meta.CompatibilityConditionForPropValue.ComparingConditions, ref _comparingConditions);

    /// <summary>
    ///     Получить определение.
    /// </summary>
    /// <returns>Определение.</returns>
    public IPropertyDefinition GetPropertyDefinition() => ProxyClient.Execute<IPropertyDefinition, ICompatibilityConditionForPropValue>(this, Meta.IntfSinglePropertyValueOwner.GetPropertyDefinition);

    /// <summary>
    ///     Добавить значение свойства. Если значение не было добавлено, то нужно использовать метод DropAllValues.
    /// </summary>
    /// <param name="data">Данные значения свойства.</param>
    /// <returns>Добавленное значение свойства.</returns>
    public IPropertyValue AssignPropertyValue(IPropertyValueData data) => ProxyClient.Execute<IPropertyValue, ICompatibilityConditionForPropValue>(this, Meta.IntfSinglePropertyValueOwner.AssignPropertyValueByData, PropertyValue.GetApiPropValueDataSerialize(data));
    #endregion

    #region Private Fields

    /// <summary>
    /// This field is separate from the base class's field of the same name. The base property and
    /// this new property therefore cache two different collections even though they have one name.
    /// </summary>
    private ManagedApiCollection? _comparingConditions;

    #endregion
}
