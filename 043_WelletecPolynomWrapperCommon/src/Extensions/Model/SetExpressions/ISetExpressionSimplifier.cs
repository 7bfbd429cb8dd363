/*
 * Simplifies a set-expression tree. The optional list pairs each subexpression to search for with
 * the expression that replaces it, and defaults to null.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree;

using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions;

public interface ISetExpressionSimplifier<T>
    where T : class
{
    public IExpressionTree<T> Simplify(IExpressionTree<T> tree, IList<(IExpressionNode<T> searchingForExpression, IExpressionNode<T> replacingExpression)> knownSimplificationExpressions = null);
}
