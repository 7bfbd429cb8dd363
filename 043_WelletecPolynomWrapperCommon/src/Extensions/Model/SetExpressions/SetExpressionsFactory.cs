/*
 * Builds the set-expression pieces. Trees start with a null root, and each node, the simplifier
 * and the empty-set node receive this factory so they can build further nodes of the same element
 * type. The printer takes no dependencies.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions
{
    public class SetExpressionsFactory<T> : ISetExpressionsFactory<T> where T : class
    {
        public IExpressionTree<T> CreateTree()
        {
            // Printing such a tree before a root is assigned sends null to the printer, which
            // throws ArgumentOutOfRangeException.
            return new ExpressionTree<T>(null);
        }

        public ISimpleNode<T> CreateSimpleNode(T content)
        {
            return new SimpleNode<T>(content, this);
        }

        public IMultiNode<T> CreateIntersectionNode()
        {
            return CreateMultiNode(SetExpressionOperation.Intersect);
        }

        public IMultiNode<T> CreateUnionNode()
        {
            return CreateMultiNode(SetExpressionOperation.Union);
        }

        public IMultiNode<T> CreateMultiNode(SetExpressionOperation operation)
        {
            return new MultiNode<T>(operation, this);
        }

        public ISetExpressionPrinter<T> CreateSetExpressionPrinter()
        {
            return new SetExpressionPrinter<T>();
        }

        public ISetExpressionSimplifier<T> CreateSetExpressionSimplifier()
        {
            return new SetExpressionSimplifier<T>(this);
        }

        public IEmptySetNode<T> CreateEmptySetNode()
        {
            return new EmptySetNode<T>(this);
        }
    }
}
