/*
 * A whole set-expression tree that owns nodes like a node does, and adds a root, complexity
 * counts, copying and deep comparison.
 */
namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree;

public interface IExpressionTree<T> : IExpressionNodesOwner<T>
    where T : class
{
    IExpressionNode<T> RootNode { get; }
    bool OrderChildren();
    int CalculateUniqueNodesComplexity();
    int CalculateAllNodesComplexity();
    IExpressionTree<T> MakeCopy();
    bool DeeplyEquals(IExpressionTree<T> alreadyExistingTree);
}
