/*
 * Undoable removal of a class from a package. Redo stores the index RemoveClass returns, and Undo
 * re-adds the class at that index only when it is zero or greater.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveClassCommand : CollectionCommand
{
    private readonly IClass _class;

    /// <summary>
    /// Index starts at -1, so calling Undo before any Redo re-adds nothing.
    /// </summary>
    public RemoveClassCommand(IPackage package, IClass @class) : base(package, -1)
    {
        _class = @class;
    }

    public override void Redo()
    {
        Index = ((Package)Element).RemoveClass(_class);
        base.Redo();
    }

    public override void Undo()
    {
        if (Index >= 0)
            ((Package)Element).AddClass(_class, Index);
        base.Undo();
    }
}
