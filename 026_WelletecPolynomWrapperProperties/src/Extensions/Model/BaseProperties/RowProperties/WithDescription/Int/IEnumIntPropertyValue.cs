using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;

/// <summary>
/// Свойство с элементом типа int
/// </summary>
public interface IEnumIntPropertyValue : IEnumWithDescriptionPropertyValue, Welletec.Polynom.Common.Values.EnumWithDescription.Int.IEnumIntValue
{
    /// <summary>
    /// Значение
    /// </summary>
    new IEnumIntItem Value { get; set; }

    /// <summary>
    /// Данные
    /// </summary>
    new IEnumIntPropertyValueData Data { get; }
}
