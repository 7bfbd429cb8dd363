#nullable enable
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties
{
    /// <summary>
    /// Строка сетки.
    /// </summary>
    public partial interface ITablePropertyRow : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.IDeleteable
    {
        /// <summary>
        /// Данные данного объекта (для чтения).
        /// </summary>
        new Welletec.Polynom.Wrapper.Properties.ITablePropertyRowData Data { get; }

        /// <summary>
        /// <para>Получает значение свойства "
        /// Сетка
        /// ".</para>
        /// <para>Сетка строки.</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyValue TablePropertyValue { get; }
        /// <summary>
        /// <para>Получает значение свойства "
        /// Владельцы
        /// ".</para>
        /// <para>Ссылка на владельца строки.</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner Owner { get; }
        /// <summary>
        /// <para>Получает значение свойства "
        /// Владелец значения свойства
        /// ".</para>
        /// <para>Свойство, которому принадлежит сетка.</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyValue OwningValue { get; }
        /// <summary>
        /// <para>Получает или устанавливает значение свойства "
        /// Место строки в коллекции
        /// ".</para>
        /// <para>Порядок.</para>
        /// </summary>
        int Position { get; set; }
    }
}
