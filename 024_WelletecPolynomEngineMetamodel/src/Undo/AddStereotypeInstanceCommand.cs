/*
 * Undoable attachment of a stereotype instance to a model element. The element is Element and must
 * be a ModelElement for the casts; Redo adds the instance at Index, and Undo removes it by
 * reference.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddStereotypeInstanceCommand : CollectionCommand
{
    private readonly IInstanceSpecification _instance;

    public AddStereotypeInstanceCommand(IModelElement element, IInstanceSpecification instance, int index = -1)
        : base(element, index)
    {
        _instance = instance;
    }

    public override void Redo()
    {
        ((ModelElement)Element).AddStereotypeInstance(_instance, Index);
        base.Redo();
    }

    public override void Undo()
    {
        ((ModelElement)Element).RemoveStereotypeInstance(_instance);
        base.Undo();
    }
}
