using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

/// <summary>
/// Adds a used model to a model, which is Element.
/// </summary>
internal class AddUsedModelCommand : CollectionCommand
{
    private readonly IModel _addModel;

    public AddUsedModelCommand(IModel model, IModel addModel, int index = -1) : base(model, index)
    {
        _addModel = addModel;
    }

    public override void Redo()
    {
        ((Model)Element).AddUsedModel(_addModel, Index);
        base.Redo();
    }

    public override void Undo()
    {
        ((Model)Element).RemoveUsedModel(_addModel);
        base.Undo();
    }
}
