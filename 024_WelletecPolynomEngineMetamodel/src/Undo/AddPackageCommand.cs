/*
 * Undoable nesting of one package inside another. The outer package is Element and must be a
 * Package; Redo adds the inner package at Index, and Undo removes it by reference.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddPackageCommand : CollectionCommand
{
    private readonly IPackage _addPackage;

    public AddPackageCommand(IPackage package, IPackage addPackage, int index = -1) : base(package, index)
    {
        _addPackage = addPackage;
    }

    public override void Redo()
    {
        ((Package)Element).AddPackage(_addPackage, Index);
        base.Redo();
    }

    public override void Undo()
    {
        ((Package)Element).RemovePackage(_addPackage);
        base.Undo();
    }
}
