/*
 * Undoable addition of a subsetted association end to an association end. Element is cast to
 * RedefinableElement, so the owning end must derive from it; Redo appends at Index, and Undo
 * removes by reference.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddSubsettedEndCommand : CollectionCommand
{
    /// <summary>
    /// The end recorded as subsetted. It is typed as IAssociationEnd but passed to
    /// RedefinableElement's subsetted-element methods.
    /// </summary>
    private readonly IAssociationEnd _subsettedAssociationEnd;

    public AddSubsettedEndCommand(IAssociationEnd associationEnd, IAssociationEnd subsettedAssociationEnd, int index = -1)
        : base(associationEnd, index)
    {
        _subsettedAssociationEnd = subsettedAssociationEnd;
    }

    public override void Redo()
    {
        ((RedefinableElement)Element).AppendSubsettedElement(_subsettedAssociationEnd, Index);
        base.Redo();
    }

    public override void Undo()
    {
        ((RedefinableElement)Element).RemoveSubsettedElement(_subsettedAssociationEnd);
        base.Undo();
    }
}
