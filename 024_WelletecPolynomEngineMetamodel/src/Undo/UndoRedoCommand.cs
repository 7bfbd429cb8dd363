using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

/// <summary>
/// Base of the model's undo/redo commands. After a step runs, the owning model recomputes its
/// IsModified flag from the manager's undo count.
/// </summary>
internal abstract class UndoRedoCommand : IUndoRedoCommand
{
    protected UndoRedoCommand(IUndoRedoElement element)
    {
        Element = element;
    }

    public IUndoRedoElement Element { get; }

    public virtual void Redo()
    {
        UpdateModified();
    }

    public virtual void Undo()
    {
        UpdateModified();
    }

    public virtual void UpdateModified()
    {
        var model = Element as IModel ?? Element?.Model;
        if (model != null)
        {
            model.IsModified = true;
        }
    }
}
