namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;

/// <summary>
/// Логический тип.
/// </summary>
public interface IEnumBoolItem : IEnumWithDescriptionItem, Welletec.Polynom.Common.Values.EnumWithDescription.Bool.IEnumBoolItem
{
    /// <summary>
    /// Данные элемента перечислимого типа, хранящиеся в БД
    /// </summary>
    new IEnumBoolItemData Data { get; }

    /// <summary>Value.</summary>
    bool Value { get; set; }

    /// <summary>Property definition.</summary>
    IEnumBoolPropertyDefinition PropertyDefinition { get; }
}
