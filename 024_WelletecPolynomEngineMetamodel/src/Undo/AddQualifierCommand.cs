/*
 * Undoable insertion of a qualifier into an association end. Here the qualifier itself is Element
 * and the association end is kept in a field, the reverse of the package-based commands.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddQualifierCommand : CollectionCommand
{
    private readonly AssociationEnd _associationEnd;

    public AddQualifierCommand(AssociationEnd associationEnd, IQualifier element, int index = -1) : base(element, index)
    {
        _associationEnd = associationEnd;
    }

    public override void Redo()
    {
        // Element is held as an IUndoRedoElement, so it is cast back to IQualifier for the call.
        _associationEnd.AddQualifier((IQualifier)Element, Index);
        base.Redo();
    }

    public override void Undo()
    {
        _associationEnd.RemoveQualifier((IQualifier)Element);
        base.Undo();
    }
}
