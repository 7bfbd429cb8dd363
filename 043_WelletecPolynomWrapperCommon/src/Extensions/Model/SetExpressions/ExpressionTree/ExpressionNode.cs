/*
 * Abstract base for set expression tree nodes. It declares the child editing, copy, comparison and
 * complexity members that simple, multi and empty nodes supply. It holds the parent link and a
 * ChildrenContent set. It also provides two shared operations: moving a node between owners and
 * sorting children recursively by their text form.
 */
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree
{
    public abstract class ExpressionNode<T> : IExpressionNode<T> where T : class
    {
        public IExpressionNodesOwner<T> Parent { get; set; }

        public abstract T Content { get; }

        public abstract IList<IExpressionNode<T>> Children { get; }
        public abstract void AddToChildren(IExpressionNode<T> expressionNode);
        public abstract void AddToChildren(IEnumerable<IExpressionNode<T>> expressionNodes);
        public abstract void RemoveFromChildren(IExpressionNode<T> expressionNode);
        public abstract void RemoveFromChildren(IEnumerable<IExpressionNode<T>> expressionNodes);
        public abstract void ReplaceChild(IExpressionNode<T> oldNode, IExpressionNode<T> newNode);
        public abstract SetExpressionOperation Operation { get; }

        public abstract IExpressionNode<T> MakeCopyWithNullParent();
        public abstract bool IsEqual(IExpressionNode<T> other);
        public abstract bool ObviouslyContains(IExpressionNode<T> other);
        public abstract void CollectAllContent(HashSet<T> contentHashSet);
        public abstract int CalculateAllNodesComplexity();
        /// <summary>
        /// Holds the content of direct simple children. Only MultiNode fills it, through its add
        /// and remove helpers, and DeeplyEquals and the containment checks read it.
        /// </summary>
        public new ISet<T> ChildrenContent { get; } = new HashSet<T>();
        public abstract bool DeeplyEquals(IExpressionNode<T> other);
        /// <summary>
        /// Detaches the node from its current parent first, then attaches it to the new owner.
        /// MultiNode and ExpressionTree set Parent when they add a node. A null owner only detaches
        /// the node.
        /// </summary>
        public void Move(IExpressionNodesOwner<T> nodesOwner)
        {
            Parent?.RemoveFromChildren(this);
            nodesOwner?.AddToChildren(this);
        }

        /// <summary>
        /// Sorts bottom-up: each child first orders its own children, then this node's children are
        /// sorted by ToString. It returns true if anything at any depth changed.
        /// </summary>
        public bool OrderChildren()
        {
            bool res = false;
            foreach (var exprNode in Children)
            {
                if (exprNode.OrderChildren())
                    res = true;
            }
            // Texts are taken only after the children have been ordered, so a child's key already
            // reflects its own sorted form.
            var list = new List<KeyValuePair<string, IExpressionNode<T>>>();
            foreach (var child in Children)
            {
                list.Add(new KeyValuePair<string, IExpressionNode<T>>(child.ToString(), child));
            }

            // OrderBy is stable, so children with the same text keep their relative order. For
            // example, children with text b then a sort to a then b.
            var orderedList = list.OrderBy(pair => pair.Key).ToList();
            var i = 0;
            bool needToReplace = false;
            foreach (var keyValuePair in orderedList)
            {
                // Only the first position that differs matters. If every position already holds
                // the same object, the list is left untouched and this level reports no change.
                if (!ReferenceEquals(keyValuePair.Value, Children[i]))
                {
                    needToReplace = true;
                    break;
                }

                i++;
            }

            if (needToReplace)
            {
                res = true;
                // The list is rebuilt in place. Simple and empty nodes have no children, so this
                // branch is reached only for multi nodes.
                Children.Clear();
                foreach (var keyValuePair in orderedList)
                {
                    Children.Add(keyValuePair.Value);
                }
            }

            return res;
        }
    }
}
