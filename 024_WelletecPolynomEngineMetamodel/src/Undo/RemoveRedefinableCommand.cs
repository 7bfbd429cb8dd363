/*
 * Undoable removal of a redefinable element from a classifier held in a field, with the element
 * itself as Element. Redo records the returned index, and Undo re-adds the element there.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveRedefinableCommand : CollectionCommand
{
    private readonly Classifier _classifier;

    public RemoveRedefinableCommand(Classifier classifier, IRedefinableElement element)
        : base(element, -1)
    {
        _classifier = classifier;
    }

    public override void Redo()
    {
        Index = _classifier.RemoveRedefinableElement((IRedefinableElement)Element);
        base.Redo();
    }

    public override void Undo()
    {
        // The check is needed because Index is -1 until Redo runs, and it stays negative if the
        // removal returns a negative value.
        if (Index >= 0)
            _classifier.AddRedefinableElement((IRedefinableElement)Element, Index);
        base.Undo();
    }
}
