/*
 * Declares node colours and traversal orders; Red and Preorder are the zero defaults.
 */
namespace Welletec.Trees
{
    public enum RedBlackTreeNodeColor
    {
        Red,
        Black
    };

    public enum TraversalMethod 
    {
        Preorder,
        Inorder,
        Postorder
    };
}
