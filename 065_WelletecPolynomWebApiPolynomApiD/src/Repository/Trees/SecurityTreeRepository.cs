/*
 * Serves the session's security tree to the web API as mapped TreeNode objects: the root's
 * children, a single node found by its object, and paginated children of a node. Each public
 * method runs its work on the thread pool and gets the tree through the shared pagination helper,
 * passing GetSecurityTree as the factory that creates it from the session. MapTreeNode converts an
 * API node and marks it as matching a filter string by name, and optionally by plain-text
 * description or code. The explicit ISecurityTreeDataService members convert web enums and
 * identifiers to the API forms, call the public methods, and convert the results back to web
 * types.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Common;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using WebEnums = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using WebTree = Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using IIdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees;

public class SecurityTreeRepository : Repository, ISecurityTreeDataService
{
    public ILogger<SecurityTreeRepository> Logger { get; }
    /// <summary>
    /// One helper instance is used by all three lookups; it obtains the tree via the factory and,
    /// for children, drives paging through the ProcessTreeNode callback.
    /// </summary>
    private TreePaginationHelper<TreeNode, ClassificationTreeOptions, ITreeNode> _paginationHelper;

    public SecurityTreeRepository(
        ILogger<SecurityTreeRepository> logger,
        IPolynomApiMapper mapper,
        ISession session) : base(mapper, session)
    {
        Logger = logger;
        _paginationHelper = new TreePaginationHelper<TreeNode, ClassificationTreeOptions, ITreeNode>();
    }

    public ISecurityTree GetSecurityTree(ClassificationTreeOptions options)
    {
        // The options argument isn't read; every call asks the session for a new security tree.
        return Session.Objects.CreateSecurityTree();
    }

    /// <summary>
    /// FilterConditionApply is set when the name, or with the matching flag the description or
    /// code, contains filterString ignoring case; e.g. filter "adm" matches the name "Admins". A
    /// null or empty filter skips all checks and leaves the mapped value.
    /// </summary>
    TreeNode MapTreeNode(ITreeNode currentItem, string filterString, TreeFilterOptions filterOptions = TreeFilterOptions.Default)
    {
        TreeNode mappedNode = Mapper.Map<ITreeNode, TreeNode>(currentItem);
        if (!string.IsNullOrEmpty(filterString))
        {
            if (mappedNode.Name != null && mappedNode.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                mappedNode.FilterConditionApply = true;

            if (filterOptions.HasFlag(TreeFilterOptions.Description))
            {
                // The RTF description is converted to plain text before matching, and only node
                // objects that implement IAbleToHaveRtfDescription are checked.
                string? desc = (currentItem.NodeObject as IAbleToHaveRtfDescription)?.Description.ToPlainText();
                if (desc != null && desc.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                    mappedNode.FilterConditionApply = true;
            }
            if (filterOptions.HasFlag(TreeFilterOptions.Code))
            {
                string? code = (currentItem.NodeObject as ICodeableApiObject)?.Code;
                if (code != null && code.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                    mappedNode.FilterConditionApply = true;
            }
        }
        return mappedNode;
    }

    /// <summary>
    /// Callback for the pagination helper: maps the enumerator's current node, appends it, and
    /// advances endIndex by one for each node added.
    /// </summary>
    public void ProcessTreeNode(IEnumerator<ITreeNode> enumerator, List<TreeNode> mappedNodes, string filterString, TreeFilterOptions filterOptions, ref int endIndex)
    {
        ITreeNode currentItem = enumerator.Current;

        TreeNode mappedNode = MapTreeNode(currentItem, filterString, filterOptions);

        mappedNodes.Add(mappedNode);
        endIndex++;
    }

    public async Task<PaginatedList<TreeNode>> GetRootNodeAsync(int pageNumber, int pageSize, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default)
    {
        return await Task.Run(() =>
        {
            // The tree is taken from EnsureTree with the caller's filter, and its root node's
            // children are read.
            IApiReadOnlyCollection<ITreeNode> rootNodes = _paginationHelper.EnsureTree(
                filterString,
                filterOptions,
                ClassificationTreeOptions.Default, GetSecurityTree
            ).RootNode.Children;

            PaginatedList<TreeNode> result = new();

            result.Items = new List<TreeNode>();
            // Each root child is mapped in enumeration order; MapTreeNode gets its default filter
            // options here rather than filterOptions.
            foreach (ITreeNode node in rootNodes)
            {
                result.Items.Add(MapTreeNode(node, filterString));
            }
            return result;
        }, cancellationToken);
    }

    public async Task<TreeNode> GetSecurityTreeNodeAsync(IdentifiableObject nodeObject, CancellationToken cancellationToken = default)
    {
        return await Task.Run(() =>
        {
            ITree? tree = _paginationHelper.EnsureTree(string.Empty, TreeFilterOptions.Default, ClassificationTreeOptions.Default, GetSecurityTree);

            // The node object's identifier is resolved to the session object, and the tree is then
            // searched recursively for nodes holding it.
            var objFind = Session.Objects.Get(CreateIdentifier(nodeObject));

            IReadOnlyList<ITreeNode>? nodeByObject = tree?.FindNodeRecursive(objFind);
            ITreeNode? securityTreeNode = null;
            // When several nodes hold the object, the first one found is returned; none found
            // raises DataNotFoundException.
            if (nodeByObject != null && nodeByObject.Count > 0)
                securityTreeNode = nodeByObject[0];
            if (securityTreeNode == null)
                throw DataNotFoundException.TreeItem();
            // A null filter skips all filter checks, so the node is mapped as is.
            return MapTreeNode(securityTreeNode, null);
        }, cancellationToken);
    }

    public async Task<PaginatedList<TreeNode>> GetSecurityTreeNodeChildrenAsync(IdentifiableObject nodeObject, int pageNumber, int pageSize, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default)
    {
        // Paging, filtering and tree creation are delegated to the helper, which receives
        // GetSecurityTree to build the tree and ProcessTreeNode to map each node it pages over.
        return await Task.Run(() => _paginationHelper.ProcessTree(
            Session,
            nodeObject,
            pageNumber,
            pageSize,
            ClassificationTreeOptions.Default,
            filterString,
            filterOptions,
            new TreePaginationHelper<TreeNode, ClassificationTreeOptions, ITreeNode>.GetTree(GetSecurityTree),
            new TreePaginationHelper<TreeNode, ClassificationTreeOptions, ITreeNode>.ProcessTreeNode(ProcessTreeNode)
    ), cancellationToken);
    }

    /// <summary>
    /// Converts the web filter enum with ToApi and the paginated TreeNode result to web tree nodes
    /// with ToWeb.
    /// </summary>
    async Task<IPaginatedList<WebTree.ITreeNode>> ISecurityTreeDataService.GetRootNodeAsync(int pageNumber, int pageSize, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
        => (await GetRootNodeAsync(pageNumber, pageSize, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<TreeNode, WebTree.ITreeNode>();

    /// <summary>
    /// The web identifiable object is converted with ToOld before the lookup.
    /// </summary>
    async Task<WebTree.ITreeNode> ISecurityTreeDataService.GetSecurityTreeNodeAsync(IIdentifiableObject nodeObject, CancellationToken cancellationToken)
        => await GetSecurityTreeNodeAsync(nodeObject.ToOld(), cancellationToken);

    async Task<IPaginatedList<WebTree.ITreeNode>> ISecurityTreeDataService.GetSecurityTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
        => (await GetSecurityTreeNodeChildrenAsync(nodeObject.ToOld(), pageNumber, pageSize, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<TreeNode, WebTree.ITreeNode>();
}
