/*
 * Undoable insertion of a parameter into an operation. The operation is Element and must be a
 * concrete Operation, because Redo and Undo cast it.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddParameterCommand : CollectionCommand
{
    private readonly IParameter _parameter;

    public AddParameterCommand(IOperation operation, IParameter parameter, int index = -1)
        : base(operation, index)
    {
        _parameter = parameter;
    }

    /// <summary>
    /// Index is -1 unless the caller supplies one, and it is forwarded unchanged to AddParameter.
    /// </summary>
    public override void Redo()
    {
        ((Operation)Element).AddParameter(_parameter, Index);
        base.Redo();
    }

    public override void Undo()
    {
        ((Operation)Element).RemoveParameter(_parameter);
        base.Undo();
    }
}
