/*
 * Undoable removal of a subsetted association from an association that is Element and must be a
 * concrete Association. Redo records RemoveSubsettedAssociation's result in Index.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveSubsettedAssociationCommand : CollectionCommand
{
    private readonly IAssociation _subsettedAssociation;

    public RemoveSubsettedAssociationCommand(IAssociation association, IAssociation subsettedAssociation)
        : base(association, -1)
    {
        _subsettedAssociation = subsettedAssociation;
    }

    public override void Redo()
    {
        Index = ((Association)Element).RemoveSubsettedAssociation(_subsettedAssociation);
        base.Redo();
    }

    public override void Undo()
    {
        // Here Index only decides whether to re-add the association, since AddSubsettedAssociation
        // is called without a position.
        if (Index >= 0) 
            ((Association)Element).AddSubsettedAssociation(_subsettedAssociation);
        base.Undo();
    }
}
