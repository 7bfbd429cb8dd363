/*
 * Flattens an expression tree into a list of its nodes in the order ExpressionVisitor reaches
 * them, each node before its children, so that two trees can be compared as plain sequences. Empty
 * child slots, such as the instance of a static method call, are recorded as null entries, which
 * keeps positions aligned between trees.
 */
using System.Linq.Expressions;

namespace Welletec.Plm.Common.Expressions;

public class ExpressionList : IEnumerable<Expression>
{
    private readonly List<Expression> _expressionList = [];

    public ExpressionList(Expression expression)
    {
        new Visitor(_expressionList).Visit(expression);
    }

    private class Visitor(List<Expression> expression) : ExpressionVisitor
    {
        private readonly List<Expression> _expressionList = expression;

        public override Expression Visit(Expression expression)
        {
            _expressionList.Add(expression);
            return base.Visit(expression);
        }
    }

    public IEnumerator<Expression> GetEnumerator()
    {
        return _expressionList.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
