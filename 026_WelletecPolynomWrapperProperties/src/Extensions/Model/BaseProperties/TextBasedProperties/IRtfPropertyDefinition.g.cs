#nullable enable
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties
{
    /// <summary>
    /// Определение свойства типа "
    /// Текст форматированный
    /// ".
    /// </summary>
    public partial interface IRtfPropertyDefinition : Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties.ITextBasedPropertyDefinition
    {
        /// <summary>
        /// Данные данного объекта (для чтения).
        /// </summary>
        new Welletec.Polynom.Wrapper.Properties.IRtfPropertyDefinitionData Data { get; }
    }
}
