/*
 * Undoable removal of a nested package from its parent package, which is Element. Redo saves the
 * returned index, and Undo reinserts the nested package there if the index is not negative.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemovePackageCommand : CollectionCommand
{
    private readonly IPackage _removePackage;

    public RemovePackageCommand(IPackage package, IPackage removePackage) : base(package, -1)
    {
        _removePackage = removePackage;
    }

    public override void Redo()
    {
        Index = ((Package)Element).RemovePackage(_removePackage);
        base.Redo();
    }

    public override void Undo()
    {
        if (Index >= 0)
            ((Package)Element).AddPackage(_removePackage, Index);
        base.Undo();
    }
}
