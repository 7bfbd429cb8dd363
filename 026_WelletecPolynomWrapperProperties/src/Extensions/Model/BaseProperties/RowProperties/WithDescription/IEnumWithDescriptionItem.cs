using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription;

/// <summary>
/// Элемент перечисления с описанием
/// </summary>
public interface IEnumWithDescriptionItem : IRowPropertyDefinitionItem, IDeleteable, Welletec.Polynom.Common.Values.EnumWithDescription.IEnumWithDescriptionItem
{
    /// <summary>
    /// Данные элемента перечислимого типа, хранящиеся в БД
    /// </summary>
    public IEnumWithDescriptionItemData Data { get; }

    /// <summary>Description.</summary>
    string Description { get; set; }
}
