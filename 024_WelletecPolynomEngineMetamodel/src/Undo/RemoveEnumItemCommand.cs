/*
 * Undoable removal of an enumeration item. The item is Element and the enumeration is a field;
 * Redo keeps RemoveEnumerationItem's result in Index so that Undo can reinsert the item there.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveEnumItemCommand : CollectionCommand
{
    private readonly Enumeration _enumeration;

    public RemoveEnumItemCommand(Enumeration enumeration, IEnumerationItem element)
        : base(element, -1)
    {
        _enumeration = enumeration;
    }

    public override void Redo()
    {
        Index = _enumeration.RemoveEnumerationItem((IEnumerationItem)Element);
        base.Redo();
    }

    public override void Undo()
    {
        // Undo skips the reinsertion when the result is negative, or when Redo has not run yet,
        // since Index starts at -1.
        if (Index >= 0)
        {
            _enumeration.AddEnumerationItem((IEnumerationItem)Element, Index);
        }
        base.Undo();
    }
}
