using System.Collections.Concurrent;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Objects;

namespace Welletec.Polynom.Api.Objects;

/// <summary>
/// This is a comparing condition that holds one property value. Assigning and reading the
/// definition go through the single-value-owner server members and not through this class's own
/// meta.
/// </summary>
internal class ComparingConditionForPropValue : ComparingCondition, IComparingConditionForPropValue
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ComparingConditionForPropValue" /> class.
    /// </summary>
    /// <param name="apiObjectMeta">Reference to the meta.</param>
    /// <param name="objectId">The object id.</param>
    public ComparingConditionForPropValue(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    #region IComparingConditionForPropValue Members

    /// <summary>
    ///     Значение свойства.
    ///     <note type="note">Свойство имеет право read.</note>
    /// </summary>
    public IPropertyValue PropertyValue => RequestData(Meta.ComparingConditionForPropValue.PropertyValue, ref _propertyValue!);


    /// <summary>
    ///     Добавить значение свойства. Если значение не было добавлено, то нужно использовать метод DropAllValues.
    /// </summary>
    /// <param name="data">Данные значения свойства.</param>
    /// <returns>Добавленное значение свойства.</returns>
    public IPropertyValue AssignPropertyValue(IPropertyValueData data) => ProxyClient.Execute<IPropertyValue, IComparingConditionForPropValue>(this, Meta.IntfSinglePropertyValueOwner.AssignPropertyValueByData, Objects.PropertyValue.GetApiPropValueDataSerialize(data));

    /// <summary>
    ///     Получить определение.
    /// </summary>
    /// <returns>Определение.</returns>
    public IPropertyDefinition GetPropertyDefinition() => ProxyClient.Execute<IPropertyDefinition, IComparingConditionForPropValue>(this, Meta.IntfSinglePropertyValueOwner.GetPropertyDefinition);
    #endregion

    #region Other Members

    /// <summary>
    ///     Set the value.
    /// </summary>
    /// <param name="index">Index of member in meta.</param>
    /// <param name="value">The value.</param>
    /// <returns>True if found member.</returns>
    protected override bool SetValue(byte index, object value)
    {
        // Shared members are settled by the base class before this class checks for the property
        // value.
        if (base.SetValue(index, value))
            return true;
        
        // Only the property value is cached at this level, and the other members are server calls.
        if (Meta.ComparingConditionForPropValue.PropertyValue.Match(index))
        {
            // The cast throws if the server sends an object that does not implement
            // IPropertyValue.
            _propertyValue = (IPropertyValue)(value);
            return true;
        }
        
        return false;
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// The field is nullable, but the public property uses the null-forgiving operator and declares
    /// a non-null result, so callers never see a null check.
    /// </summary>
    private IPropertyValue? _propertyValue;

    #endregion
}
