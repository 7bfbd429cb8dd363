/*
 * Undoable removal of a stereotype from a package that is Element. Redo stores RemoveStereotype's
 * result, and Undo reinserts the stereotype at it when that index is zero or more.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveStereotypeCommand : CollectionCommand
{
    private readonly IStereotype _stereotype;

    public RemoveStereotypeCommand(IPackage package, IStereotype stereotype) : base(package, -1)
    {
        _stereotype = stereotype;
    }

    public override void Redo()
    {
        Index = ((Package)Element).RemoveStereotype(_stereotype);
        base.Redo();
    }

    public override void Undo()
    {
        if (Index >= 0)
            ((Package)Element).AddStereotype(_stereotype, Index);
        base.Undo();
    }
}
