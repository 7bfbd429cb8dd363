/*
 * Undoable insertion of an instance specification into a package. Unlike the enumeration command,
 * the package is the command's Element and the instance is kept in a field.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddInstanceCommand : CollectionCommand
{
    /// <summary>
    /// The instance added on Redo and removed on Undo. The owner must be a concrete Package,
    /// because both methods cast Element to it.
    /// </summary>
    private readonly IInstanceSpecification _instance;

    public AddInstanceCommand(IPackage package, IInstanceSpecification instance, int index = -1) : base(package, index)
    {
        _instance = instance;
    }

    public override void Redo()
    {
        ((Package)Element).AddInstanceSpecification(_instance, Index);
        base.Redo();
    }

    public override void Undo()
    {
        ((Package)Element).RemoveInstanceSpecification(_instance);
        base.Undo();
    }
}
