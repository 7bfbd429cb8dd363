/*
 * Undoable removal of a qualifier from an association end. The qualifier is Element and the end is
 * a field; Redo stores RemoveQualifier's result in Index for Undo.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveQualifierCommand : CollectionCommand
{
    private readonly AssociationEnd _associationEnd;

    public RemoveQualifierCommand(AssociationEnd associationEnd, IQualifier element) : base(element, -1)
    {
        _associationEnd = associationEnd;
    }

    public override void Redo()
    {
        Index = _associationEnd.RemoveQualifier((IQualifier)Element);
        base.Redo();
    }

    public override void Undo()
    {
        // Only a non-negative index leads to AddQualifier, so a -1 from the constructor or from
        // the removal leaves the end unchanged.
        if (Index >= 0)
            _associationEnd.AddQualifier((IQualifier)Element, Index);
        base.Undo();
    }
}
