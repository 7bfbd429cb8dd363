/*
 * Undoable removal of an element kind from a stereotype, which is Element and must be a concrete
 * Stereotype.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveElementKindCommand : CollectionCommand
{
    private readonly ElementKind _kind;

    public RemoveElementKindCommand(IStereotype stereotype, ElementKind kind) : base(stereotype, -1)
    {
        _kind = kind;
    }

    public override void Redo()
    {
        // The result is kept so that Undo can pass it back to AddKind. For example, a return of 1
        // makes Undo call AddKind(kind, 1).
        Index = ((Stereotype)Element).RemoveKind(_kind);
        base.Redo();
    }

    public override void Undo()
    {
        if (Index >= 0)
            ((Stereotype)Element).AddKind(_kind, Index);
        base.Undo();
    }
}
