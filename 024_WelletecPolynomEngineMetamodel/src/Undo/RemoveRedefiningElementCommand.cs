using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

/// <summary>
/// Команда удаления переопределяемого элемента
/// </summary>
internal class RemoveRedefiningElementCommand : CollectionCommand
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
    public RemoveRedefiningElementCommand(IRedefinableElement element, IRedefinableElement redefiningElement)
        : base(element, -1)
    {
        _redefiningElement = redefiningElement;
    }

    /// <summary>
    /// Повтор действия
    /// </summary>
    public override void Redo()
    {
        // A negative position means the element was absent, and Undo then skips reinsertion.
        Index = ((RedefinableElement)Element).RemoveRedefiningElement(_redefiningElement);
    }

    /// <summary>
    /// Отмена действия
    /// </summary>
    public override void Undo()
    {
        // Reinserts at the recorded position, whereas the add command always appends.
        if (Index >= 0)
        {
            ((RedefinableElement)Element).AppendRedefiningElement(_redefiningElement, Index);
        }
    }

    /// <summary>
    /// Метод обновления состояния владельца
    /// </summary>
    public override void UpdateModified()
    {
    }
}
