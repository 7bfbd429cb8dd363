/*
 * Creates the parts of a set-expression model for one content type: trees, leaf nodes holding
 * content, union, intersection or empty-set nodes, and a printer and a simplifier.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions;

public interface ISetExpressionsFactory<T> where T : class
{
    IExpressionTree<T> CreateTree();
    ISimpleNode<T> CreateSimpleNode(T content);
    IMultiNode<T> CreateIntersectionNode();
    IMultiNode<T> CreateUnionNode();
    IMultiNode<T> CreateMultiNode(SetExpressionOperation operation);
    ISetExpressionPrinter<T> CreateSetExpressionPrinter();
    ISetExpressionSimplifier<T> CreateSetExpressionSimplifier();
    IEmptySetNode<T> CreateEmptySetNode();
}
