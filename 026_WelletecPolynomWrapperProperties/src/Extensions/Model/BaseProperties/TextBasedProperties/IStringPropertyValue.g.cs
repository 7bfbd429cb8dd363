#nullable enable
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties
{
    /// <summary>
    /// Значение параметра типа "
    /// Параметр
    /// ".
    /// </summary>
    public partial interface IStringPropertyValue : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValue, Welletec.Polynom.Common.Values.String.IStringValue
    {
        /// <summary>
        /// Данные данного объекта (для чтения).
        /// </summary>
        new Welletec.Polynom.Wrapper.Properties.IStringPropertyValueData Data { get; }
        /// <summary>
        /// <para>Получает или устанавливает значение свойства "
        /// Значение
        /// ".</para>
        /// </summary>
        string? Value { get; set; }
    }
}
