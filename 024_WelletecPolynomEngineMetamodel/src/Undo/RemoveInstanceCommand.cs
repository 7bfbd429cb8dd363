/*
 * Undoable removal of an instance specification from a package. Unlike AddInstanceCommand, the
 * instance is Element and the package is the field, here typed as a concrete Package.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveInstanceCommand : CollectionCommand
{
    private readonly Package _package;

    public RemoveInstanceCommand(Package package, IInstanceSpecification element) : base(element, -1)
    {
        _package = package;
    }

    public override void Redo()
    {
        Index = _package.RemoveInstanceSpecification((IInstanceSpecification)Element);
        base.Redo();
    }

    public override void Undo()
    {
        // Index stays -1 until Redo runs, and a negative return from RemoveInstanceSpecification
        // also skips the re-add.
        if (Index >= 0)
        {
            _package.AddInstanceSpecification((IInstanceSpecification)Element, Index);
        }
        base.Undo();
    }
}
