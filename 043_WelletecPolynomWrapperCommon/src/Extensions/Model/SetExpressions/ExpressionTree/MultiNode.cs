/*
 * Inner node that joins its children with one set operation in a set expression tree. Every change
 * to the children goes through private add and remove helpers. These set the child's Parent, keep
 * ChildrenContent in step with the direct simple children, and clear the cached text. After each
 * public change, the cached text of every MultiNode ancestor is cleared too, because each
 * ancestor's text contains this node's text. The node also offers a deep copy, order-sensitive and
 * order-free comparison, quick containment tests and a cached text form that OrderChildren sorts
 * by.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree
{
    public class MultiNode<T> : ExpressionNode<T>, IMultiNode<T> where T : class
    {
        private readonly ISetExpressionsFactory<T> _factory;
        /// <summary>
        /// Cached result of ToString, where null means the text must be rebuilt. Every child change
        /// here clears it, and OnChildrenChanged clears it on ancestors.
        /// </summary>
        private string _toString;

        public override IList<IExpressionNode<T>> Children { get; } = new List<IExpressionNode<T>>();
        public MultiNode(SetExpressionOperation operation, ISetExpressionsFactory<T> factory)
        {
            _factory = factory;
            Operation = operation;
        }

        public override T Content => null;

        public override void AddToChildren(IExpressionNode<T> expressionNode)
        {
            AddToChildrenInner(expressionNode);
            OnChildrenChanged();
        }
        /// <summary>
        /// The ancestor walk runs once after the whole batch instead of after each node.
        /// </summary>
        public override void AddToChildren(IEnumerable<IExpressionNode<T>> expressionNodes)
        {
            foreach (var exprNode in expressionNodes)
            {
                AddToChildrenInner(exprNode);
            }

            OnChildrenChanged();
        }

        /// <summary>
        /// Adding the same simple content twice puts two children in the list but only one entry in
        /// ChildrenContent, since it is a set.
        /// </summary>
        private void AddToChildrenInner(IExpressionNode<T> expressionNode)
        {
            expressionNode.Parent = this;
            Children.Add(expressionNode);
            // Only direct simple children contribute. Content under nested multi nodes isn't added
            // here.
            if (expressionNode is ISimpleNode<T> simpleNode)
                ChildrenContent.Add(simpleNode.Content);
            _toString = null;
        }
        /// <summary>
        /// Clears this node's cache through the helper, then the caches of its ancestors.
        /// </summary>
        public override void RemoveFromChildren(IExpressionNode<T> expressionNode)
        {
            RemoveFromChildrenInner(expressionNode);
            OnChildrenChanged();
        }
        public override void RemoveFromChildren(IEnumerable<IExpressionNode<T>> expressionNodes)
        {
            foreach (var exprNode in expressionNodes)
            {
                RemoveFromChildrenInner(exprNode);
            }

            OnChildrenChanged();
        }

        private void RemoveFromChildrenInner(IExpressionNode<T> expressionNode)
        {
            expressionNode.Parent = null;
            Children.Remove(expressionNode);
            if (expressionNode is ISimpleNode<T> simpleNode)
                ChildrenContent.Remove(simpleNode.Content);
            _toString = null;
        }

        /// <summary>
        /// Walks up only while the parent is a MultiNode, so the walk stops at an ExpressionTree or
        /// any other owner, none of which keeps cached text. For a ∪ (b ∩ (c ∪ d)), a change under
        /// the innermost node clears the caches of both outer nodes.
        /// </summary>
        private void OnChildrenChanged()
        {
            var ancestor = Parent as MultiNode<T>;
            while (ancestor != null)
            {
                ancestor._toString = null;
                ancestor = ancestor.Parent as MultiNode<T>;
            }
        }

        /// <summary>
        /// Throws before any change if oldNode isn't a child. The replacement isn't put in the old
        /// node's place: it is appended at the end, so child order changes and sorting may be
        /// needed again.
        /// </summary>
        public override void ReplaceChild(IExpressionNode<T> oldNode, IExpressionNode<T> newNode)
        {
            if (!Children.Contains(oldNode))
                throw new ArgumentOutOfRangeException();

            RemoveFromChildrenInner(oldNode);
            AddToChildrenInner(newNode);
            OnChildrenChanged();
        }

        public override SetExpressionOperation Operation { get; }
        /// <summary>
        /// Copies the children bottom-up and adds them as one batch to a new node from the factory.
        /// Adding them rebuilds ChildrenContent and sets each copy's Parent to the new node, while
        /// the source tree keeps its own links.
        /// </summary>
        public override IExpressionNode<T> MakeCopyWithNullParent()
        {
            var result = _factory.CreateMultiNode(Operation);
            var childrenCopies = new List<IExpressionNode<T>>();
            foreach (var child in Children)
            {
                var childCopy = child.MakeCopyWithNullParent();
                childrenCopies.Add(childCopy);
            }

            result.AddToChildren(childrenCopies);

            return result;
        }

        /// <summary>
        /// Order-sensitive comparison that requires the other node to be this concrete class.
        /// Children are compared pairwise by position, so a ∪ b and b ∪ a aren't IsEqual, although
        /// they are DeeplyEquals.
        /// </summary>
        public override bool IsEqual(IExpressionNode<T> other)
        {
            if (!(other is MultiNode<T> otherMultiNode))
                return false;

            if (otherMultiNode.Operation != Operation)
                return false;

            if (Children.Count != otherMultiNode.Children.Count)
                return false;

            var iterator = 0;
            foreach (var thisChild in Children)
            {
                var otherChild = otherMultiNode.Children[iterator];
                if (!thisChild.IsEqual(otherChild))
                    return false;

                iterator++;
            }

            return true;
        }
        /// <summary>
        /// Quick structural containment test that looks only at direct children and their content.
        /// </summary>
        public override bool ObviouslyContains(IExpressionNode<T> other)
        {
            if (other is ISimpleNode<T> otherSimpleNode)
            {
                // A union contains a leaf when one of its direct SimpleNode children has the same
                // content, so a ∪ b contains a. An intersect, or a node with no operation, returns
                // false here.
                return Operation == SetExpressionOperation.Union 
                    && Children.Any(node => node is SimpleNode<T> simpleNode && Equals(simpleNode.Content, otherSimpleNode.Content));
            }

            if (other is IMultiNode<T> otherMultiNode)
            {
                // A union contains another multi node of either operation when every child of that
                // node is a simple item found in this node's ChildrenContent. For example, a ∪ b ∪
                // c contains a ∩ b and also a ∪ b.
                if (Operation == SetExpressionOperation.Union)
                    return OneMultiNodeContainsAllChildrenOfOther(this, otherMultiNode);

                // Arguments are swapped: an intersection holds another intersection when all of
                // this node's children are simple items of that node.
                if (Operation == SetExpressionOperation.Intersect)
                    return otherMultiNode.Operation == SetExpressionOperation.Intersect
                        && OneMultiNodeContainsAllChildrenOfOther(otherMultiNode, this);
            }
            
            // The empty set counts as contained in any multi node.
            if (other is IEmptySetNode<T>)
                return true;

            return false;
        }

        /// <summary>
        /// Gathers content from leaves at any depth into the shared set. Duplicates collapse, which
        /// ExpressionTree's unique count relies on.
        /// </summary>
        public override void CollectAllContent(HashSet<T> contentHashSet)
        {
            foreach (var child in Children)
            {
                child.CollectAllContent(contentHashSet);
            }
        }
        /// <summary>
        /// One for this node plus each child's total: a ∪ b gives 3, and a multi node with no
        /// children gives 1.
        /// </summary>
        public override int CalculateAllNodesComplexity()
        {
            int result = 1;

            foreach (var child in Children)
            {
                result += child.CalculateAllNodesComplexity();
            }

            return result;
        }

        /// <summary>
        /// Order-free comparison. It needs the same operation, the same child count, the same set
        /// of direct simple contents, and for every child here some deeply equal child there.
        /// </summary>
        public override bool DeeplyEquals(IExpressionNode<T> other)
        {
            if (!(other is IMultiNode<T> otherNode))
                return false;

            if (otherNode.Operation != Operation)
                return false;

            if (otherNode.Children.Count != Children.Count)
                return false;
            // This set check is cheap, so it runs before the nested search. It compares only the
            // content of direct simple children.
            if (!otherNode.ChildrenContent.SetEquals(ChildrenContent))
                return false;

            // For each child, the other node's children are searched in full, so the cost grows
            // with the product of the two child counts at each level.
            foreach (var child in Children)
            {
                if (!otherNode.Children.Any(otherChild => otherChild.DeeplyEquals(child)))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// True when every child of destination is a simple item whose content is in source's
        /// ChildrenContent. A multi or empty child has null Content and fails at once, and a
        /// destination with no children passes.
        /// </summary>
        private bool OneMultiNodeContainsAllChildrenOfOther(IMultiNode<T> source, IMultiNode<T> destination)
        {
            foreach (var otherChild in destination.Children)
            {
                var childContent = otherChild.Content;
                if (childContent == null)
                    return false;

                if (!source.ChildrenContent.Contains(childContent))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the text once and returns the cached copy until a child change clears it.
        /// </summary>
        public override string ToString()
        {
            if (_toString != null)
                return _toString;
            
            var thisStringBuilder = new StringBuilder();
            // Any operation other than Intersect, None included, is written with the union sign.
            var delimiter = Operation == SetExpressionOperation.Intersect ? " ∩ " : " ∪ ";
            var needDelimiter = true;
            string thisStr;

            foreach (var child in Children)
            {
                if (needDelimiter)
                {
                    needDelimiter = false;
                    thisStringBuilder.Append(delimiter);
                }

                // Appending a child calls its ToString, so a nested multi node supplies its own
                // cached text.
                thisStringBuilder.Append(child);
            }

            thisStr = thisStringBuilder.ToString();
            // With no children the builder stays empty and the sign alone is used, so an empty
            // union reads ( ∪ ).
            if (string.IsNullOrEmpty(thisStr))
            {
                thisStr = delimiter;
            }

            thisStr = "(" + thisStr + ")";
            _toString = thisStr;
            return _toString;
        }
    }
}
