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
    using Welletec.Polynom.Web.Api.Data.Definition;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
    using Welletec.Polynom.Web.Api.Data.Tree;
    using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
    using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
    using Welletec.Polynom.Web.Exceptions;

    /// <summary>
    /// Repository for the two concept trees, classification and property sources, each served
    /// through its own pagination helper.
    /// </summary>
    public class ConceptTreeRepository : Repository<TreeNode>, IConceptTreeRepository
    {
        /// <summary>
        /// One helper per tree kind, because the option types differ and the two trees must not
        /// share state.
        /// </summary>
        private readonly TreePaginationHelper<ConceptsTreeNode, ConceptPropertySourcesTreeOptions, ITreeNode> _paginationHelperPropertySources;
        private readonly TreePaginationHelper<ConceptsTreeNode, ConceptClassificationTreeOptions, ITreeNode> _paginationHelperClassification;

        public ILogger<ConceptTreeRepository> Logger { get; }

        public ConceptTreeRepository(ILogger<ConceptTreeRepository> logger, IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
            Logger = logger;
            _paginationHelperPropertySources = new TreePaginationHelper<ConceptsTreeNode, ConceptPropertySourcesTreeOptions, ITreeNode>();
            _paginationHelperClassification = new TreePaginationHelper<ConceptsTreeNode, ConceptClassificationTreeOptions, ITreeNode>();
        }

        /// <summary>
        /// Builds the classification tree from the session for the given options. Passed to the
        /// helpers as the tree factory.
        /// </summary>
        public IConceptClassificationTree GetConceptClassificationTree(ConceptClassificationTreeOptions options)
        {
            return Session.Objects.CreateConceptClassificationTree(options);
        }

        public IConceptPropertySourceTree GetConceptPropertySourceTree(
            ConceptPropertySourcesTreeOptions options)
        {
            // The first argument is passed as null for every call made from this repository.
            return Session.Objects.CreateConceptPropertySourceTree(null, options);
        }

        /// <summary>
        /// Callback for the pagination helper. Reads enumerator.Current, so the caller must already
        /// have advanced the enumerator with a successful MoveNext. Every call appends exactly one
        /// node and raises endIndex by one, which keeps endIndex equal to the count of nodes added.
        /// </summary>
        public void ProcessConceptsTreeNode(
            IEnumerator<ITreeNode> enumerator,
            List<ConceptsTreeNode> mappedNodes,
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
        /// Maps one tree node for the client and marks it when the filter string matches. Matching
        /// is case-insensitive substring search, and any single match is enough.
        /// </summary>
        private ConceptsTreeNode MapConceptsTreeNode(
            ITreeNode currentItem,
            string filterString,
            TreeFilterOptions filterOptions = TreeFilterOptions.FilterByName)
        {
            var mappedItem = Mapper.Map<ITreeNode, ConceptsTreeNode>(currentItem);
            // A node counts as a leaf only when it has no children in the tree as built.
            mappedItem.Leaf = currentItem.Children.Count == 0;

            // A null or empty filter skips every match check, so FilterConditionApply keeps
            // whatever value the mapper gave it.
            if (!string.IsNullOrEmpty(filterString))
            {
                // The name is always checked, whatever flags are set. The flags only add
                // description, code and absolute code as further fields to search.
                if (mappedItem.Name != null && mappedItem.Name.Contains(filterString, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    mappedItem.FilterConditionApply = true;
                }

                if (filterOptions.HasFlag(TreeFilterOptions.FilterByDescription))
                {
                    // Node objects that do not have a description are skipped. The description is
                    // compared as plain text.
                    var filterTerm = (currentItem.NodeObject as IAbleToHaveDescription)?.Description.ToPlainText();
                    if (filterTerm != null && filterTerm.Contains(filterString, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        mappedItem.FilterConditionApply = true;
                    }
                }

                if (filterOptions.HasFlag(TreeFilterOptions.FilterByCode))
                {
                    // Node objects that are not codeable give a null term and cannot match by
                    // code.
                    var filterTerm = (currentItem.NodeObject as ICodeableApiObject)?.Code;
                    if (filterTerm != null && filterTerm.Contains(filterString, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        mappedItem.FilterConditionApply = true;
                    }
                }

                if (filterOptions.HasFlag(TreeFilterOptions.FilterByAbsoluteCode))
                {
                    var filterTerm = (currentItem.NodeObject as IAbsoluteCodeableApiObject)?.AbsoluteCode;
                    if (filterTerm != null && filterTerm.Contains(filterString, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        mappedItem.FilterConditionApply = true;
                    }
                }
            }

            // A node with no NodeObject is reported as not a system object.
            mappedItem.IsSystemObject = currentItem.NodeObject?.StorageType == ObjectStorageType.System;

            if (currentItem.NodeObject is IConceptPropertySource conceptPropertySource)
            {
                var mappedConceptPropertySource = Mapper.Map<IConceptPropertySource, ConceptPropertySource>(conceptPropertySource);
                
                // Only inherited sources get the owner contract name, read from the unmapped
                // source object.
                if (mappedConceptPropertySource.IsInherited)
                { 
                    mappedConceptPropertySource.PropertySource.OwnerContractName = conceptPropertySource.PropertySource.OwnerContract.Name;
                }

                mappedItem.ConceptPropertySource = mappedConceptPropertySource;
            }
            else if (currentItem.NodeObject is INestedContractPropertySourceWrapper nestedContractPropertySourceWrapper)
            {
                var conceptPropertySourceTemp = new ConceptPropertySource
                {
                    PropertySource = Mapper.Map<IPropertySource, PropertySource>(nestedContractPropertySourceWrapper.NestedItem.PropertySource)
                };

                mappedItem.ConceptPropertySource = conceptPropertySourceTemp;
            }

            return mappedItem;
        }

        public async Task<PaginatedList<ConceptsTreeNode>> GetConceptClassificationTreeAsync(
            int pageNumber,
            int pageSize,
            ConceptClassificationTreeOptions options,
            string filterString,
            TreeFilterOptions filterOptions,
            CancellationToken cancellationToken)
        {
            // The token only stops the work if it is cancelled before Task.Run starts it. Once
            // ProcessTree is running, it always finishes.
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
        /// A null nodeObject pages the root level, as in GetConceptClassificationTreeAsync.
        /// Otherwise the children of the given node are paged.
        /// </summary>
        public async Task<PaginatedList<ConceptsTreeNode>> GetConceptClassificationTreeNodeChildrenAsync(
            IdentifiableObject nodeObject,
            int pageNumber,
            int pageSize,
            ConceptClassificationTreeOptions options = ConceptClassificationTreeOptions.ShowConceptDefinitions,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.FilterByName,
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

        public async Task<ConceptsTreeNode> GetConceptClassificationTreeNodeAsync(
            IdentifiableObject nodeObject,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // A single-node lookup always uses the unfiltered tree with
                // ShowConceptDefinitions, whatever options the paging calls used. A node shown
                // only under other options is therefore reported as not found.
                var cachedTree = _paginationHelperClassification.EnsureTree(
                    string.Empty,
                    TreeFilterOptions.FilterByName,
                    ConceptClassificationTreeOptions.ShowConceptDefinitions,
                    GetConceptClassificationTree
                    );
                var apiObject = Session.Objects.Get(CreateIdentifier(nodeObject));
                // If the object occurs more than once, the first match is returned. A null tree or
                // a null search result both count as not found.
                var findNode = cachedTree?.FindNodeRecursive(apiObject)?.FirstOrDefault();

                if (findNode is null)
                {
                    // A missing node becomes a not-found error for the client rather than a null
                    // result.
                    throw DataNotFoundException.TreeItem();
                }
                else
                {
                    // With a null filter, no match check runs on the single node.
                    return MapConceptsTreeNode(findNode, null);
                }
            }, cancellationToken);
        }

        public async Task<PaginatedList<ConceptsTreeNode>> GetConceptPropertySourceTreeAsync(
            int pageNumber,
            int pageSize,
            ConceptPropertySourcesTreeOptions options = ConceptPropertySourcesTreeOptions.ShowConceptDefinitions,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.FilterByName,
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

        public async Task<PaginatedList<ConceptsTreeNode>> GetConceptPropertySourceTreeNodeChildrenAsync(
            IdentifiableObject nodeObject,
            int pageNumber,
            int pageSize,
            ConceptPropertySourcesTreeOptions options = ConceptPropertySourcesTreeOptions.ShowConceptDefinitions,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.FilterByName,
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

        public async Task<ConceptsTreeNode> GetConceptPropertySourceTreeNodeAsync(
            IdentifiableObject nodeObject,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // Same rule as the classification lookup: the tree is unfiltered, with
                // ShowConceptDefinitions.
                var cachedTree = _paginationHelperPropertySources.EnsureTree(
                    string.Empty,
                    TreeFilterOptions.FilterByName,
                    ConceptPropertySourcesTreeOptions.ShowConceptDefinitions,
                    GetConceptPropertySourceTree);
                var apiObject = Session.Objects.Get(CreateIdentifier(nodeObject));
                // Takes the first match. A null tree or no match leads to the not-found error
                // below.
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
    }
}
