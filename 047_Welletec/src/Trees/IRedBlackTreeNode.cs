/*
 * A node contract for a red-black tree. It carries child, parent and colour links, and returns the
 * grandparent, sibling and uncle that rebalancing inspects. IComparable orders the nodes.
 */
using System;

namespace Welletec.Trees
{
    public interface IRedBlackTreeNode : IComparable
    {
        IRedBlackTreeNode Left { get; set; }
        IRedBlackTreeNode Right { get; set; }
        RedBlackTreeNodeColor Color { get; set; }
        IRedBlackTreeNode Parent { get; set; }

        IRedBlackTreeNode GetGrandparent();
        IRedBlackTreeNode GetSibling();
        IRedBlackTreeNode GetUncle();
        void AssignValueTo(IRedBlackTreeNode other);
    }
}
