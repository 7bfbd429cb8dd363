/*
 * Undoable removal of a parameter from an operation that is Element and must be a concrete
 * Operation. Redo stores the index RemoveParameter returns; for example, a return of 0 makes Undo
 * call AddParameter(parameter, 0).
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveParameterCommand : CollectionCommand
{
    private readonly IParameter _parameter;

    public RemoveParameterCommand(IOperation operation, IParameter parameter) : base(operation, -1)
    {
        _parameter = parameter;
    }

    public override void Redo()
    {
        Index = ((Operation)Element).RemoveParameter(_parameter);
        base.Redo();
    }

    public override void Undo()
    {
        if (Index >= 0)
        {
            ((Operation)Element).AddParameter(_parameter, Index);
        }
        base.Undo();
    }
}
