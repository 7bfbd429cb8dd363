using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;

/// <summary>
/// Свойство с элементом типа double (с плавающей точкой)
/// </summary>
public interface IEnumDoublePropertyValue : IEnumWithDescriptionPropertyValue, Welletec.Polynom.Common.Values.EnumWithDescription.Double.IEnumDoubleValue
{
    /// <summary>
    /// Значение
    /// </summary>
    new IEnumDoubleItem Value { get; set; }

    /// <summary>
    /// Данные
    /// </summary>
    new IEnumDoublePropertyValueData Data { get; }
}
