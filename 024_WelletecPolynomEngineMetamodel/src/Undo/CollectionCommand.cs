/*
 * Base for commands that change an owner's collection. It keeps the position involved in Index,
 * alongside the element.
 */
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal abstract class CollectionCommand : UndoRedoCommand
{
    /// <summary>
    /// Index is left writable so that removal commands can overwrite it in Redo with the value
    /// their removal call returns.
    /// </summary>
    protected int Index;

    protected CollectionCommand(IUndoRedoElement element, int index) : base(element)
    {
        Index = index;
    }
}
