namespace Welletec.Polynom.Api
{
    /// <summary>
    /// The classifier as a tree
    /// </summary>
    public interface ITree : IApiObject
    {
        /// <summary>
        /// The root tree node
        /// </summary>
        ITreeNode RootNode { get; }
        /// <summary>
        /// Indicates if classifier is filtered
        /// </summary>
        bool IsFiltered { get; }
        /// <summary>
        /// The filtering string
        /// </summary>
        string FilterString { get; }
        /// <summary>
        /// Current filter options; they pair with FilterString and are applied through Filter,
        /// which defaults to matching by name.
        /// </summary>
        TreeFilterOptions FilterOptions { get; }
        /// <summary>
        /// Filter classifier
        /// </summary>
        /// <param name="filterString"></param>
        void Filter(string filterString, TreeFilterOptions options = TreeFilterOptions.Name);
        /// <summary>
        /// Clear all filters
        /// </summary>
        void ClearFilter();
        /// <summary>
        /// Lists the filter options this tree accepts; pass only one of them to Filter.
        /// </summary>
        IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions();
        /// <summary>
        /// Find tree node by location
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        ITreeNode FindNode(string location);
        /// <summary>
        /// Recursively find all tree nodes, that contain specified api object
        /// </summary>
        /// <param name="apiObject">The api object to find</param>
        /// <returns>The collection of tree nodes</returns>
        IReadOnlyList<ITreeNode> FindNodeRecursive(IApiObject apiObject);
        /// <summary>
        /// Returns next tree node that is suit to filtration
        /// </summary>
        ITreeNode GetNextFilterSuitableTreeNode(ITreeNode treeNode);
        /// <summary>
        /// Returns previous tree node that is suit to filtration
        /// </summary>
        ITreeNode GetPreviousFilterSuitableTreeNode(ITreeNode treeNode);
    }
}
