/*
 * Undoable removal of a model element from its model, the inverse of AddToModelCommand. Redo calls
 * RemoveFromModel and Undo calls AddToModel, with no position to remember.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

/// <summary>
/// Команда удаления элемента модели из модели
/// </summary>
internal class RemoveFromModelCommand : UndoRedoCommand
{
    public RemoveFromModelCommand(ModelElement element)
        : base(element)
    {
    }

    public override void Redo()
    {
        ((ModelElement)Element).RemoveFromModel();
        base.Redo();
    }

    public override void Undo()
    {
        ((ModelElement)Element).AddToModel();
        base.Undo();
    }
}
