/*
 * Undoable addition of a subsetted association to an association, which is Element and must be a
 * concrete Association. Redo calls AddSubsettedAssociation with the association alone, and Undo
 * removes it by reference.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddSubsettedAssociationCommand : CollectionCommand
{
    /// <summary>
    /// The association that Redo adds to Element's subsetted associations and Undo takes away.
    /// </summary>
    private readonly IAssociation _subsettedAssociation;

    public AddSubsettedAssociationCommand(IAssociation association, IAssociation subsettedAssociation, int index = -1)
        : base(association, index)
    {
        _subsettedAssociation = subsettedAssociation;
    }

    public override void Redo()
    {
        ((Association)Element).AddSubsettedAssociation(_subsettedAssociation);
        base.Redo();
    }

    public override void Undo()
    {
        ((Association)Element).RemoveSubsettedAssociation(_subsettedAssociation);
        base.Undo();
    }
}
