/*
 * Undoable removal of an interface from a package that is Element. Redo keeps RemoveInterface's
 * result in Index, and Undo re-adds the interface at that index when it is not negative.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveInterfaceCommand : CollectionCommand
{
    private readonly IInterface _interface;

    public RemoveInterfaceCommand(IPackage package, IInterface @interface) : base(package, -1)
    {
        _interface = @interface;
    }

    public override void Redo()
    {
        // Each Redo overwrites Index, so a redo that follows an undo records the index afresh.
        Index = ((Package)Element).RemoveInterface(_interface);
        base.Redo();
    }

    public override void Undo()
    {
        if (Index >= 0)
            ((Package)Element).AddInterface(_interface, Index);
        base.Undo();
    }
}
