using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree;

/// <summary>
/// Shared by trees and nodes: anything that owns child nodes.
/// </summary>
public interface IExpressionNodesOwner<T>
    where T : class
{
    IList<IExpressionNode<T>> Children { get; }
    /// <summary>
    /// ChildrenContent is a set, so duplicate content among children appears once.
    /// </summary>
    ISet<T> ChildrenContent { get; }
    /// <summary>
    /// Add expressionNode to Children and give ownership to this node
    /// </summary>
    /// <param name="expressionNode"></param>
    void AddToChildren(IExpressionNode<T> expressionNode);
    /// <summary>
    /// Bulk form of the single add; each node is given to this owner.
    /// </summary>
    void AddToChildren(IEnumerable<IExpressionNode<T>> expressionNodes);
    /// <summary>
    /// Remove expressionNode from Children and give up ownership from it
    /// </summary>
    /// <param name="expressionNode"></param>
    void RemoveFromChildren(IExpressionNode<T> expressionNode);
    /// <summary>
    /// Bulk form of the single remove; each node gives up this owner.
    /// </summary>
    void RemoveFromChildren(IEnumerable<IExpressionNode<T>> expressionNodes);
    /// <summary>
    /// Swaps one child for another in place of separate remove and add calls.
    /// </summary>
    void ReplaceChild(IExpressionNode<T> oldNode, IExpressionNode<T> newNode);
}
