/*
 * Undoable removal of a slot from an instance specification. The slot is Element, and Redo keeps
 * RemoveSlot's result in Index so that Undo can call AddSlot with it.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveSlotCommand : CollectionCommand
{
    private readonly InstanceSpecification _instance;

    public RemoveSlotCommand(InstanceSpecification instance, ISlot element) : base(element, -1)
    {
        _instance = instance;
    }

    public override void Redo()
    {
        Index = _instance.RemoveSlot((ISlot)Element);
        base.Redo();
    }

    public override void Undo()
    {
        // Nothing is re-added while Index is negative, including before the first Redo.
        if (Index >= 0)
        {
            _instance.AddSlot((ISlot)Element, Index);
        }
        base.Undo();
    }
}
