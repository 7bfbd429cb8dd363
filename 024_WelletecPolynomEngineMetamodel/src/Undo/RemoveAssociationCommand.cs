/*
 * Undoable removal of an association from a package. Redo records the value RemoveAssociation
 * returns in Index, and Undo reinserts the association at that index.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveAssociationCommand : CollectionCommand
{
    private readonly IAssociation _association;

    public RemoveAssociationCommand(IPackage package, IAssociation association) : base(package, -1)
    {
        _association = association;
    }

    public override void Redo()
    {
        Index = ((Package)Element).RemoveAssociation(_association);
        base.Redo();
    }

    public override void Undo()
    {
        // A negative recorded index means Undo re-adds nothing. For example, a removal that
        // returns 2 lets Undo call AddAssociation with index 2.
        if (Index >= 0)
            ((Package)Element).AddAssociation(_association, Index);
        base.Undo();
    }
}
