namespace Welletec.Polynom.Api
{
    /// <summary>
    /// The classification as a tree
    /// </summary>
    public interface ITreeNode : IApiObject
    {
        /// <summary>
        /// The node children
        /// </summary>
        IApiReadOnlyCollection<ITreeNode> Children { get; }
        /// <summary>
        /// The tree node parent
        /// </summary>
        ITreeNode Parent { get; }
        /// <summary>
        /// The owner tree
        /// </summary>
        ITree Tree { get; }
        /// <summary>
        /// The node display name
        /// </summary>
        string DisplayName { get; }
        /// <summary>
        /// The node icon code
        /// </summary>
        int IconCode { get; }
        /// <summary>
        /// The api object, recognized as node
        /// </summary>
        IApiObject NodeObject { get; }
        /// <summary>
        /// The node location
        /// </summary>
        string Location { get; }
        /// <summary>
        /// Get the tree node index in parent's children. Whenever one of node ancestors delete, move, its index is changed.
        /// The most ancestor's index is -1
        /// </summary>
        /// <returns></returns>
        int GetIndex();
        /// <summary>
        /// Find node with specified api object
        /// </summary>
        /// <param name="apiObject"></param>
        /// <returns></returns>
        ITreeNode FindNode(IApiObject apiObject);
        /// <summary>
        /// Recursively find all tree nodes, that contain specified api object
        /// </summary>
        /// <param name="apiObject">The api object to find</param>
        /// <returns>The collection of tree nodes</returns>
        IReadOnlyList<ITreeNode> FindNodeRecursive(IApiObject apiObject);
    }
}
