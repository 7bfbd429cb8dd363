/*
 * Leaf node holding one content value in a set expression tree. It has no children and ignores
 * child edits, compares by content with Equals, and counts as one node. Its text is the content
 * itself for strings and the content's hash code otherwise, and OrderChildren and parent multi
 * nodes use that text.
 */
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree
{
    public class SimpleNode<T> : ExpressionNode<T>, ISimpleNode<T> where T : class
    {
        private readonly ISetExpressionsFactory<T> _factory;

        /// <summary>
        /// Internal, so code outside this assembly can't construct leaves directly. The content is
        /// fixed for the node's lifetime.
        /// </summary>
        internal SimpleNode(T name, ISetExpressionsFactory<T> factory)
        {
            _factory = factory;
            Content = name;
        }
        public override T Content { get; }

        /// <summary>
        /// A new empty array is returned on each read, so nothing is ever stored here.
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
        /// A new leaf with the same content comes from the factory, so the copy shares no parent
        /// link with the source.
        /// </summary>
        public override IExpressionNode<T> MakeCopyWithNullParent()
        {
            return _factory.CreateSimpleNode(Content);
        }

        /// <summary>
        /// Requires the other node to be a SimpleNode&lt;T&gt; instance rather than only an
        /// ISimpleNode&lt;T&gt;, unlike DeeplyEquals.
        /// </summary>
        public override bool IsEqual(IExpressionNode<T> other)
        {
            if (!(other is SimpleNode<T> otherSimpleNode))
                return false;

            return Equals(otherSimpleNode.Content, Content);
        }

        /// <summary>
        /// A leaf contains another leaf with equal content, and an intersect that has a child with
        /// this content. So a contains a ∩ b but never a ∪ b.
        /// </summary>
        public override bool ObviouslyContains(IExpressionNode<T> other)
        {
            if (other is ISimpleNode<T> otherSimpleNode)
            {
                return Equals(otherSimpleNode.Content, Content);
            }
            
            if (other is IMultiNode<T> otherMultiNode)
            {
                if (other.Operation == SetExpressionOperation.Union)
                    return false;

                if (other.Operation == SetExpressionOperation.Intersect)
                    return otherMultiNode.Children.Any(node => Equals(node.Content, Content));
            }

            // The empty set counts as contained in every leaf.
            if (other is IEmptySetNode<T>)
                return true;

            return false;
        }
        /// <summary>
        /// Adds this leaf's content to the shared set, where a repeated value counts once.
        /// </summary>
        public override void CollectAllContent(HashSet<T> contentHashSet)
        {
            contentHashSet.Add(Content);
        }
        /// <summary>
        /// Each leaf adds one to a tree's total node count.
        /// </summary>
        public override int CalculateAllNodesComplexity()
        {
            return 1;
        }
        public override bool DeeplyEquals(IExpressionNode<T> other)
        {
            return other is ISimpleNode<T> simpleNodes && Equals(simpleNodes.Content, Content);
        }

        /// <summary>
        /// Non-string content is shown by its hash code, so two values with equal hash codes give
        /// the same text and sort together. The content must not be null when the text is needed,
        /// because null reaches GetHashCode and throws.
        /// </summary>
        public override string ToString()
        {
            if (Content is string)
                return Content.ToString();
            else 
                return Content.GetHashCode().ToString();
        }
    }
}
