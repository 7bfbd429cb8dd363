/*
 * Undoable removal of a super classifier from a classifier that is Element and must be a concrete
 * Classifier. Redo saves RemoveSuperClassifier's result in Index, and Undo re-adds the super
 * classifier at that index when it is not negative.
 */
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Undo;

internal class RemoveSuperCommand : CollectionCommand
{
    private readonly IClassifier _superClassifier;

    public RemoveSuperCommand(IClassifier classifier, IClassifier superClassifier) : base(classifier, -1)
    {
        _superClassifier = superClassifier;
    }

    public override void Redo()
    {
        Index = ((Classifier)Element).RemoveSuperClassifier(_superClassifier);
        base.Redo();
    }

    public override void Undo()
    {
        if (Index >= 0)
            ((Classifier)Element).AddSuperClassifier(_superClassifier, Index);
        base.Undo();
    }
}
