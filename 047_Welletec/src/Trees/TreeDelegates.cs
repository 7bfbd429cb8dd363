/*
 * Declares a callback that acts on one binary tree node.
 */
namespace Welletec.Trees
{
    public delegate void NodeAction<T>(BinaryTreeNode<T> node);
}
