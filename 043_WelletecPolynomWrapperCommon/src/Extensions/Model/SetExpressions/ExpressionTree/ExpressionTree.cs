/*
 * Root holder of a set expression. It owns at most one child, the root node, and acts as that
 * node's parent. Adding a second root throws, and so does removing anything other than the current
 * root, so the root is swapped through ReplaceChild, which removes before it adds. Ordering,
 * complexity, copying and deep comparison are all handed on to the root node.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree
{
    public class ExpressionTree<T> : IExpressionTree<T> where T : class
    {
        public IList<IExpressionNode<T>> Children { get;  } = new List<IExpressionNode<T>>();
        /// <summary>
        /// One shared empty set, returned by ChildrenContent whenever the root isn't a simple node.
        /// Every caller receives the same instance.
        /// </summary>
        private readonly ISet<T> _emptyHashSet = new HashSet<T>();

        public ExpressionTree(IExpressionNode<T> rootNode)
        {
            if (rootNode != null)
            {
                rootNode.Parent = this;
                Children.Add(rootNode);
            }
        }

        /// <summary>
        /// Only a simple root yields content: a tree whose root is a leaf a gives the set {a}. A
        /// multi root, an empty-set root or a missing root gives the shared empty set.
        /// </summary>
        public new ISet<T> ChildrenContent
        {
            get
            {
                if (!(RootNode is ISimpleNode<T> simpleRootNode))
                    return _emptyHashSet;

                return new HashSet<T>
                {
                    simpleRootNode.Content
                };
            }
        }

        /// <summary>
        /// Accepts a node only while the tree is empty, and makes the tree its parent.
        /// </summary>
        public void AddToChildren(IExpressionNode<T> expressionNode)
        {
            if (Children.Count != 0)
                throw new ArgumentOutOfRangeException();
            
            expressionNode.Parent = this;
            Children.Add(expressionNode);
        }

        /// <summary>
        /// At most one node can be added. A second node throws after the first has already been
        /// added.
        /// </summary>
        public void AddToChildren(IEnumerable<IExpressionNode<T>> expressionNodes)
        {
            foreach (var expressionNode in expressionNodes)
            {
                AddToChildren(expressionNode);
            }
        }

        /// <summary>
        /// Accepts only the current single root, compared with Equals, which the shown node classes
        /// don't override, so the check is by reference. Removing from an empty tree, or passing
        /// another node, throws.
        /// </summary>
        public void RemoveFromChildren(IExpressionNode<T> expressionNode)
        {
            if (Children.Count != 1 || !Equals(Children.FirstOrDefault(), expressionNode))
                throw new ArgumentOutOfRangeException();

            expressionNode.Parent = null;
            Children.Remove(expressionNode);
        }
        public void RemoveFromChildren(IEnumerable<IExpressionNode<T>> expressionNodes)
        {
            foreach (var expressionNode in expressionNodes)
            {
                RemoveFromChildren(expressionNode);
            }
        }

        /// <summary>
        /// Removing first empties the tree, so AddToChildren then accepts the new root. A wrong
        /// oldNode throws before anything changes.
        /// </summary>
        public void ReplaceChild(IExpressionNode<T> oldNode, IExpressionNode<T> newNode)
        {
            RemoveFromChildren(oldNode);
            AddToChildren(newNode);
        }
        /// <summary>
        /// Null when the tree is empty. The methods below call into it without a check, so they
        /// need a root.
        /// </summary>
        public IExpressionNode<T> RootNode => Children.FirstOrDefault();

        public bool OrderChildren()
        {
            return RootNode.OrderChildren();
        }

        /// <summary>
        /// Counts distinct content values across all leaves. A root a ∪ (a ∩ b) collects the set
        /// {a, b}, so the result is 2.
        /// </summary>
        public int CalculateUniqueNodesComplexity()
        {
            var hashSet = new HashSet<T>();
            RootNode.CollectAllContent(hashSet);
            return hashSet.Count;
        }

        /// <summary>
        /// Counts every node instead. The same root gives 1 + 1 + (1 + 1 + 1) = 5.
        /// </summary>
        public int CalculateAllNodesComplexity()
        {
            return RootNode.CalculateAllNodesComplexity();
        }

        /// <summary>
        /// Makes a deep copy through the root's MakeCopyWithNullParent. The new tree's constructor
        /// then sets the copy's Parent to the new tree.
        /// </summary>
        public IExpressionTree<T> MakeCopy()
        {
            return new ExpressionTree<T>(RootNode.MakeCopyWithNullParent());
        }

        /// <summary>
        /// Hands the comparison to the root. For multi nodes that comparison ignores child order.
        /// </summary>
        public bool DeeplyEquals(IExpressionTree<T> alreadyExistingTree)
        {
            return RootNode.DeeplyEquals(alreadyExistingTree.RootNode);
        }
    }
}
