using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;

/// <summary>
/// Свойство с логическим типом
/// </summary>
public interface IEnumBoolPropertyValue : IEnumWithDescriptionPropertyValue, Welletec.Polynom.Common.Values.EnumWithDescription.Bool.IEnumBoolValue
{
    /// <summary>
    /// Значение
    /// </summary>
    new IEnumBoolItem Value { get; set; }

    /// <summary>
    /// Данные
    /// </summary>
    new IEnumBoolPropertyValueData Data { get; }
}
