#nullable enable
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties
{
    /// <summary>
    /// Определение свойства типа "
    /// Параметр
    /// ".
    /// </summary>
    public partial interface IStringPropertyDefinition : Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties.ITextBasedPropertyDefinition
    {
        /// <summary>
        /// Данные данного объекта (для чтения).
        /// </summary>
        new Welletec.Polynom.Wrapper.Properties.IStringPropertyDefinitionData Data { get; }
    }
}
