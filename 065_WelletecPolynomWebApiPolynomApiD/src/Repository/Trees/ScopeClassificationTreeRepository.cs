/*
 * Serves the scope classification tree built from a list of property owner scopes: as a root node,
 * as a single node found by object, as pages of a node's children, and as filter items that list
 * the scopes. GetScopes resolves scope identifiers from web requests and also stores them in
 * _scopes; the node lookup through the interface reads that stored list, so it depends on an
 * earlier request having set it. GetScopeClassificationTree is passed to the pagination helper as
 * the tree factory, and ProcessScopeClassificationTreeNode as the per-node callback, which drops
 * forbidden objects when the user views only applicable ones.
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
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Tree;
using Welletec.Polynom.Web.Api.Data.Responses.Tree;
using NewModels = Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using IIdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
    /// <summary>
    /// Репозиторий для работы с деревом "Классификация сферы свойств"
    /// </summary>
    public class ScopeClassificationTreeRepository : Repository, IScopeClassificationTreeDataService
    {
        /// <summary>
        /// Copy of the current user's ViewApplicableOnly option, read by the node callback; it is
        /// set at construction and read again before each children request.
        /// </summary>
        private bool _viewApplicableOnly;
        private TreePaginationHelper<ClassificationTreeNode, ClassificationTreeOptions, ITreeNode> _paginationHelper;

        /// <inheritdoc/>
        public ILogger<ScopeClassificationTreeRepository> Logger { get; }

        /// <inheritdoc/>
        public ScopeClassificationTreeRepository(ILogger<ScopeClassificationTreeRepository> logger, IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
            Logger = logger;
            _paginationHelper = new TreePaginationHelper<ClassificationTreeNode, ClassificationTreeOptions, ITreeNode>();

            // Dereferences the session's current user while the repository is built, so the
            // session needs a user with options at that point.
            _viewApplicableOnly = session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
        }

        /// <summary>
        /// Метод, создающий классификацию
        /// </summary>
        /// <param name="propertyOwnerScopes">Доступные сферы свойств</param>
        /// <param name="options">Опции классификатора (Представление)</param>
        public IScopeClassificationTree GetScopeClassificationTree(List<IdentifiableObject> propertyOwnerScopes, ClassificationTreeOptions options)
        {
            // Identifiers are resolved in order, and the first that does not resolve to an
            // IPropertyOwnerScope throws, so no tree is built from a partial list. An empty input
            // list reaches the session with no scopes.
            List<IPropertyOwnerScope> scopes = new List<IPropertyOwnerScope>();
            foreach (var propOwnerScope in propertyOwnerScopes)
            {
                var scope = Session.Objects.Get<IPropertyOwnerScope>(CreateIdentifier(propOwnerScope.ObjectId, propOwnerScope.TypeId));
                if (scope == null)
                {
                    throw DataNotFoundException.PropertyOwnerScope();
                }
                scopes.Add(scope);
            }
            return Session.Objects.CreateScopeClassificationTree(scopes, options);
        }

        /// <summary>
        /// Получить конечный элемент дерева
        /// </summary>
        /// <param name="currentItem">Ветка/лист дерева классификатора</param>
        /// <param name="filterString">Строка для фильтрации при помощи string.Contains</param>
        /// <param name="filterOptions">Опции для фильтрации при помощи string.Contains</param>
        /// <returns>Модель конечного элемента дерева</returns>
        private ClassificationTreeNode MapScopeClassificationTreeNode(ITreeNode currentItem, string filterString, TreeFilterOptions filterOptions = TreeFilterOptions.Name)
        {
            ClassificationTreeNode node = Mapper.Map<ITreeNode, ClassificationTreeNode>(currentItem);
            node.Leaf = currentItem.Children.Count == 0;
            // The icon code is taken from the mapper for every node, whether or not a filter is
            // given.
            node.IconCode = Mapper.MapIconCode(currentItem);
            if (!string.IsNullOrEmpty(filterString))
            {
                // The name is always tested, and description and code only when their flag is set;
                // this tree has no absolute-code check. Any match sets the flag and none clears
                // it.
                if (node.Name != null && node.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    node.FilterConditionApply = true;
                }
                if (filterOptions.HasFlag(TreeFilterOptions.Description) && currentItem.NodeObject is IAbleToHaveRtfDescription descriptionObj && descriptionObj.Description.ToPlainText() is { } nodeDescr && nodeDescr.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    node.FilterConditionApply = true;
                }
                if (filterOptions.HasFlag(TreeFilterOptions.Code) && currentItem.NodeObject is ICodeableApiObject codedObj && codedObj.Code is { } nodeCode && nodeCode.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    node.FilterConditionApply = true;
                }
            }
            return node;
        }
        
        /// <summary>
        /// Обработать конечный элемент дерева
        /// </summary>
        /// <param name="enumerator">Нумератор дерева</param>
        /// <param name="mappedNodes">Отображённые листья дерева</param>
        /// <param name="filterString">Строка для фильтрации при помощи string.Contains</param>
        /// <param name="filterOptions">Опции для фильтрации при помощи string.Contains</param>
        /// <param name="endIndex">Индекс конца обработки дерева</param>
        public void ProcessScopeClassificationTreeNode(IEnumerator<ITreeNode> enumerator, List<ClassificationTreeNode> mappedNodes, string filterString, TreeFilterOptions filterOptions, ref int endIndex)
        {
            // A node is kept unless all three hold: its object is an IApplicableApiObject, the
            // user views only applicable objects, and its applicability is Forbidden. With
            // ViewApplicableOnly true a Forbidden object is skipped; with it false the same object
            // is kept.
            if (enumerator.Current.NodeObject is not IApplicableApiObject obj || !_viewApplicableOnly || obj.Applicability != Applicability.Forbidden)
            {
                var treeListNode = enumerator.Current;
                var treeListMappedNode = MapScopeClassificationTreeNode(treeListNode, filterString, filterOptions);

                mappedNodes.Add(treeListMappedNode);
                // endIndex advances only for kept nodes, so it counts nodes added to mappedNodes
                // rather than nodes visited.
                endIndex++;
            }
        }

        /// <inheritdoc/>
        public async Task<ClassificationTreeNode> GetScopeClassificationTreeAsync(List<IdentifiableObject> scopes, string filterString, ClassificationTreeOptions options = ClassificationTreeOptions.ShowElements, TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            CancellationToken cancellationToken = default)
        {
            // The tree is ensured with an empty filter, but the root is mapped with filterString
            // and the default Name option, so only the root's name is tested. A tree without a
            // root node yields null, not an exception.
            return await Task.Run(() => _paginationHelper.EnsureListRootTree(scopes, string.Empty, filterOptions, options, new TreePaginationHelper<ClassificationTreeNode, ClassificationTreeOptions, ITreeNode>.GetListRootTree(GetScopeClassificationTree)).RootNode is { } rootNode ? MapScopeClassificationTreeNode(rootNode, filterString) : null, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<ClassificationTreeNode> GetScopeClassificationTreeNodeAsync(List<IdentifiableObject> scopes, int objectId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // The lookup tree always uses ShowElements, Name matching and an empty filter,
                // whatever settings the paging requests used.
                var tree = _paginationHelper.EnsureListRootTree(scopes, string.Empty, TreeFilterOptions.Name, ClassificationTreeOptions.ShowElements, new TreePaginationHelper<ClassificationTreeNode, ClassificationTreeOptions, ITreeNode>.GetListRootTree(GetScopeClassificationTree));
                IApiObject treeItem = Session.Objects.Get(CreateIdentifier(objectId, typeId));
                var nodesResult = tree.FindNodeRecursive(treeItem);

                ITreeNode? node = null;
                // A null result and an empty list both lead to the not-found exception; with
                // several matches the first is used.
                if (nodesResult?.Count > 0)
                {
                    node = nodesResult[0];
                }

                if (node == null)
                {
                    throw DataNotFoundException.TreeItem();
                }

                // A null filter means no filter checks run for the returned node.
                return MapScopeClassificationTreeNode(node, null);
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<PaginatedList<ClassificationTreeNode>?> GetScopeClassificationTreeNodeChildrenAsync(IdentifiableObject nodeObject, List<IdentifiableObject> scopes, int pageNumber, int pageSize, string filterString = "", ClassificationTreeOptions options = ClassificationTreeOptions.ShowElements, TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // Reading the option again on the worker thread means a change to the user's
                // setting since construction applies to this request.
                _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;

                return _paginationHelper.ProcessListRootTree(Session, scopes, nodeObject, pageNumber, pageSize, options, filterString, filterOptions, new TreePaginationHelper<ClassificationTreeNode, ClassificationTreeOptions, ITreeNode>.GetListRootTree(GetScopeClassificationTree), ProcessScopeClassificationTreeNode);
            }, cancellationToken);
        }

        /// <summary>
        /// Holds the list most recently resolved by GetScopes, including calls made from
        /// GetFilterItemsAsync, and is read by the interface node lookup; it starts empty.
        /// </summary>
        private List<IdentifiableObject> _scopes = [];

        /// <summary>
        /// The scopes of a request as the identifiers the tree is built from: a scope given by its location is
        /// located first.
        /// </summary>
        private List<IdentifiableObject> GetScopes(List<WebTree.IScopeData> scopes)
        {
            // A null scope list becomes an empty one. A scope with an identifier is converted
            // directly; otherwise its location is located through the session, a missing location
            // being treated as an empty string, and a failed lookup throws. The identifier is
            // built from the located object's id and its mapped object type.
            return _scopes = (scopes ?? []).Select(scope =>
            {
                if (scope.Identifier.HasValue && scope.Identifier.Value is { } identifier)
                {
                    return identifier.ToOld();
                }
                var located = Session.Objects.Locate(scope.Location.GetValueOrDefault(string.Empty)) ?? throw DataNotFoundException.PropertyOwnerScope();
                return IdentifiableObject.Create(located.ObjectId, Mapper.Map(located.ObjectType));
            }).ToList();
        }

        /// <summary>
        /// No filter string is passed and the other options keep their defaults, ShowElements and
        /// Name. A root node is turned into a page with ToPage; a null root gives an empty
        /// paginated list.
        /// </summary>
        async Task<IPaginatedList<WebTree.IClassificationTreeNode>> IScopeClassificationTreeDataService.GetScopeClassificationTreeAsync(IScopeClassificationTreeRequest request, CancellationToken cancellationToken)
            => (await GetScopeClassificationTreeAsync(GetScopes(request.Scopes), string.Empty, cancellationToken: cancellationToken)) is { } root
                ? ((WebTree.IClassificationTreeNode)root).ToPage()
                : new NewModels.PaginatedList<WebTree.IClassificationTreeNode>();

        /// <summary>
        /// The node is looked up in the tree of the scopes last paged (the request carries no scopes).
        /// </summary>
        async Task<WebTree.IClassificationTreeNode?> IScopeClassificationTreeDataService.GetScopeClassificationTreeNodeAsync(IScopeClassificationNodeRequest request, CancellationToken cancellationToken)
            => await GetScopeClassificationTreeNodeAsync(_scopes, request.NodeObject.ObjectId, (IdentifiableObjectType)(int)request.NodeObject.TypeId, cancellationToken);

        /// <summary>
        /// The request's index range becomes a page number and size through PageOf and SizeOf,
        /// while filter and options keep their defaults.
        /// </summary>
        async Task<IPaginatedList<WebTree.IClassificationTreeNode>> IScopeClassificationTreeDataService.GetScopeClassificationTreeNodeChildrenAsync(IScopeClassificationNodeChildrenRequest request, CancellationToken cancellationToken)
            => (await GetScopeClassificationTreeNodeChildrenAsync(request.ParentNodeObject.ToOld(), GetScopes(request.Scopes), PageOf(request.StartIndex, request.EndIndex), SizeOf(request.StartIndex, request.EndIndex), cancellationToken: cancellationToken))
                .ToWeb<ClassificationTreeNode, WebTree.IClassificationTreeNode>();

        /// <summary>
        /// The index range [startIndex, endIndex] as a page (an empty range: every child, unpaged).
        /// </summary>
        private static int SizeOf(int startIndex, int endIndex) => endIndex > startIndex ? endIndex - startIndex + 1 : 0;

        /// <summary>
        /// Worked numbers: start 0 and end 9 give size 10 and page 1, and start 10 and end 19 give
        /// page 10 / 10 + 1 = 2. The division truncates, so start 5 and end 14 also give page 1.
        /// When end is not greater than start, a single index such as 5..5 included, size and page
        /// are both 0.
        /// </summary>
        private static int PageOf(int startIndex, int endIndex) => SizeOf(startIndex, endIndex) is > 0 and var size ? startIndex / size + 1 : 0;

        /// <summary>
        /// The scopes as filter items, all selected: groups apart from elements and other owners.
        /// </summary>
        public Task<IGetFilterItemsResponse> GetFilterItemsAsync(IScopeClassificationFilterItemsRequest request, CancellationToken cancellationToken)
        {
            return Task.Run<IGetFilterItemsResponse>(() =>
            {
                var response = new GetFilterItemsResponse();
                // A null Scopes list produces a response with nothing added.
                foreach (var scope in request.Scopes ?? [])
                {
                    // Resolving one scope at a time through GetScopes leaves _scopes holding only
                    // the last scope processed here.
                    var identifier = GetScopes([scope])[0];
                    // A scope that does not resolve to a property owner throws, which aborts the
                    // whole response.
                    var owner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(identifier)) ?? throw DataNotFoundException.PropertyOwnerScope();
                    // The owner is mapped to the data classification object and then to the model
                    // one; owners that are IGroup go to Groups, and every other owner goes to
                    // Elements, in request order.
                    var item = new ClassificationTreeFilterItem
                    {
                        Scope = scope,
                        Instance = Mapper.Map<Welletec.Polynom.Web.Api.Data.Classification.ClassificationObject, Welletec.Polynom.Web.Api.Data.Models.Classification.ClassificationObject>(
                            Mapper.Map<IPropertyOwner, Welletec.Polynom.Web.Api.Data.Classification.ClassificationObject>(owner)),
                        Selected = true,
                    };
                    (owner is IGroup ? response.Groups : response.Elements).Add(item);
                }
                return response;
            }, cancellationToken);
        }
    }
}
