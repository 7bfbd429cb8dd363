/*
 * Abstract value of a value/description property. It gives a typed view of its data and resolves
 * the selected item through GetValue, which subclasses implement.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription;

/// <summary>
///     Значение абстрактного свойства, содержащее в качестве элементов пары значение/описание.
/// </summary>
public abstract class EnumWithDescriptionPropertyValue : PropertyValue, IEnumWithDescriptionPropertyValue
{
    /// <summary>
    ///     Конструктор.
    /// </summary>
    /// <param name="data">Данные значения.</param>
    /// <param name="propertiesModelRegistry">Реестр целевой модели описаний свойств.</param>
    /// <param name="subscriptionsManager">Менеджер подписок.</param>
    protected EnumWithDescriptionPropertyValue(IEnumWithDescriptionPropertyValueData data,
        IPropertiesModelRegistry propertiesModelRegistry, ISubscriptionsManager subscriptionsManager)
        : base(data, propertiesModelRegistry, subscriptionsManager)
    {
    }

    /// <summary>
    /// Narrows the base data to the value/description data interface, which is the type the
    /// constructor requires.
    /// </summary>
    public IEnumWithDescriptionPropertyValueData Data => (IEnumWithDescriptionPropertyValueData)base.Data;

    /// <summary>
    /// GetValue runs on every read, and nothing is cached here.
    /// </summary>
    public IEnumWithDescriptionItem Value => GetValue();

    protected abstract IEnumWithDescriptionItem GetValue();
}
