#nullable enable
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties
{
    /// <summary>
    /// Значение параметра "
    /// Текст форматированный
    /// ".
    /// </summary>
    public partial interface IRtfPropertyValue : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValue, Welletec.Polynom.Common.IRtfValue
    {
        /// <summary>
        /// Данные данного объекта (для чтения).
        /// </summary>
        new Welletec.Polynom.Wrapper.Properties.IRtfPropertyValueData Data { get; }
        /// <summary>
        /// <para>Получает или устанавливает значение свойства "
        /// Форматированный текст
        /// ".</para>
        /// <para>Текст с разметкой в формате RTF.</para>
        /// </summary>
        string? RtfValue { get; set; }
        /// <summary>
        /// <para>Получает или устанавливает значение свойства "
        /// Текст без форматирования
        /// ".</para>
        /// <para>Текст без разметки RTF.</para>
        /// </summary>
        string? PlainText { get; set; }
    }
}
