/*
 * Undoable detachment of a stereotype instance from a model element, which is Element and must be
 * a concrete ModelElement.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveStereotypeInstanceCommand : CollectionCommand
{
    private readonly IInstanceSpecification _instance;

    public RemoveStereotypeInstanceCommand(IModelElement element, IInstanceSpecification instance)
        : base(element, -1)
    {
        _instance = instance;
    }

    public override void Redo()
    {
        // The returned index is kept for Undo. For example, a return of 3 makes Undo call
        // AddStereotypeInstance(instance, 3), while a negative return skips it.
        Index = ((ModelElement)Element).RemoveStereotypeInstance(_instance);
        base.Redo();
    }

    public override void Undo()
    {
        if (Index >= 0)
            ((ModelElement)Element).AddStereotypeInstance(_instance, Index);
        base.Undo();
    }
}
