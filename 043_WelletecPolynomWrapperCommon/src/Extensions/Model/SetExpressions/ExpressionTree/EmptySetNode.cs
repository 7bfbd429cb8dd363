/*
 * Leaf node standing for the empty set in a set expression tree. It holds no content and no
 * children, ignores every attempt to change children, and reports the None operation. It compares
 * equal to any other empty-set node, contains only another empty set, and counts as one node of
 * complexity. Its text is the empty-set sign, which OrderChildren uses as its sort key.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree
{
    public class EmptySetNode<T> : ExpressionNode<T>, IEmptySetNode<T> where T : class
    {
        private readonly ISetExpressionsFactory<T> _factory;

        public EmptySetNode(ISetExpressionsFactory<T> factory)
        {
            _factory = factory;
        }

        public override T Content => null;
        /// <summary>
        /// A new empty array is returned on each read, so nothing is ever stored and
        /// ExpressionNode.OrderChildren finds nothing to sort.
        /// </summary>
        public override IList<IExpressionNode<T>> Children => new IExpressionNode<T>[] { };
        public override void AddToChildren(IExpressionNode<T> expressionNode)
        {
        }
        public override void AddToChildren(IEnumerable<IExpressionNode<T>> expressionNodes)
        {

        }

        public override void RemoveFromChildren(IExpressionNode<T> expressionNode)
        {
        }

        public override void RemoveFromChildren(IEnumerable<IExpressionNode<T>> expressionNodes)
        {
        }
        public override void ReplaceChild(IExpressionNode<T> oldNode, IExpressionNode<T> newNode)
        {
        }


        public override SetExpressionOperation Operation => SetExpressionOperation.None;
        /// <summary>
        /// Builds a new empty node through the factory instead of handing out this instance, so a
        /// copy never shares its parent link with the source.
        /// </summary>
        public override IExpressionNode<T> MakeCopyWithNullParent()
        {
            return _factory.CreateEmptySetNode();
        }

        /// <summary>
        /// Any empty-set node matches, whatever its concrete class.
        /// </summary>
        public override bool IsEqual(IExpressionNode<T> other)
        {
            if (other is IEmptySetNode<T>)
                return true;

            return false;
        }
        public override bool ObviouslyContains(IExpressionNode<T> other)
        {
            return other is IEmptySetNode<T>;
        }
        /// <summary>
        /// Adds nothing, so an empty set doesn't raise the unique-content count of a tree.
        /// </summary>
        public override void CollectAllContent(HashSet<T> contentHashSet)
        {

        }
        /// <summary>
        /// Counts as a single node, like a simple leaf. In a union holding a and the empty set, the
        /// total is 1 + 1 + 1 = 3.
        /// </summary>
        public override int CalculateAllNodesComplexity()
        {
            return 1;
        }

        public override bool DeeplyEquals(IExpressionNode<T> other)
        {
            return other is IEmptySetNode<T>;
        }

        /// <summary>
        /// This sign is the key OrderChildren sorts by and appears in a parent MultiNode's text.
        /// </summary>
        public override string ToString()
        {
            return "∅";
        }
    }
}
