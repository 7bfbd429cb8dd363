using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

/// <summary>
/// Removes a used model; undo puts it back at its former position.
/// </summary>
internal class RemoveUsedModelCommand : CollectionCommand
{
    private readonly IModel _removeModel;

    public RemoveUsedModelCommand(IModel model, IModel removeModel) : base(model, -1)
    {
        _removeModel = removeModel;
    }

    public override void Redo()
    {
        Index = ((Model)Element).RemoveUsedModel(_removeModel);
        base.Redo();
    }

    public override void Undo()
    {
        if (Index >= 0)
        {
            ((Model)Element).AddUsedModel(_removeModel, Index);
        }
        base.Undo();
    }
}
