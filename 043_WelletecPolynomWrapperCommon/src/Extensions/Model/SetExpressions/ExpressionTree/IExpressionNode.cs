/*
 * A node in a set-expression tree: it holds content of type T and a union, intersection or empty
 * operation, and also owns child nodes through the inherited owner contract.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree;

public interface IExpressionNode<T> : IExpressionNodesOwner<T>
    where T : class
{
    T Content { get; }
    /// <summary>
    /// The only settable member here, so a node's owner can change after it is created.
    /// </summary>
    IExpressionNodesOwner<T> Parent { get; set; }
    SetExpressionOperation Operation { get; }
    void Move(IExpressionNodesOwner<T> nodesOwner);
    IExpressionNode<T> MakeCopyWithNullParent();
    bool IsEqual(IExpressionNode<T> other);
    bool OrderChildren();
    bool ObviouslyContains(IExpressionNode<T> child2);
    void CollectAllContent(HashSet<T> contentHashSet);
    int CalculateAllNodesComplexity();
    bool DeeplyEquals(IExpressionNode<T> other);
}
