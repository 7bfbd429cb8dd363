/*
 * Undoable addition of a super classifier to a classifier. The classifier is Element and must be a
 * concrete Classifier; Redo adds at Index, and Undo removes by reference.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class AddSuperCommand : CollectionCommand
{
    private readonly IClassifier _superClassifier;

    public AddSuperCommand(IClassifier classifier, IClassifier superClassifier, int index = -1)
        : base(classifier, index)
    {
        _superClassifier = superClassifier;
    }

    public override void Redo()
    {
        ((Classifier)Element).AddSuperClassifier(_superClassifier, Index);
        base.Redo();
    }

    public override void Undo()
    {
        ((Classifier)Element).RemoveSuperClassifier(_superClassifier);
        base.Undo();
    }
}
