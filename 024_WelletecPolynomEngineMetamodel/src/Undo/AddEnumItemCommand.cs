/*
 * Undoable insertion of an enumeration item. Redo adds the item held as Element to the captured
 * enumeration at Index, and Undo removes it again by reference.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddEnumItemCommand : CollectionCommand
{
    private readonly Enumeration _enumeration;

    public AddEnumItemCommand(Enumeration enumeration, IEnumerationItem element, int index = -1) : base(element, index)
    {
        _enumeration = enumeration;
    }

    public override void Redo()
    {
        // Index is -1 when the caller gives no index, and it is passed through unchanged.
        _enumeration.AddEnumerationItem((IEnumerationItem)Element, Index);
        base.Redo();
    }

    public override void Undo()
    {
        _enumeration.RemoveEnumerationItem((IEnumerationItem)Element);
        base.Undo();
    }
}
