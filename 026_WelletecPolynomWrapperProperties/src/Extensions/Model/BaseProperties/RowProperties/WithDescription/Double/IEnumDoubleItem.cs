using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;

/// <summary>
/// Значение типа вещественного числа.
/// </summary>
public interface IEnumDoubleItem : IEnumWithDescriptionItem, Welletec.Polynom.Common.Values.EnumWithDescription.Double.IEnumDoubleItem
{
    /// <summary>
    /// Данные элемента перечислимого типа, хранящиеся в БД
    /// </summary>
    new IEnumDoubleItemData Data { get; }

    /// <summary>Value.</summary>
    double Value { get; set; }

    /// <summary>Property definition.</summary>
    IEnumDoublePropertyDefinition PropertyDefinition { get; }
}
