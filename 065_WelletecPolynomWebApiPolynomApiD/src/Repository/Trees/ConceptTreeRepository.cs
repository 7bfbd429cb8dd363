/*
 * Serves the concept classification tree and the concept property source tree to callers, either
 * as pages of nodes, pages of one node's children, or as one looked-up node. Each tree kind has
 * its own pagination helper. That helper gets a tree factory method of this class and
 * ProcessConceptsTreeNode as its per-node callback, and the callback turns API tree nodes into
 * ConceptTreeNode models and marks filter hits. All tree work runs synchronously inside Task.Run.
 * The explicit interface members convert web enums and identifiers into API types, call the public
 * methods, and convert the results back into web interfaces.
 */
namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
    using Microsoft.Extensions.Logging;

    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Welletec.Polynom.Api;
    using Welletec.Polynom.Tools;
    using Welletec.Polynom.Web.Api.Data.Base;
    using Welletec.Polynom.Web.Api.Data.Models.Properties;
    using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
    using Welletec.Polynom.Common;
    using Welletec.Polynom.Web.Api.Data.Models.TreeView;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
    using WebEnums = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
    using WebTree = Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
    using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
    using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
    using Welletec.Polynom.Web.Exceptions;

    /// <summary>
    /// Combines the session and mapper from the Repository base with two tree helpers to implement
    /// IConceptTreeDataService for concept trees.
    /// </summary>
    public class ConceptTreeRepository : Repository, IConceptTreeDataService
    {
        /// <summary>
        /// One helper per tree kind, created once in the constructor and shared by every call on
        /// this repository instance, so classification and property source requests never share
        /// helper state.
        /// </summary>
        private readonly TreePaginationHelper<ConceptTreeNode, ConceptPropertySourcesTreeOptions, ITreeNode> _paginationHelperPropertySources;
        private readonly TreePaginationHelper<ConceptTreeNode, ConceptClassificationTreeOptions, ITreeNode> _paginationHelperClassification;

        public ILogger<ConceptTreeRepository> Logger { get; }

        /// <summary>
        /// Both helpers are built here rather than injected, so their lifetime matches this
        /// repository's lifetime.
        /// </summary>
        public ConceptTreeRepository(ILogger<ConceptTreeRepository> logger, IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
            Logger = logger;
            _paginationHelperPropertySources = new TreePaginationHelper<ConceptTreeNode, ConceptPropertySourcesTreeOptions, ITreeNode>();
            _paginationHelperClassification = new TreePaginationHelper<ConceptTreeNode, ConceptClassificationTreeOptions, ITreeNode>();
        }

        /// <summary>
        /// Tree factory handed to the classification helper; it builds the tree from the session's
        /// object store using the given options.
        /// </summary>
        public IConceptClassificationTree GetConceptClassificationTree(ConceptClassificationTreeOptions options)
        {
            return Session.Objects.CreateConceptClassificationTree(options);
        }

        public IConceptPropertySourceTree GetConceptPropertySourceTree(
            ConceptPropertySourcesTreeOptions options)
        {
            // Tree factory handed to the property source helper; it passes null as the first
            // argument and forwards the options unchanged.
            return Session.Objects.CreateConceptPropertySourceTree(null, options);
        }

        /// <summary>
        /// Per-node callback for the pagination helper. It reads enumerator.Current, so the caller
        /// must already have advanced the enumerator onto a valid node. Each call appends exactly
        /// one mapped node and raises endIndex by one, so endIndex ends up past the last node added
        /// (10 becomes 11 after one call).
        /// </summary>
        public void ProcessConceptsTreeNode(
            IEnumerator<ITreeNode> enumerator,
            List<ConceptTreeNode> mappedNodes,
            string filterString,
            TreeFilterOptions filterOptions,
            ref int endIndex)
        {
            var currentItem = enumerator.Current;
            var mappedItem = MapConceptsTreeNode(currentItem, filterString, filterOptions);
            mappedNodes.Add(mappedItem);
            endIndex += 1;
        }

        /// <summary>
        /// Maps one API tree node to a ConceptTreeNode, then sets the leaf flag, the filter-hit
        /// flag, the system-object flag and, when the node wraps one, a property source.
        /// </summary>
        private ConceptTreeNode MapConceptsTreeNode(
            ITreeNode currentItem,
            string filterString,
            TreeFilterOptions filterOptions = TreeFilterOptions.Name)
        {
            var mappedItem = Mapper.Map<ITreeNode, ConceptTreeNode>(currentItem);
            // A node counts as a leaf only when it has no children. This relies on Children being
            // non-null for every node.
            mappedItem.Leaf = currentItem.Children.Count == 0;

            // With a null or empty filter, no text checks run and FilterConditionApply keeps
            // whatever value the mapper gave it; the single-node lookups rely on this by passing
            // null.
            if (!string.IsNullOrEmpty(filterString))
            {
                // The name is always checked while a filter is given, even when filterOptions
                // lacks the Name flag. A filter "pump" matches the name "Main Pump" because the
                // comparison ignores case.
                if (mappedItem.Name != null && mappedItem.Name.Contains(filterString, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    mappedItem.FilterConditionApply = true;
                }

                // The flag checks are independent and only ever set the flag to true. A hit on
                // name, description, code or absolute code is enough, and a later miss never
                // clears an earlier hit.
                if (filterOptions.HasFlag(TreeFilterOptions.Description))
                {
                    // The description is stored as RTF and is reduced to plain text before
                    // matching. Node objects that do not implement the description interface yield
                    // null and are skipped.
                    var filterTerm = (currentItem.NodeObject as IAbleToHaveRtfDescription)?.Description.ToPlainText();
                    if (filterTerm != null && filterTerm.Contains(filterString, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        mappedItem.FilterConditionApply = true;
                    }
                }

                if (filterOptions.HasFlag(TreeFilterOptions.Code))
                {
                    var filterTerm = (currentItem.NodeObject as ICodeableApiObject)?.Code;
                    if (filterTerm != null && filterTerm.Contains(filterString, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        mappedItem.FilterConditionApply = true;
                    }
                }

                if (filterOptions.HasFlag(TreeFilterOptions.AbsoluteCode))
                {
                    // Absolute code is checked only for node objects exposing it; others produce
                    // null and are not counted as a hit.
                    var filterTerm = (currentItem.NodeObject as IAbsoluteCodeableApiObject)?.AbsoluteCode;
                    if (filterTerm != null && filterTerm.Contains(filterString, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        mappedItem.FilterConditionApply = true;
                    }
                }
            }

            // True only for objects with Permanent storage; a node without an object gets false.
            mappedItem.IsSystemObject = currentItem.NodeObject?.StorageType == ObjectStorageType.Permanent;

            if (currentItem.NodeObject is IConceptPropertySource conceptPropertySource)
            {
                var mappedConceptPropertySource = Mapper.Map<IConceptPropertySource, ConceptPropertySource>(conceptPropertySource);
                
                // For inherited sources with an owner contract, the mapped contract's name is
                // overwritten with the name read from the API object's owner contract, replacing
                // whatever the mapper produced.
                if (mappedConceptPropertySource.IsInherited && mappedConceptPropertySource.PropertySource?.OwnerContract is { } ownerContract)
                { 
                    ownerContract.Name = conceptPropertySource.PropertySource.OwnerContract.GetName();
                }

                mappedItem.ConceptPropertySource = mappedConceptPropertySource;
            }
            else if (currentItem.NodeObject is INestedContractPropertySourceWrapper nestedContractPropertySourceWrapper)
            {
                var conceptPropertySourceTemp = new ConceptPropertySource
                {
                    PropertySource = Mapper.Map<IPropertySource, PropertySource>(nestedContractPropertySourceWrapper.NestedItem?.PropertySource)
                };

                mappedItem.ConceptPropertySource = conceptPropertySourceTemp;
            }

            return mappedItem;
        }

        /// <summary>
        /// Pages the whole classification tree: null as the node argument means no parent node is
        /// given. The token passed to Task.Run only prevents the work from starting if it is
        /// already cancelled; it does not stop ProcessTree once running.
        /// </summary>
        public async Task<PaginatedList<ConceptTreeNode>> GetConceptClassificationTreeAsync(
            int pageNumber,
            int pageSize,
            ConceptClassificationTreeOptions options,
            string filterString,
            TreeFilterOptions filterOptions,
            CancellationToken cancellationToken)
        {
            return await Task.Run(() =>
                _paginationHelperClassification.ProcessTree(
                    Session,
                    null,
                    pageNumber,
                    pageSize,
                    options,
                    filterString,
                    filterOptions,
                    GetConceptClassificationTree,
                    ProcessConceptsTreeNode
                ), cancellationToken);
        }

        /// <summary>
        /// Same as the root paging call, but passes nodeObject so the helper pages that node's
        /// children instead.
        /// </summary>
        public async Task<PaginatedList<ConceptTreeNode>> GetConceptClassificationTreeNodeChildrenAsync(
            IdentifiableObject nodeObject,
            int pageNumber,
            int pageSize,
            ConceptClassificationTreeOptions options = ConceptClassificationTreeOptions.ShowNameAndDescription,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
                _paginationHelperClassification.ProcessTree(
                    Session,
                    nodeObject,
                    pageNumber,
                    pageSize,
                    options,
                    filterString,
                    filterOptions,
                    GetConceptClassificationTree,
                    ProcessConceptsTreeNode
                ), cancellationToken);
        }

        /// <summary>
        /// Looks up one classification node independent of any caller filter. The tree is requested
        /// with an empty filter, the Name option and ShowNameAndDescription, whatever options
        /// earlier paging calls used.
        /// </summary>
        public async Task<ConceptTreeNode> GetConceptClassificationTreeNodeAsync(
            IdentifiableObject nodeObject,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                var cachedTree = _paginationHelperClassification.EnsureTree(
                    string.Empty,
                    TreeFilterOptions.Name,
                    ConceptClassificationTreeOptions.ShowNameAndDescription,
                    GetConceptClassificationTree
                    );
                var apiObject = Session.Objects.Get(CreateIdentifier(nodeObject));
                // The search may yield several matches; only the first is used. A null tree, an
                // unresolved object or no match all end in the not-found exception below.
                var findNode = cachedTree?.FindNodeRecursive(apiObject)?.FirstOrDefault();

                if (findNode is null)
                {
                    throw DataNotFoundException.TreeItem();
                }
                else
                {
                    // A null filter string skips every text check, so the returned node's filter
                    // flag is never set by this call.
                    return MapConceptsTreeNode(findNode, null);
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Pages the whole property source tree with the property source helper; options default to
        /// None and filtering defaults to name only.
        /// </summary>
        public async Task<PaginatedList<ConceptTreeNode>> GetConceptPropertySourceTreeAsync(
            int pageNumber,
            int pageSize,
            ConceptPropertySourcesTreeOptions options = ConceptPropertySourcesTreeOptions.None,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
                _paginationHelperPropertySources.ProcessTree(
                    Session,
                    null,
                    pageNumber,
                    pageSize,
                    options,
                    filterString,
                    filterOptions,
                    GetConceptPropertySourceTree,
                    ProcessConceptsTreeNode
                ), cancellationToken);
        }

        /// <summary>
        /// Pages the children of nodeObject in the property source tree; the rest matches the root
        /// paging call.
        /// </summary>
        public async Task<PaginatedList<ConceptTreeNode>> GetConceptPropertySourceTreeNodeChildrenAsync(
            IdentifiableObject nodeObject,
            int pageNumber,
            int pageSize,
            ConceptPropertySourcesTreeOptions options = ConceptPropertySourcesTreeOptions.None,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
                _paginationHelperPropertySources.ProcessTree(
                    Session,
                    nodeObject,
                    pageNumber,
                    pageSize,
                    options,
                    filterString,
                    filterOptions,
                    GetConceptPropertySourceTree,
                    ProcessConceptsTreeNode
                ), cancellationToken);
        }

        /// <summary>
        /// Property source counterpart of the classification node lookup: fixed settings of empty
        /// filter, Name and None, first match taken, DataNotFoundException when nothing is found.
        /// </summary>
        public async Task<ConceptTreeNode> GetConceptPropertySourceTreeNodeAsync(
            IdentifiableObject nodeObject,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                var cachedTree = _paginationHelperPropertySources.EnsureTree(
                    string.Empty,
                    TreeFilterOptions.Name,
                    ConceptPropertySourcesTreeOptions.None,
                    GetConceptPropertySourceTree);
                var apiObject = Session.Objects.Get(CreateIdentifier(nodeObject));
                var findNode = cachedTree?.FindNodeRecursive(apiObject)?.FirstOrDefault();

                if (findNode is null)
                {
                    throw DataNotFoundException.TreeItem();
                }
                else
                {
                    return MapConceptsTreeNode(findNode, null);
                }
            }, cancellationToken);
        }

        /// <summary>
        /// The web options enum is cast by numeric value to the API enum, so both enums must keep
        /// the same member values. Filter flags go through ToApi, and the resulting page goes
        /// through ToWeb.
        /// </summary>
        async Task<IPaginatedList<WebTree.IConceptTreeNode>> IConceptTreeDataService.GetConceptClassificationTreeAsync(int pageNumber, int pageSize, WebEnums.ConceptClassificationTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetConceptClassificationTreeAsync(pageNumber, pageSize, (ConceptClassificationTreeOptions)options, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<ConceptTreeNode, WebTree.IConceptTreeNode>();

        async Task<IPaginatedList<WebTree.IConceptTreeNode>> IConceptTreeDataService.GetConceptPropertySourceTreeAsync(int pageNumber, int pageSize, WebEnums.ConceptPropertySourcesTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetConceptPropertySourceTreeAsync(pageNumber, pageSize, (ConceptPropertySourcesTreeOptions)options, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<ConceptTreeNode, WebTree.IConceptTreeNode>();

        /// <summary>
        /// The web identifier is converted with ToOld before the lookup, and the ConceptTreeNode
        /// result is returned as the web node interface.
        /// </summary>
        async Task<WebTree.IConceptTreeNode> IConceptTreeDataService.GetConceptClassificationTreeNodeAsync(IIdentifiableObject nodeObject, CancellationToken cancellationToken)
            => await GetConceptClassificationTreeNodeAsync(nodeObject.ToOld(), cancellationToken);

        async Task<WebTree.IConceptTreeNode> IConceptTreeDataService.GetConceptPropertySourceTreeNodeAsync(IIdentifiableObject nodeObject, CancellationToken cancellationToken)
            => await GetConceptPropertySourceTreeNodeAsync(nodeObject.ToOld(), cancellationToken);

        async Task<IPaginatedList<WebTree.IConceptTreeNode>> IConceptTreeDataService.GetConceptClassificationTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, WebEnums.ConceptClassificationTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetConceptClassificationTreeNodeChildrenAsync(nodeObject.ToOld(), pageNumber, pageSize, (ConceptClassificationTreeOptions)options, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<ConceptTreeNode, WebTree.IConceptTreeNode>();

        /// <summary>
        /// Same conversions as the classification children call, applied to the property source
        /// tree.
        /// </summary>
        async Task<IPaginatedList<WebTree.IConceptTreeNode>> IConceptTreeDataService.GetConceptPropertySourceTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, WebEnums.ConceptPropertySourcesTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetConceptPropertySourceTreeNodeChildrenAsync(nodeObject.ToOld(), pageNumber, pageSize, (ConceptPropertySourcesTreeOptions)options, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<ConceptTreeNode, WebTree.IConceptTreeNode>();
    }
}
