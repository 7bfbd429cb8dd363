#nullable enable
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties
{
    /// <summary>
    /// Объект связи с владельцем значения колонки.
    /// </summary>
    public partial interface ITablePropertyValueColumn : Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable
    {
        /// <summary>
        /// <para>Получает значение свойства "
        /// Сетка
        /// ".</para>
        /// <para>Ссылка на сетку, которой принадлежит данный объект связи.</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyValue OwnerValue { get; }
        /// <summary>
        /// <para>Получает значение свойства "
        /// Колонка
        /// ".</para>
        /// <para>Ссылка на колонку.</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyDefinitionColumn TablePropertyDefinitionColumn { get; }
        /// <summary>
        /// <para>Получает или устанавливает значение свойства "
        /// Формула
        /// ".</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.IFormula? Formula { get; set; }
        /// <summary>
        /// <para>Получает или устанавливает значение свойства "
        /// Формула переопределена как пустая
        /// ".</para>
        /// </summary>
        bool IsFormulaOverriddenByNull { get; set; }
        /// <summary>
        /// <para>Получает или устанавливает значение свойства "
        /// Единица измерения
        /// ".</para>
        /// <para>Единица измерения.</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Measurements.Extensions.Model.IMeasureUnit? MeasureUnit { get; set; }
        /// <summary>
        /// <para>Получает или устанавливает значение свойства "
        /// Ширина колонки
        /// ".</para>
        /// <para>Ширина колонки.</para>
        /// </summary>
        int Width { get; set; }
        void SignAllDerived();
    }
}
