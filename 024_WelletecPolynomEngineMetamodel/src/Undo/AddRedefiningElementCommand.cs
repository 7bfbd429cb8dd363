using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

/// <summary>
/// Команда добавления переопределяемого элемента
/// </summary>
internal class AddRedefiningElementCommand : CollectionCommand
{
    /// <summary>
    /// Переопределяемый элемент
    /// </summary>
    private readonly IRedefinableElement _redefiningElement;

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="element">Владелец</param>
    /// <param name="redefiningElement">Переопределяемый элемент</param>
    /// <param name="index">Индекс в коллекции переопределяемых элементов</param>
    public AddRedefiningElementCommand(IRedefinableElement element, IRedefinableElement redefiningElement, int index = -1)
        : base(element, index)
    {
        _redefiningElement = redefiningElement;
    }

    /// <summary>
    /// Повтор действия
    /// </summary>
    public override void Redo()
    {
        ((RedefinableElement)Element).AppendRedefiningElement(_redefiningElement);
        base.Redo();
    }

    /// <summary>
    /// Отмена действия
    /// </summary>
    public override void Undo()
    {
        ((RedefinableElement)Element).RemoveRedefiningElement(_redefiningElement);
        base.Undo();
    }
}
