using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;

/// <summary>
/// Значение строкового типа.
/// </summary>
public interface IEnumStringItem : IEnumWithDescriptionItem, Welletec.Polynom.Common.Values.EnumWithDescription.String.IEnumStringItem
{
    /// <summary>
    /// Данные элемента перечислимого типа, хранящиеся в БД
    /// </summary>
    new IEnumStringItemData Data { get; }

    /// <summary>Value.</summary>
    string Value { get; set; }

    /// <summary>Property definition.</summary>
    IEnumStringPropertyDefinition PropertyDefinition { get; }
}
