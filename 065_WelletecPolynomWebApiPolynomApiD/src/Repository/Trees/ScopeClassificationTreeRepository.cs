using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
    /// <summary>
    /// Репозиторий для работы с деревом "Классификация сферы свойств"
    /// </summary>
    public class ScopeClassificationTreeRepository : Repository<TreeNode>, IScopeClassificationTreeRepository
    {
        /// <summary>
        /// Read once at construction and read again before each children request, so a change to
        /// the user's options takes effect on the next page without a new repository.
        /// </summary>
        private bool _viewApplicableOnly;
        private TreePaginationHelper<LinkScopeElementTreeNode, ClassificationTreeOptions, ITreeNode> _paginationHelper;

        /// <inheritdoc/>
        public ILogger<ScopeClassificationTreeRepository> Logger { get; }

        /// <inheritdoc/>
        public ScopeClassificationTreeRepository(ILogger<ScopeClassificationTreeRepository> logger, IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
            Logger = logger;
            _paginationHelper = new TreePaginationHelper<LinkScopeElementTreeNode, ClassificationTreeOptions, ITreeNode>();

            // Requires the session to already have a current user; a null user or options fails
            // here.
            _viewApplicableOnly = session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
        }

        /// <summary>
        /// Метод, создающий классификацию
        /// </summary>
        /// <param name="propertyOwnerScopes">Доступные сферы свойств</param>
        /// <param name="options">Опции классификатора (Представление)</param>
        public IScopeClassificationTree GetScopeClassificationTree(List<IdentifiableObject> propertyOwnerScopes, ClassificationTreeOptions options)
        {
            List<IPropertyOwnerScope> scopes = new List<IPropertyOwnerScope>();
            foreach (var propOwnerScope in propertyOwnerScopes)
            {
                // Every requested scope must exist; a single missing one fails the whole tree with
                // a not-found error instead of being skipped.
                var scope = Session.Objects.Get<IPropertyOwnerScope>(CreateIdentifier(propOwnerScope.ObjectId, propOwnerScope.TypeId));
                if (scope == null)
                {
                    throw DataNotFoundException.PropertyOwnerScope();
                }
                scopes.Add(scope);
            }
            // An empty scope list is passed on as an empty list; what tree that yields depends on
            // CreateScopeClassificationTree.
            return Session.Objects.CreateScopeClassificationTree(scopes, options);
        }

        /// <summary>
        /// Получить конечный элемент дерева
        /// </summary>
        /// <param name="currentItem">Ветка/лист дерева классификатора</param>
        /// <param name="filterString">Строка для фильтрации при помощи string.Contains</param>
        /// <param name="filterOptions">Опции для фильтрации при помощи string.Contains</param>
        /// <returns>Модель конечного элемента дерева</returns>
        private LinkScopeElementTreeNode MapScopeClassificationTreeNode(ITreeNode currentItem, string filterString, TreeFilterOptions filterOptions = TreeFilterOptions.Name)
        {
            LinkScopeElementTreeNode node = Mapper.Map<ITreeNode, LinkScopeElementTreeNode>(currentItem);
            node.Leaf = currentItem.Children.Count == 0;
            // Icons for every node come from the mapper, unlike the property-definition tree,
            // which sets icons only for table columns.
            node.IconCode = Mapper.MapIconCode(currentItem);
            if (!string.IsNullOrEmpty(filterString))
            {
                if (node.Name != null && node.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    node.FilterConditionApply = true;
                }
                if (filterOptions.HasFlag(TreeFilterOptions.Description) && currentItem.NodeObject is IAbleToHaveDescription descriptionObj && descriptionObj.Description.ToPlainText() is { } nodeDescr && nodeDescr.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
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
        public void ProcessScopeClassificationTreeNode(IEnumerator<ITreeNode> enumerator, List<LinkScopeElementTreeNode> mappedNodes, string filterString, TreeFilterOptions filterOptions, ref int endIndex)
        {
            // A node is skipped only when all three hold: it has applicability, the user views
            // applicable items only, and its applicability is None. Skipped nodes are not added
            // and do not advance endIndex, so a page still fills to pageSize with visible nodes.
            if (enumerator.Current.NodeObject is not IApplicableApiObject obj || !_viewApplicableOnly || obj.Applicability != Applicability.None)
            {
                var treeListNode = enumerator.Current;
                var treeListMappedNode = MapScopeClassificationTreeNode(treeListNode, filterString, filterOptions);

                mappedNodes.Add(treeListMappedNode);
                endIndex++;
            }
        }

        /// <inheritdoc/>
        public async Task<LinkScopeElementTreeNode> GetScopeClassificationTreeAsync(List<IdentifiableObject> scopes, string filterString, ClassificationTreeOptions options = ClassificationTreeOptions.IsGroup | ClassificationTreeOptions.IncludeOwnProperties | ClassificationTreeOptions.IncludeInheritedProperties, TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            CancellationToken cancellationToken = default)
        {
            // The tree is built without a filter, and filterString only sets the root's match
            // flag. filterOptions is used both for building and when the default Name is passed
            // for mapping, so the root's description and code are not searched. A tree without a
            // root gives null.
            return await Task.Run(() => _paginationHelper.EnsureListRootTree(scopes, string.Empty, filterOptions, options, new TreePaginationHelper<LinkScopeElementTreeNode, ClassificationTreeOptions, ITreeNode>.GetListRootTree(GetScopeClassificationTree)).RootNode is { } rootNode ? MapScopeClassificationTreeNode(rootNode, filterString) : null, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<LinkScopeElementTreeNode> GetScopeClassificationTreeNodeAsync(List<IdentifiableObject> scopes, int objectId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // Uses the same default options as the children request, so a node lookup and
                // paging both see the same tree shape.
                var tree = _paginationHelper.EnsureListRootTree(scopes, string.Empty, TreeFilterOptions.Name, ClassificationTreeOptions.IsGroup | ClassificationTreeOptions.IncludeOwnProperties | ClassificationTreeOptions.IncludeInheritedProperties, new TreePaginationHelper<LinkScopeElementTreeNode, ClassificationTreeOptions, ITreeNode>.GetListRootTree(GetScopeClassificationTree));
                IApiObject treeItem = Session.Objects.Get(CreateIdentifier(objectId, typeId));
                var nodesResult = tree.FindNodeRecursive(treeItem);

                ITreeNode? node = null;
                if (nodesResult?.Count > 0)
                {
                    node = nodesResult[0];
                }

                if (node == null)
                {
                    throw DataNotFoundException.TreeItem();
                }

                // A null filter leaves the match flag unset for a single looked-up node.
                return MapScopeClassificationTreeNode(node, null);
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<PaginatedList<LinkScopeElementTreeNode>?> GetScopeClassificationTreeNodeChildrenAsync(IdentifiableObject nodeObject, List<IdentifiableObject> scopes, int pageNumber, int pageSize, string filterString = "", ClassificationTreeOptions options = ClassificationTreeOptions.IsGroup | ClassificationTreeOptions.IncludeOwnProperties | ClassificationTreeOptions.IncludeInheritedProperties, TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // Must run before paging, because ProcessScopeClassificationTreeNode reads this
                // field for every node on the page.
                _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;

                return _paginationHelper.ProcessListRootTree(Session, scopes, nodeObject, pageNumber, pageSize, options, filterString, filterOptions, new TreePaginationHelper<LinkScopeElementTreeNode, ClassificationTreeOptions, ITreeNode>.GetListRootTree(GetScopeClassificationTree), ProcessScopeClassificationTreeNode);
            }, cancellationToken);
        }
    }
}
