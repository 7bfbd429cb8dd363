/*
 * Undoable insertion of a redefinable element into a classifier. The element is Element and the
 * classifier is held in a field; Redo adds at Index, and Undo removes by reference.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddRedefinableCommand : CollectionCommand
{
    private readonly Classifier _classifier;

    public AddRedefinableCommand(Classifier classifier, IRedefinableElement element, int index = -1)
        : base(element, index)
    {
        _classifier = classifier;
    }

    public override void Redo()
    {
        _classifier.AddRedefinableElement((IRedefinableElement)Element, Index);
        base.Redo();
    }

    public override void Undo()
    {
        // Undo passes no index, so the element alone identifies what to remove.
        _classifier.RemoveRedefinableElement((IRedefinableElement)Element);
        base.Undo();
    }
}
