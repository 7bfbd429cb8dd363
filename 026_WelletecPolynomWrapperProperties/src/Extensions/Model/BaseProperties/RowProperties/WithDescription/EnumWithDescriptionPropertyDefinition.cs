/*
 * Abstract property definition whose items are value/description pairs. Items exposes the
 * collection that the subclass supplies, and the subclass also decides how a value, or a value and
 * description, is matched.
 */
using Welletec.Polynom.Calc;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription;

/// <summary>
///     Абстрактное определение свойства, содержащее в качестве элементов пары значение/описание.
/// </summary>
public abstract class EnumWithDescriptionPropertyDefinition : RowPropertyDefinition, IEnumWithDescriptionPropertyDefinition
{
    /// <summary>
    ///     Конструктор.
    /// </summary>
    /// <param name="data">Данные.</param>
    /// <param name="registry">Реестр модели описаний свойств.</param>
    /// <param name="subscriptionsManager">Менеджер подписок.</param>
    protected EnumWithDescriptionPropertyDefinition(IEnumWithDescriptionPropertyDefinitionData data, IPropertiesModelRegistry registry,
        ISubscriptionsManager subscriptionsManager)
        : base(data, registry, subscriptionsManager)
    {
    }

    /// <inheritdoc />
    public IModelCollection<IEnumWithDescriptionItem> Items => EnumWithDescriptionItems;

    /// <inheritdoc />
    public abstract bool Contains(object value);

    /// <summary>
    /// Overload that also takes the description, for matches that need both parts of a pair.
    /// </summary>
    public abstract bool Contains(object value, string description);

    /// <summary>
    /// Adds UsedInModelFamiliesDefault to whatever source options the base definition allows.
    /// </summary>
    public override ContractPropertySourceOptions AvailableConceptPropertySourceOptions =>
        base.AvailableConceptPropertySourceOptions | ContractPropertySourceOptions.UsedInModelFamiliesDefault;

    /// <summary>
    /// Backing collection that Items returns unchanged.
    /// </summary>
    protected abstract IModelCollection<IEnumWithDescriptionItem> EnumWithDescriptionItems { get; }
}
