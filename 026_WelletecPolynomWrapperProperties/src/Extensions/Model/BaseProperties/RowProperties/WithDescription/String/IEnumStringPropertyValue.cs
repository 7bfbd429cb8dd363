using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;

/// <summary>
/// Свойство с элементом строкового типа
/// </summary>
public interface IEnumStringPropertyValue : IEnumWithDescriptionPropertyValue, Welletec.Polynom.Common.Values.EnumWithDescription.String.IEnumStringValue
{
    /// <summary>
    /// Значение
    /// </summary>
    new IEnumStringItem Value { get; set; }

    /// <summary>
    /// Данные
    /// </summary>
    new IEnumStringPropertyValueData Data { get; }
}
