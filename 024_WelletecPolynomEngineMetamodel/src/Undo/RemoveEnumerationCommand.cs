/*
 * Undoable removal of an enumeration from a package that is the command's Element. Redo stores
 * RemoveEnumeration's result as Index, and Undo calls AddEnumeration with it.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveEnumerationCommand : CollectionCommand
{
    private readonly IEnumeration _enumeration;

    public RemoveEnumerationCommand(IPackage package, IEnumeration enumeration) : base(package, -1)
    {
        _enumeration = enumeration;
    }

    public override void Redo()
    {
        Index = ((Package)Element).RemoveEnumeration(_enumeration);
        base.Redo();
    }

    public override void Undo()
    {
        // This is skipped when Index is negative, which includes the constructor's -1 before Redo
        // runs.
        if (Index >= 0)
            ((Package)Element).AddEnumeration(_enumeration, Index);
        base.Undo();
    }
}
