/*
 * Undoable insertion of a stereotype into a package. The package is Element and must be a concrete
 * Package for the casts in Redo and Undo; only Redo passes Index.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddStereotypeCommand : CollectionCommand
{
    private readonly IStereotype _stereotype;

    public AddStereotypeCommand(IPackage package, IStereotype stereotype, int index = -1) : base(package, index)
    {
        _stereotype = stereotype;
    }

    public override void Redo()
    {
        ((Package)Element).AddStereotype(_stereotype, Index);
        base.Redo();
    }

    public override void Undo()
    {
        ((Package)Element).RemoveStereotype(_stereotype);
        base.Undo();
    }
}
