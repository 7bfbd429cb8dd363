/*
 * Undoable registration of a model element in its model. Redo calls AddToModel and Undo calls
 * RemoveFromModel, the mirror of RemoveFromModelCommand.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddToModelCommand : UndoRedoCommand
{
    public AddToModelCommand(ModelElement element)
        : base(element)
    {
    }

    public override void Redo()
    {
        ((ModelElement)Element).AddToModel();
        base.Redo();
    }

    public override void Undo()
    {
        ((ModelElement)Element).RemoveFromModel();
        base.Undo();
    }
}
