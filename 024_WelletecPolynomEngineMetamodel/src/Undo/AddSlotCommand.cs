/*
 * Undoable insertion of a slot into an instance specification. The slot is Element and the
 * instance specification is kept in a field, so Redo and Undo call its AddSlot and RemoveSlot.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddSlotCommand : CollectionCommand
{
    private readonly InstanceSpecification _instance;

    public AddSlotCommand(InstanceSpecification instance, ISlot element, int index = -1) : base(element, index)
    {
        _instance = instance;
    }

    public override void Redo()
    {
        _instance.AddSlot((ISlot)Element, Index);
        base.Redo();
    }

    public override void Undo()
    {
        _instance.RemoveSlot((ISlot)Element);
        base.Undo();
    }
}
