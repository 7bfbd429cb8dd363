/*
 * Substitutes an expression for one parameter throughout a lambda's body and returns the rewritten
 * body, not a new lambda. Matching is by instance, so a different parameter with the same name
 * stays untouched. Example: for p => p.Name, replacing p with order.Customer yields
 * order.Customer.Name.
 */
using System.Linq.Expressions;

namespace Welletec.Plm.Common.Expressions;

public static class LambdaParameterReplacer
{
    private class Visitor(ParameterExpression from, Expression to) : ExpressionVisitor
    {
        private readonly ParameterExpression _from = from;
        private readonly Expression _to = to;

        protected override Expression VisitParameter(ParameterExpression node)
        {
            if (node != _from)
            {
                return node;
            }
            return _to;
        }
    }

    public static Expression Replace(LambdaExpression accessor, ParameterExpression from, Expression to)
    {
        return new Visitor(from, to).Visit(accessor.Body);
    }
}
