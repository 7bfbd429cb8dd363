#nullable enable
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties
{
    /// <summary>
    /// Объект связи с владельцем значения колонки, хранимый в БД.
    /// </summary>
    public partial interface ITablePropertyValueColumnStored : Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Wrapper.Common.Extensions.Model.IObjectWithCalculatableRight
    {
        /// <summary>
        /// Данные данного объекта (для чтения).
        /// </summary>
        new Welletec.Polynom.Wrapper.Properties.ITablePropertyValueColumnData Data { get; }
        /// <summary>
        /// <para>Получает значение свойства "
        /// Сетка
        /// ".</para>
        /// <para>Ссылка на сетку, которой принадлежит данная колонка.</para>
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
    }
}
