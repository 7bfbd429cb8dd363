/*
 * Undoable insertion of an interface into a package, which is the command's Element and must be a
 * concrete Package because Redo and Undo cast it. Undo removes by reference, so only Redo uses
 * Index.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddInterfaceCommand : CollectionCommand
{
    private readonly IInterface _interface;

    public AddInterfaceCommand(IPackage package, IInterface @interface, int index = -1) : base(package, index)
    {
        _interface = @interface;
    }

    public override void Redo()
    {
        ((Package)Element).AddInterface(_interface, Index);
        base.Redo();
    }

    public override void Undo()
    {
        ((Package)Element).RemoveInterface(_interface);
        base.Undo();
    }
}
