using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;

/// <summary>
/// Свойство с описанием и логическим элементом
/// </summary>
public interface IEnumBoolPropertyDefinition : IEnumWithDescriptionPropertyDefinition
{
    /// <summary>
    /// Данные свойства, хранящиеся в БД
    /// </summary>
    new IEnumBoolPropertyDefinitionData Data { get; }

    /// <summary>
    /// Доступ к элементам перечислимого типа
    /// </summary>
    new IModelCollection<IEnumBoolItem> Items { get; }

    /// <summary>
    /// Поиск элемента по значению <paramref name="value"/>. Если найдено более одного элемента,
    /// возвращается первый найденный. Если искомый элемент не найден, метод возвращает null.
    /// </summary>
    /// <param name="value"></param>
    IEnumBoolItem FindItem (bool value);

    /// <summary>
    /// Поиск элемента по значению <paramref name="value"/> и описанию <paramref name="description"/>. Если найдено более
    /// одного элемента, возвращается первый найденный. Если искомый элемент не найден, метод возвращает null.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="description"></param>
    IEnumBoolItem FindItem(bool value, string description);

    /// <summary>
    /// Добавляет новый элемент со значением <paramref name="newValue"/> и описанием <paramref name="newDescription"/> и возвращает его. Если элемент уже существует, возвращается существующий элемент
    /// </summary>
    /// <param name="newValue"></param>
    /// <param name="newDescription"></param>
    IEnumBoolItem AddItem (bool newValue, string newDescription);

    /// <summary>
    /// Поиск элемента по значению <paramref name="value"/>. Возвращается bool значение. 
    /// </summary>
    /// <param name="value"></param>
    bool Contains(bool value);

    /// <summary>
    /// Поиск элемента по значению <paramref name="value"/> и описанию <paramref name="description"/>. Возвращается bool значение.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="description"></param>
    bool Contains(bool value, string description);
}
