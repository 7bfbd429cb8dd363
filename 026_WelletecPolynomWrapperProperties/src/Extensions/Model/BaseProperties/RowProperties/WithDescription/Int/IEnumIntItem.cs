namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;

/// <summary>
/// Значение типа integer.
/// </summary>
public interface IEnumIntItem : IEnumWithDescriptionItem, Welletec.Polynom.Common.Values.EnumWithDescription.Int.IEnumIntItem
{
    /// <summary>
    /// Данные элемента перечислимого типа, хранящиеся в БД
    /// </summary>
    new IEnumIntItemData Data { get; }

    /// <summary>
    /// Значение определенного типа, соответствующее данному элементу перечисления.
    /// </summary>
    int Value { get; set; }

    /// <summary>Property definition.</summary>
    IEnumIntPropertyDefinition PropertyDefinition { get; }
}
