/*
 * Serves two kinds of link-scope trees from the Polynom API session: a link-definition
 * classification tree, and a tree of ends that one element can link to. Each async method runs on
 * a worker through Task.Run. It gets the tree from a pagination helper, passing one of the
 * synchronous getters as the factory, and converts nodes with MapLinkScopeTreeNode. The children
 * methods first copy the current user's ViewApplicableOnly option into a field, which
 * ProcessLinkScopesTreeNode then reads as the helper's per-node callback. The explicit interface
 * members at the end convert web enums and objects to their API forms, then wrap or convert the
 * results into paginated lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using LinkScopesTreeOptions = Welletec.Polynom.Api.LinkDefClassificationTreeOptions;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
    public class LinkScopesTreeRepository : Repository, ILinkScopesTreeDataService
    {
        /// <summary>
        /// Used only by the element linkable-ends methods, so their pagination state is kept apart
        /// from the classification tree's helper below.
        /// </summary>
        private TreePaginationHelper<LinkScopeTreeNode, LinkScopesTreeOptions, ITreeNode> _paginationHelperLinkableEnds;
        /// <summary>
        /// Used only by the classification tree methods, separately from the linkable-ends helper.
        /// </summary>
        private TreePaginationHelper<LinkScopeTreeNode, LinkScopesTreeOptions, ITreeNode> _paginationHelperLinkDef;
        /// <summary>
        /// Written by the two children methods just before they call the helper, and read by
        /// ProcessLinkScopesTreeNode. It holds whatever value the most recent children call set.
        /// </summary>
        private bool _viewApplicableOnly;

        public ILogger<LinkScopesTreeRepository> Logger { get; }

        public LinkScopesTreeRepository(ILogger<LinkScopesTreeRepository> logger, IPolynomApiMapper mapper, ISession session) 
            : base(mapper, session)
        {
            this.Logger = logger;
            _paginationHelperLinkableEnds = new TreePaginationHelper<LinkScopeTreeNode, LinkScopesTreeOptions, ITreeNode>();
            _paginationHelperLinkDef = new TreePaginationHelper<LinkScopeTreeNode, LinkScopesTreeOptions, ITreeNode>();
        }

        #region Reading

        /// <summary>
        /// Passes the options straight to the session. The classification methods hand this method
        /// to the helper as the tree factory.
        /// </summary>
        public ILinkDefClassificationTree GetLinkDefClassificationTree(LinkScopesTreeOptions options)
        {
            return Session.Objects.CreateLinkDefClassificationTree(options);
        }

        /// <summary>
        /// Tree factory for the linkable-ends helper. The element is looked up by id as an Element
        /// identifier, and a missing element raises DataNotFoundException.Element instead of
        /// returning null.
        /// </summary>
        public ILinkableEndsTree GetElementLinkableEndsTree(int elementId, LinkScopesTreeOptions options)
        {
            var element = Session.Objects.Get<IElement>(CreateIdentifier(elementId, IdentifiableObjectType.Element));

            if (element == null)
                throw DataNotFoundException.Element();

            return element.CreateLinkableEndsTree(options);
        }

        /// <summary>
        /// Builds the outgoing node. Leaf means the source node has no children. The icon depends
        /// on the node object's kind. FilterConditionApply is set when a non-empty filter string
        /// matches any of the enabled fields.
        /// </summary>
        private LinkScopeTreeNode MapLinkScopeTreeNode(ITreeNode currentItem, string filterString, TreeFilterOptions filterOptions = TreeFilterOptions.Name)
        {
            LinkScopeTreeNode mapped = Mapper.Map<ITreeNode, LinkScopeTreeNode>(currentItem);
            mapped.Leaf = currentItem.Children.Count == 0;

            // A link-definition end gets its link icon from itself. A link definition uses the
            // icon of its Source end. Every other object falls back to the mapper's generic icon
            // code.
            switch (currentItem.NodeObject)
            {
                case ILinkDefinitionEnd linkDefEnd:
                    mapped.IconCode = (int)LinkRepository.GetIconForLink(linkDefEnd);
                    break;
                case ILinkDefinition linkDef:
                    mapped.IconCode = (int)LinkRepository.GetIconForLink(linkDef.Source);
                    break;
                default:
                    mapped.IconCode = Mapper.MapIconCode(currentItem.NodeObject);
                    break;
            }

            // Objects stored as Permanent are marked as system objects. Any other storage type
            // leaves the flag false.
            mapped.IsSystemObject = currentItem.NodeObject.StorageType == ObjectStorageType.Permanent;

            // With a null or empty filter, no check runs and FilterConditionApply keeps the
            // mapper's value. Matches only ever set the flag to true and never clear it.
            if (!String.IsNullOrEmpty(filterString))
            {
                // The name is checked whenever a filter is given, whatever the flags are. For
                // example, filter "pump" matches the name "Main Pump" because case is ignored.
                if (mapped.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                    mapped.FilterConditionApply = true;

                if (filterOptions.HasFlag(TreeFilterOptions.Description))
                {
                    // The RTF description is turned into plain text before it is searched. Objects
                    // that cannot have a description give null, which counts as no match.
                    string description = (currentItem.NodeObject as IAbleToHaveRtfDescription)?.Description.ToPlainText();
                    if (description?.Contains(filterString, StringComparison.InvariantCultureIgnoreCase) == true)
                        mapped.FilterConditionApply = true;
                }

                if (filterOptions.HasFlag(TreeFilterOptions.Code))
                {
                    // Only objects with a code can match here. Others give null and leave the flag
                    // unchanged.
                    string code = (currentItem.NodeObject as ICodeableApiObject)?.Code;
                    if (code?.Contains(filterString, StringComparison.InvariantCultureIgnoreCase) == true)
                        mapped.FilterConditionApply = true;
                }
            }

            return mapped;
        }

        /// <summary>
        /// Per-node callback for the helper's paging. It adds the mapped node and advances endIndex
        /// only when the node is kept, so endIndex counts the nodes actually added.
        /// </summary>
        public void ProcessLinkScopesTreeNode(IEnumerator<ITreeNode> enumerator, List<LinkScopeTreeNode> mappedNodes, string filterString, TreeFilterOptions filterOptions, ref int endIndex)
        {
            var currentItem = enumerator.Current;

            // Проверка на применимость
            if (currentItem.NodeObject is IApplicableApiObject app &&
                _viewApplicableOnly && app.Applicability == Applicability.Forbidden)
                return;

            // Forbidden objects are dropped only when the user views applicable objects only.
            // Allowed and restricted objects, and objects without applicability, are always
            // mapped.
            var mapped = MapLinkScopeTreeNode(currentItem, filterString, filterOptions);

            mappedNodes.Add(mapped);

            endIndex++;
        }

        #endregion

        #region Async reading

        public async Task<LinkScopeTreeNode> GetLinkDefClassificationTreeAsync(
            LinkScopesTreeOptions options = LinkScopesTreeOptions.ShowLinkDefinitionEnds,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // The helper receives the filter and options together with the factory, so the
                // tree it returns reflects these arguments.
                ITree fullTree = _paginationHelperLinkDef.EnsureTree(filterString, filterOptions, options,
                    GetLinkDefClassificationTree);

                // Only the root node is mapped. filterOptions is not passed on, so the root's
                // match flag uses the default name-only check.
                LinkScopeTreeNode mapped = MapLinkScopeTreeNode(fullTree.RootNode, filterString);

                return mapped;
            }, cancellationToken);
        }

        public async Task<LinkScopeTreeNode> GetLinkDefClassificationTreeNodeAsync(int objectId, IdentifiableObjectType typeId,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // Always uses an empty filter with ShowLinkDefinitionEnds, whatever options
                // earlier calls used. This keeps the lookup independent of any filtering.
                ITree linkDefTree = _paginationHelperLinkDef.EnsureTree(String.Empty,
                    TreeFilterOptions.Name, LinkScopesTreeOptions.ShowLinkDefinitionEnds,
                    GetLinkDefClassificationTree);

                IApiObject apiObject = Session.Objects.Get(CreateIdentifier(objectId, typeId));

                // If the object occurs at several places in the tree, only the first match is
                // used. No match throws DataNotFoundException.TreeItem.
                var nodes = linkDefTree.FindNodeRecursive(apiObject);

                ITreeNode node = null;

                if (nodes != null && nodes.Count > 0)
                {
                    node = nodes[0];
                }

                if (node == null)
                    throw DataNotFoundException.TreeItem();

                // A null filter is passed, so this single node never gets a filter match flag.
                LinkScopeTreeNode node_result = MapLinkScopeTreeNode(node, null);
                return node_result;
            }, cancellationToken);
        }

        public async Task<PaginatedList<LinkScopeTreeNode>> GetLinkDefClassificationTreeNodeChildrenAsync(
            IdentifiableObject nodeObject,
            int pageNumber, int pageSize,
            LinkScopesTreeOptions options = LinkScopesTreeOptions.ShowLinkDefinitionEnds,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            CancellationToken cancellationToken = default
            )
        {
            return await Task.Run(() =>
            {
                // Refreshed on every call, so an option change by the user applies from the next
                // page request.
                _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;

                return _paginationHelperLinkDef.ProcessTree(
                    Session,
                    nodeObject,
                    pageNumber,
                    pageSize,
                    options,
                    filterString,
                    filterOptions,
                    GetLinkDefClassificationTree,
                    ProcessLinkScopesTreeNode
                    );
            }, cancellationToken);
        }

        public async Task<LinkScopeTreeNode> GetElementLinkableEndsTreeAsync(
            int elementId,
            string filterString = "",
            LinkScopesTreeOptions options = LinkScopesTreeOptions.ShowLinkDefinitionEnds,
            TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            bool? shortPath = false,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                ITree rootTree = _paginationHelperLinkableEnds.EnsureObjectRootTree(elementId, filterString, filterOptions, options,
                    GetElementLinkableEndsTree);

                // Only an explicit false returns the full root. true and null both take the
                // shortened path below.
                if (shortPath == false)
                {
                    return MapLinkScopeTreeNode(rootTree.RootNode, filterString);
                }

                var node = rootTree.RootNode;

                // Descends through chains of single children. For example, with root→A→B where B
                // has two children, the walk stops at B and B is returned as the top node.
                while (node != null && node.Children.Count == 1)
                {
                    node = node.Children.GetRange(0, 1).FirstOrDefault();
                }

                // When the chain ends on a link-definition end, the walk backs up one level. The
                // result is then the end's parent rather than the end itself.
                if (node?.NodeObject is ILinkDefinitionEnd)
                {
                    node = node.Parent;
                }

                return MapLinkScopeTreeNode(node, filterString);

            }, cancellationToken);
        }

        public async Task<LinkScopeTreeNode> GetElementLinkableEndsTreeNodeAsync(int objectId, IdentifiableObjectType typeId, int elementId,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // Uses fixed empty-filter settings for the given element, as in the classification
                // node lookup, so searching is not affected by filtering.
                ITree linkableTree = _paginationHelperLinkableEnds.EnsureObjectRootTree(elementId, String.Empty, 
                    TreeFilterOptions.Name, LinkScopesTreeOptions.ShowLinkDefinitionEnds,
                    GetElementLinkableEndsTree);

                IApiObject apiObject = Session.Objects.Get(CreateIdentifier(objectId, typeId));

                var nodes = linkableTree.FindNodeRecursive(apiObject);

                ITreeNode node = null;

                if (nodes != null && nodes.Count > 0)
                {
                    node = nodes[0];
                }

                if (node == null)
                    throw DataNotFoundException.TreeItem();

                LinkScopeTreeNode node_result = MapLinkScopeTreeNode(node, null);
                return node_result;
            }, cancellationToken);
        }

        public async Task<PaginatedList<LinkScopeTreeNode>> GetElementLinkableEndsTreeNodeChildrenAsync(IdentifiableObject nodeObject, int elementId,
            int pageNumber, int pageSize,
            string filterString = "",
            LinkScopesTreeOptions options = LinkScopesTreeOptions.ShowLinkDefinitionEnds,
            TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            CancellationToken cancellationToken = default
            )
        {
            return await Task.Run(() =>
            {
                // Read here for the same reason as in the classification children method, just
                // before the helper invokes ProcessLinkScopesTreeNode.
                _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;

                return _paginationHelperLinkableEnds.ProcessObjectRootTree(
                    Session,
                    elementId,
                    nodeObject,
                    pageNumber,
                    pageSize,
                    options,
                    filterString,
                    filterOptions,
                    GetElementLinkableEndsTree,
                    ProcessLinkScopesTreeNode
                );
            }, cancellationToken);
        }

        #endregion

        /// <summary>
        /// The options enum is cast by value and filter options go through ToApi. The single mapped
        /// root is returned as a one-page list through ToPage.
        /// </summary>
        async Task<IPaginatedList<WebTree.ILinkScopeTreeNode>> ILinkScopesTreeDataService.GetLinkDefClassificationTreeAsync(WebEnums.LinkDefClassificationTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => ((WebTree.ILinkScopeTreeNode)await GetLinkDefClassificationTreeAsync((LinkScopesTreeOptions)options, filterString, filterOptions.ToApi(), cancellationToken)).ToPage();

        /// <summary>
        /// The web object type is cast through int, which relies on both enums sharing numeric
        /// values.
        /// </summary>
        async Task<WebTree.ILinkScopeTreeNode> ILinkScopesTreeDataService.GetLinkDefClassificationTreeNodeAsync(int objectId, WebEnums.IdentifiableObjectType typeId, CancellationToken cancellationToken)
            => await GetLinkDefClassificationTreeNodeAsync(objectId, (IdentifiableObjectType)(int)typeId, cancellationToken);

        /// <summary>
        /// The web identifiable object is converted with ToOld before paging. The page of API nodes
        /// is converted to web nodes with ToWeb.
        /// </summary>
        async Task<IPaginatedList<WebTree.ILinkScopeTreeNode>> ILinkScopesTreeDataService.GetLinkDefClassificationTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, WebEnums.LinkDefClassificationTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetLinkDefClassificationTreeNodeChildrenAsync(nodeObject.ToOld(), pageNumber, pageSize, (LinkScopesTreeOptions)options, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<LinkScopeTreeNode, WebTree.ILinkScopeTreeNode>();

        /// <summary>
        /// shortPath is fixed to false, so callers through the interface always get the full root
        /// rather than the shortened node.
        /// </summary>
        async Task<IPaginatedList<WebTree.ILinkScopeTreeNode>> ILinkScopesTreeDataService.GetElementLinkableEndsTreeAsync(int elementId, string filterString, WebEnums.LinkDefClassificationTreeOptions options, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => ((WebTree.ILinkScopeTreeNode)await GetElementLinkableEndsTreeAsync(elementId, filterString, (LinkScopesTreeOptions)options, filterOptions.ToApi(), false, cancellationToken)).ToPage();

        async Task<WebTree.ILinkScopeTreeNode> ILinkScopesTreeDataService.GetElementLinkableEndsTreeNodeAsync(int objectId, WebEnums.IdentifiableObjectType typeId, int elementId, CancellationToken cancellationToken)
            => await GetElementLinkableEndsTreeNodeAsync(objectId, (IdentifiableObjectType)(int)typeId, elementId, cancellationToken);

        /// <summary>
        /// Same conversions as the classification children member, with the element id passed
        /// through unchanged.
        /// </summary>
        async Task<IPaginatedList<WebTree.ILinkScopeTreeNode>> ILinkScopesTreeDataService.GetElementLinkableEndsTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int elementId, int pageNumber, int pageSize, string filterString, WebEnums.LinkDefClassificationTreeOptions options, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetElementLinkableEndsTreeNodeChildrenAsync(nodeObject.ToOld(), elementId, pageNumber, pageSize, filterString, (LinkScopesTreeOptions)options, filterOptions.ToApi(), cancellationToken)).ToWeb<LinkScopeTreeNode, WebTree.ILinkScopeTreeNode>();
    }
}
