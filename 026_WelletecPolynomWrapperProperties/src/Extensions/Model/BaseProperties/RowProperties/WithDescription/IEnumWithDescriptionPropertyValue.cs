using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription;

/// <summary>
/// Свойство с перечислимым типом
/// </summary>
public interface IEnumWithDescriptionPropertyValue : IPropertyValue
{
    /// <summary>
    /// Значение
    /// </summary>
    IEnumWithDescriptionItem Value { get; }

    /// <summary>
    /// Данные
    /// </summary>
    IEnumWithDescriptionPropertyValueData Data { get; }
}
