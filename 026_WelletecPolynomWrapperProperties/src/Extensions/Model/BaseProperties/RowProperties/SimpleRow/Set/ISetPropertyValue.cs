using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;

/// <summary>
/// Значение множества.
/// </summary>
public interface ISetPropertyValue : IPropertyValue, Welletec.Polynom.Common.Values.SetValue.ISetValue
{
    /// <summary>
    /// Доступ к данным множества, хранящимся в БД
    /// </summary>
    ISetPropertyValueData Data {get;}

    /// <summary>
    /// Элементы множества
    /// </summary>
    Wrapper.Common.Extensions.Model.IModelCollection<ISetPropertyDefinitionItem> Items {get;}

    /// <summary>
    /// Удалить элементы
    /// </summary>
    void ClearInnerItems();

    /// <summary>
    /// Внутренние элементы множества
    /// </summary>
    Wrapper.Common.Extensions.Model.IModelCollection<ISetPropertyDefinitionItem> InnerItems { get; }

    /// <summary>
    /// Добавить элемент
    /// </summary>
    void AddInnerItem( ISetPropertyDefinitionItem setPropertyDefinitionItem );

    /// <summary>
    /// Значения множества
    /// </summary>
    List<string> Values { get; }
}
