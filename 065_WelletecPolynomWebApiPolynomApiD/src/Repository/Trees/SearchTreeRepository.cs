/*
 * Builds paginated, optionally filtered classification trees of search results over a Polynom
 * session, either from a caller-supplied complex condition or from a compatibility condition built
 * for one element and one link definition end. The explicit ISearchTreeDataService methods convert
 * web request models into the older API models, store the requested tree options in _treeOptions,
 * and then call the public async methods. Those methods run TreePaginationHelper on a thread-pool
 * task. They hand it GetSearchResultTree to build the tree and ProcessSearchResultTreeNode to map
 * each visited node through MapNode. The tree options are instance state rather than a parameter,
 * so they must be set before the helper invokes GetSearchResultTree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Common;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using WebEnums = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using WebTree = Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using IIdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
    /// <summary>
    /// Session and Mapper come from the Repository base, which receives them from this class's
    /// constructor.
    /// </summary>
    public class SearchTreeRepository : Repository, ISearchTreeDataService
    {
        public ILogger<SearchTreeRepository> Logger { get; }

        /// <summary>
        /// One helper per repository instance; its type arguments are the mapped node type, the
        /// tree options type and the source node type it enumerates.
        /// </summary>
        private TreePaginationHelper<ClassificationTreeNode, Welletec.Polynom.Web.Api.Data.Tree.ClassificationTreeOptions, ITreeNode> _paginationHelper;

        public SearchTreeRepository(
            ILogger<SearchTreeRepository> logger,
            IPolynomApiMapper mapper,
            ISession session)
            : base(mapper, session)
        {
            Logger = logger;
            _paginationHelper = new TreePaginationHelper<ClassificationTreeNode, Welletec.Polynom.Web.Api.Data.Tree.ClassificationTreeOptions, ITreeNode>();
        }

        /// <summary>
        /// Resolves the scope to search, runs the search inside it, and builds a classification
        /// tree over the single result scope. A given search area is looked up by an identifier
        /// made from its ObjectId and TypeId, and a missing object raises DataNotFoundException; a
        /// null area falls back to object 1 of type AllStandardReferences.
        /// </summary>
        public IScopeClassificationTree GetSearchResultTree(IdentifiableObject requestSearchArea, ComplexCondition requestCondition, AblePropertyValues values)
        {
            IPropertyOwnerScope ownerScope;
            if (requestSearchArea != null)
            {
                ownerScope = Session.Objects.Get<IPropertyOwnerScope>(PolynomApiExtensions.CreateIdentifier(requestSearchArea.ObjectId, requestSearchArea.TypeId)) ??
                         throw DataNotFoundException.PropertyOwnerScope();
            }
            else
            {
                ownerScope = Session.Objects.Get<IPropertyOwnerScope>(PolynomApiExtensions.CreateIdentifier(1, ObjectType.AllStandardReferences));
            }

            // The search returns a property owner scope of its own, so the tree is built from a
            // one-element list holding it.
            var result = SearchConditionsHelper.GetSearchResult(Session, ownerScope, requestCondition, values);
            var searchResult = new List<IPropertyOwnerScope> { result };

            // Reads the options stored by the most recent interface call, or the default Show
            // flags (elements, document catalog, documents, viewpoint catalog, viewpoints) if none
            // has run yet.
            var options = _treeOptions;
            return Session.Objects.CreateScopeClassificationTree(searchResult, options);
        }

        /// <summary>
        /// Maps one source node and marks whether it matches the filter. Count and Leaf are
        /// overwritten only when the node has children; otherwise the mapped values stand.
        /// FilterConditionApply is only ever set to true here, never cleared. Example: filter
        /// "pump" with Name|Code, a node named "Valve" whose code is "PUMP-01" matches on code,
        /// because every comparison ignores case under the invariant culture.
        /// </summary>
        private ClassificationTreeNode MapNode(ITreeNode treeNode, string filterString, TreeFilterOptions filterOptions = TreeFilterOptions.Name)
        {
            var node = Mapper.Map<ITreeNode, ClassificationTreeNode>(treeNode);
            if (treeNode.Children.Any())
            {
                node.Count = treeNode.Children.Count;
                node.Leaf = false;
            }

            node.IconCode = Mapper.MapIconCode(treeNode);

            if (!string.IsNullOrEmpty(filterString))
            {
                // The name is tested whenever a filter string is given, even if filterOptions
                // lacks the Name flag.
                if (node.Name != null && node.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    node.FilterConditionApply = true;
                }

                if (filterOptions.HasFlag(TreeFilterOptions.Description))
                {
                    // The RTF description is reduced to plain text before matching, so formatting
                    // markup cannot produce a hit; objects without a description give null and are
                    // skipped.
                    var description = (treeNode.NodeObject as IAbleToHaveRtfDescription)?.Description.ToPlainText();
                    if (description != null && description.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                    {
                        node.FilterConditionApply = true;
                    }
                }

                if (filterOptions.HasFlag(TreeFilterOptions.Code))
                {
                    // Only objects that expose a code can match this way; for all others code is
                    // null.
                    var code = (treeNode.NodeObject as ICodeableApiObject)?.Code;
                    if (code != null && code.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                    {
                        node.FilterConditionApply = true;
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Callback for the pagination helper: maps the enumerator's current node, appends it, and
        /// advances endIndex by one so the helper can count what was added. It reads Current
        /// without calling MoveNext, so the caller must already have positioned the enumerator on a
        /// valid element.
        /// </summary>
        public void ProcessSearchResultTreeNode(
            IEnumerator<ITreeNode> enumerator,
            List<ClassificationTreeNode> mappedNodes,
            string filterString,
            TreeFilterOptions filterOptions,
            ref int endIndex
        ) {
            var treeNode = enumerator.Current;
            var node = MapNode(treeNode, filterString, filterOptions);
            mappedNodes.Add(node);
            endIndex++;
        }

        /// <summary>
        /// Runs the synchronous helper on the thread pool for the top level of the result tree: it
        /// passes no node object and a trailing true. The token only stops the task from starting;
        /// it is not checked once the helper runs.
        /// </summary>
        public async Task<PaginatedList<ClassificationTreeNode>> GetSearchResultAsync(IdentifiableObject requestSearchArea, ComplexCondition requestCondition, AblePropertyValues values, int pageNumber, int pageSize, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Name, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() => {
                return _paginationHelper.ProcessRequestResultTree(
                    Session, null, requestSearchArea, requestCondition,
                    values, pageNumber, pageSize, filterString,
                    filterOptions, GetSearchResultTree, ProcessSearchResultTreeNode, true);
            }, cancellationToken);
        }

        /// <summary>
        /// Same as the root request, but passes the expanded node so the helper pages through that
        /// node's children, and leaves the helper's last argument at its default.
        /// </summary>
        public async Task<PaginatedList<ClassificationTreeNode>> GetSearchResultNodeChildrenAsync(IdentifiableObject nodeObject, IdentifiableObject requestSearchArea, ComplexCondition requestCondition, AblePropertyValues values, int pageNumber, int pageSize, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Name, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                return _paginationHelper.ProcessRequestResultTree(
                    Session, nodeObject, requestSearchArea, requestCondition,
                    values, pageNumber, pageSize, filterString,
                    filterOptions, GetSearchResultTree, ProcessSearchResultTreeNode);
            }, cancellationToken);
        }

        /// <summary>
        /// Builds a search equivalent to "elements compatible with elementId through this link
        /// definition end" and pages it like a root search. The scope is object 1 of
        /// AllStandardReferences, the property values are empty, and there is a single enabled
        /// condition.
        /// </summary>
        public async Task<PaginatedList<ClassificationTreeNode>> GetCompabilityElementsAsync(int elementId, int linkDefinitionEndId, int pageNumber,
            int pageSize, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Name, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() => {
                var ownerScope = new IdentifiableObject()
                {
                    ObjectId = 1,
                    TypeId = (IdentifiableObjectType)(int)ObjectType.AllStandardReferences
                };
                var complexCondition = new ComplexCondition();
                complexCondition.Conditions = new List<Condition>();
                var condition = new Condition
                {
                    Enabled = true,
                    CompatibilityConditionForElement = new CompatibilityConditionForElement()
                    {
                        ElementId = elementId,
                        LinkDefinitionEnd = new IdentifiableObject()
                        {
                            ObjectId = linkDefinitionEndId,
                            TypeId = IdentifiableObjectType.LinkDefinitionEnd
                        },
                        EnabledComparingConditionDefinitions = SearchConditionsHelper.AllComparingConditionDefinitions(Session, linkDefinitionEndId)
                    }
                };
                complexCondition.Conditions.Add(condition);
                return _paginationHelper.ProcessRequestResultTree(
                    Session, null, ownerScope, complexCondition,
                    new AblePropertyValues(), pageNumber, pageSize, filterString,
                    filterOptions, GetSearchResultTree, ProcessSearchResultTreeNode, true);
            }, cancellationToken);
        }

        /// <summary>
        /// Rebuilds the same scope and compatibility condition as GetCompabilityElementsAsync, so
        /// the children of a node are computed from the same search that produced that node.
        /// </summary>
        public async Task<PaginatedList<ClassificationTreeNode>> GetCompabilityElementsNodeChildrenAsync(IdentifiableObject nodeObject, int elementId, int linkDefinitionEndId, int pageNumber,
            int pageSize, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Name, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                var ownerScope = new IdentifiableObject()
                {
                    ObjectId = 1,
                    TypeId = (IdentifiableObjectType)(int)ObjectType.AllStandardReferences
                };
                var complexCondition = new ComplexCondition();
                complexCondition.Conditions = new List<Condition>();
                var condition = new Condition
                {
                    Enabled = true,
                    CompatibilityConditionForElement = new CompatibilityConditionForElement()
                    {
                        ElementId = elementId,
                        LinkDefinitionEnd = new IdentifiableObject()
                        {
                            ObjectId = linkDefinitionEndId,
                            TypeId = IdentifiableObjectType.LinkDefinitionEnd
                        },
                        EnabledComparingConditionDefinitions = SearchConditionsHelper.AllComparingConditionDefinitions(Session, linkDefinitionEndId)
                    }
                };
                complexCondition.Conditions.Add(condition);
                return _paginationHelper.ProcessRequestResultTree(
                    Session, nodeObject, ownerScope, complexCondition,
                    new AblePropertyValues(), pageNumber, pageSize, filterString,
                    filterOptions, GetSearchResultTree, ProcessSearchResultTreeNode);
            }, cancellationToken);
        }

        /// <summary>
        /// Настройки дерева результатов: the options of the last request (the tree delegate takes none).
        /// </summary>
        private Welletec.Polynom.Api.ClassificationTreeOptions _treeOptions = Welletec.Polynom.Api.ClassificationTreeOptions.ShowElements
            | Welletec.Polynom.Api.ClassificationTreeOptions.ShowDocumentCatalog | Welletec.Polynom.Api.ClassificationTreeOptions.ShowDocuments
            | Welletec.Polynom.Api.ClassificationTreeOptions.ShowViewpointCatalog | Welletec.Polynom.Api.ClassificationTreeOptions.ShowViewpoints;

        /// <summary>
        /// Stores the requested tree options, converts the web scope, condition and values to the
        /// older models, and requests the root level with page number and page size of 0. The
        /// paginated result is then mapped to web tree nodes.
        /// </summary>
        async Task<IPaginatedList<WebTree.IApplicableTreeNode>> ISearchTreeDataService.GetSearchResultAsync(IIdentifiableObject ownerScope, IComplexConditionRequest condition, IAblePropertyValuesRequest values, WebEnums.ClassificationTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
        {
            // A direct numeric cast, so each flag in the web enum must share its bit value with
            // the matching flag in the API enum.
            _treeOptions = (Welletec.Polynom.Api.ClassificationTreeOptions)options;
            return (await GetSearchResultAsync(ownerScope.ToOld(), TicketModels.ToComplexCondition(condition), PropertyModels.ToOldValues(values), 0, 0, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<ClassificationTreeNode, WebTree.IApplicableTreeNode>();
        }

        /// <summary>
        /// Stores the options and converts the node and scope before delegating. It forwards the
        /// caller's page number and page size to the children query.
        /// </summary>
        async Task<IPaginatedList<WebTree.IApplicableTreeNode>> ISearchTreeDataService.GetSearchResultNodeChildrenAsync(IIdentifiableObject nodeObject, IIdentifiableObject ownerScope, IComplexConditionRequest condition, IAblePropertyValuesRequest values, int pageNumber, int pageSize, int startIndex, int endIndex, WebEnums.ClassificationTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
        {
            _treeOptions = (Welletec.Polynom.Api.ClassificationTreeOptions)options;
            return (await GetSearchResultNodeChildrenAsync(nodeObject.ToOld(), ownerScope.ToOld(), TicketModels.ToComplexCondition(condition), PropertyModels.ToOldValues(values), pageNumber, pageSize, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<ClassificationTreeNode, WebTree.IApplicableTreeNode>();
        }

        async Task<IPaginatedList<WebTree.IApplicableTreeNode>> ISearchTreeDataService.GetCompabilityElementsAsync(int elementId, int linkDefinitionEndId, WebEnums.ClassificationTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
        {
            // The options must be stored before the call below, because GetSearchResultTree reads
            // _treeOptions when the helper builds the tree.
            _treeOptions = (Welletec.Polynom.Api.ClassificationTreeOptions)options;
            return (await GetCompabilityElementsAsync(elementId, linkDefinitionEndId, 0, 0, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<ClassificationTreeNode, WebTree.IApplicableTreeNode>();
        }

        async Task<IPaginatedList<WebTree.IApplicableTreeNode>> ISearchTreeDataService.GetCompabilityElementsNodeChildrenAsync(IIdentifiableObject nodeObject, int elementId, int linkDefinitionEndId, int pageNumber, int pageSize, int startIndex, int endIndex, WebEnums.ClassificationTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
        {
            // Same order as the other interface methods: store the options, convert the node
            // object, delegate, then map the page to web nodes.
            _treeOptions = (Welletec.Polynom.Api.ClassificationTreeOptions)options;
            return (await GetCompabilityElementsNodeChildrenAsync(nodeObject.ToOld(), elementId, linkDefinitionEndId, pageNumber, pageSize, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<ClassificationTreeNode, WebTree.IApplicableTreeNode>();
        }
    }
}
