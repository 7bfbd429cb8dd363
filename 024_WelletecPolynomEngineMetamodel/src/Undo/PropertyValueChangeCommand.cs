using Welletec.Polynom.Engine.Metamodel.Classes;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

/// <summary>
/// Команда изменения значения свойства
/// </summary>
/// <typeparam name="T">Тип значения свойства</typeparam>
internal class PropertyValueChangeCommand<T>
    : UndoRedoCommand
{
    /// <summary>
    /// Свойство, значение которого необходимо было изменить
    /// </summary>
    private readonly EventedProperty<T> _property;
    /// <summary>
    /// Старое значение свойства (до нового изменения)
    /// </summary>
    private readonly T _oldValue;
    /// <summary>
    /// Новое значение свойства (после нового изменения)
    /// </summary>
    private readonly T _newValue;
    
    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="property">Свойство, значение которого необходимо было изменить</param>
    /// <param name="newValue">Новое значение свойства (после нового изменения)</param>
    public PropertyValueChangeCommand(EventedProperty<T> property, T newValue)
        : base(property.Notifier)
    {
        // The command's owner is the property's notifier, not the property itself.
        _property = property;
        // The old value is captured when the command is built, so the command must be created
        // before the property changes.
        _oldValue = property.Value;
        _newValue = newValue;
    }

    /// <summary>
    /// Повтор действия
    /// </summary>
    public override void Redo()
    {
        // Both directions raise change notifications, so listeners see undo and redo just like
        // edits.
        _property.SetValueAndRaise(_newValue);
        base.Redo();
    }

    /// <summary>
    /// Отмена действия
    /// </summary>
    public override void Undo()
    {
        _property.SetValueAndRaise(_oldValue);
        base.Undo();
    }
}
