/*
 * Undoable removal of a subsetted association end from an association end. Element is cast to
 * RedefinableElement, so the owning end must derive from it.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveSubsettedEndCommand : CollectionCommand
{
    private readonly IAssociationEnd _subsettedAssociationEnd;

    public RemoveSubsettedEndCommand(IAssociationEnd associationEnd, IAssociationEnd subsettedAssociationEnd)
        : base(associationEnd, -1)
    {
        _subsettedAssociationEnd = subsettedAssociationEnd;
    }

    public override void Redo()
    {
        // The returned index feeds Undo's AppendSubsettedElement call. For example, a return of 1
        // makes Undo append the end with index 1, while a negative result skips it.
        Index = ((RedefinableElement)Element).RemoveSubsettedElement(_subsettedAssociationEnd);
        base.Redo();
    }

    public override void Undo()
    {
        if (Index >= 0)
            ((RedefinableElement)Element).AppendSubsettedElement(_subsettedAssociationEnd, Index);
        base.Undo();
    }
}
