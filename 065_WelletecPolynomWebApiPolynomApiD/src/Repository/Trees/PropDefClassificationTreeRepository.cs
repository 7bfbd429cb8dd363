/*
 * Serves the property-definition classification tree as pages of mapped nodes or as a single node,
 * running the work inside Task.Run. GetPropDefClassificationTree builds the tree from the session
 * and is handed to the pagination helper as the tree factory. ProcessPropertyTreeNode is handed
 * over as the per-node callback that maps each visited node and advances the end index. MapNode
 * turns a tree node into a PropertyTreeNode, marking leaves, filter matches, system objects and
 * column icons. The explicit interface members convert web enums and identifiers to API ones, call
 * the public methods and convert the results back to web models.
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
using Welletec.Polynom.Web.Api.Data.Icons;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
    /// <summary>
    /// Репозиторий для работы с деревом "Свойства объекта (Определения свойств объекта)"
    /// </summary>
    public class PropDefClassificationTreeRepository : Repository, IPropDefClassificationTreeDataService
    {
        /// <summary>
        /// One pagination helper per repository instance; every paging and lookup method below goes
        /// through it, with GetPropDefClassificationTree as the tree factory.
        /// </summary>
        private TreePaginationHelper<PropertyTreeNode, PropDefClassificationTreeOptions, ITreeNode> _paginationHelper;
        public PropDefClassificationTreeRepository(ILogger<PropDefClassificationTreeRepository> logger, IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
            Logger = logger;
            _paginationHelper = new TreePaginationHelper<PropertyTreeNode, PropDefClassificationTreeOptions, ITreeNode>();
        }

        /// <inheritdoc/>
        public ILogger<PropDefClassificationTreeRepository> Logger { get; }

        /// <summary>
        /// Создать дерево "Свойства объекта"
        /// </summary>
        /// <param name="options">Опции для работы с деревом</param>
        public IPropDefClassificationTree GetPropDefClassificationTree(PropDefClassificationTreeOptions options)
        {
            return Session.Objects.CreatePropDefClassificationTree(options);
        }

        /// <summary>
        /// Получить конечный элемент дерева
        /// </summary>
        /// <param name="treeNode">Ветка/лист дерева классификатора</param>
        /// <param name="filterString">Строка для фильтрации при помощи string.Contains</param>
        /// <param name="filterOptions">Опции для фильтрации при помощи string.Contains</param>
        /// <returns>Модель конечного элемента дерева</returns>
        private PropertyTreeNode MapNode(ITreeNode treeNode, string filterString, TreeFilterOptions filterOptions = TreeFilterOptions.Name)
        {
            PropertyTreeNode node = Mapper.Map<ITreeNode, PropertyTreeNode>(treeNode);
            // A node counts as a leaf only when its source node has no children, so a branch whose
            // child list is empty is shown as a leaf.
            node.Leaf = treeNode.Children.Count == 0;
            // With a null or empty filter none of the checks run, and FilterConditionApply keeps
            // the value the mapper produced.
            if (!string.IsNullOrEmpty(filterString))
            {
                // The name is tested whatever the flags are, while description, code and absolute
                // code are tested only when their flag is set and the node object supports that
                // field. Matching is a case-insensitive substring search, so the filter "pres"
                // matches the name "Pressure"; any one match sets the flag and no check clears it.
                if (node.Name != null && node.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    node.FilterConditionApply = true;
                }
                // The description is matched after ToPlainText; a null plain-text result skips
                // this check.
                if (filterOptions.HasFlag(TreeFilterOptions.Description) && treeNode.NodeObject is IAbleToHaveRtfDescription descriptionObj && descriptionObj.Description.ToPlainText() is {} nodeDescr && nodeDescr.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    node.FilterConditionApply = true;
                }
                if (filterOptions.HasFlag(TreeFilterOptions.Code) && treeNode.NodeObject is ICodeableApiObject codedObj && codedObj.Code is { } nodeCode && nodeCode.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    node.FilterConditionApply = true;
                }
                if (filterOptions.HasFlag(TreeFilterOptions.AbsoluteCode) && treeNode.NodeObject is IAbsoluteCodeableApiObject absoluteCodedObj && absoluteCodedObj.AbsoluteCode is { } nodeAbsCode && nodeAbsCode.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    node.FilterConditionApply = true;
                }
            }
            // A node without an object is never a system object; otherwise only Permanent storage
            // marks it as one.
            node.IsSystemObject = treeNode.NodeObject is not null && treeNode.NodeObject.StorageType == ObjectStorageType.Permanent;

            // Only table property-definition columns get an icon here, chosen from the object type
            // of their property source's definition, cast to int for the lookup; other nodes keep
            // the icon code from the mapper.
            if (treeNode.NodeObject is ITablePropertyDefinitionColumn obj)
            {
                node.IconCode = IconTools.GetIconCode((int)obj.PropertySource.Definition.ObjectType);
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
        public void ProcessPropertyTreeNode(IEnumerator<ITreeNode> enumerator, List<PropertyTreeNode> mappedNodes, string filterString, TreeFilterOptions filterOptions, ref int endIndex)
        {
            // Reads only the enumerator's current node and never calls MoveNext, so the caller
            // positions the enumerator.
            var treeListNode = enumerator.Current;
            PropertyTreeNode treeListMappedNode = MapNode(treeListNode, filterString, filterOptions);

            mappedNodes.Add(treeListMappedNode);
            // Every visited node is added, so endIndex grows by exactly one per call and stays in
            // step with mappedNodes.
            endIndex++;
        }

        /// <inheritdoc/>
        public async Task<PaginatedList<PropertyTreeNode>> GetPropDefClassificationTreeAsync(int pageNumber, int pageSize, PropDefClassificationTreeOptions options = PropDefClassificationTreeOptions.None, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Name, CancellationToken cancellationToken = default)
        {
            // Differs from the children method only in passing null instead of a parent object.
            // The token only stops the task if it is cancelled before the task starts; the
            // synchronous paging itself never receives it.
            return await Task.Run(() => _paginationHelper.ProcessTree(Session, null, pageNumber, pageSize, options, filterString, filterOptions, new TreePaginationHelper<PropertyTreeNode, PropDefClassificationTreeOptions, ITreeNode>.GetTree(GetPropDefClassificationTree), ProcessPropertyTreeNode), cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<PaginatedList<PropertyTreeNode>> GetPropDefClassificationTreeNodeChildrenAsync(IdentifiableObject nodeObject, int pageNumber, int pageSize, PropDefClassificationTreeOptions options = PropDefClassificationTreeOptions.None, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Name, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() => _paginationHelper.ProcessTree(Session, nodeObject, pageNumber, pageSize, options, filterString, filterOptions, new TreePaginationHelper<PropertyTreeNode, PropDefClassificationTreeOptions, ITreeNode>.GetTree(GetPropDefClassificationTree), ProcessPropertyTreeNode), cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<PropertyTreeNode> GetPropDefClassificationTreeNodeAsync(int objectId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // The tree is obtained with an empty filter, Name matching and no options,
                // whatever options the paging calls used, and the lookup below runs against this
                // tree.
                var tree = _paginationHelper.EnsureTree(string.Empty, TreeFilterOptions.Name, PropDefClassificationTreeOptions.None, new TreePaginationHelper<PropertyTreeNode, PropDefClassificationTreeOptions, ITreeNode>.GetTree(GetPropDefClassificationTree));
                IApiObject treeItem = Session.Objects.Get(CreateIdentifier(objectId, typeId));
                var nodesResult = tree.FindNodeRecursive(treeItem);

                ITreeNode? node = null;
                // A null result and an empty list both fall through to the not-found exception;
                // with several matches the first is used.
                if (nodesResult?.Count > 0)
                {
                    node = nodesResult[0];
                }

                if (node == null)
                {
                    throw DataNotFoundException.TreeItem();
                }

                // Mapped with a null filter, so no filter checks run and this call does not set
                // FilterConditionApply.
                return MapNode(node, null);
            }, cancellationToken);
        }

        /// <summary>
        /// The web options enum is cast directly to the API enum, so both must keep the same
        /// underlying values; the filter options go through ToApi instead.
        /// </summary>
        async Task<IPaginatedList<WebTree.IPropertyTreeNode>> IPropDefClassificationTreeDataService.GetPropDefClassificationTreeAsync(int pageNumber, int pageSize, WebEnums.PropDefClassificationTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetPropDefClassificationTreeAsync(pageNumber, pageSize, (PropDefClassificationTreeOptions)options, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<PropertyTreeNode, WebTree.IPropertyTreeNode>();

        /// <summary>
        /// The type id is converted through its int value, which relies on both enums sharing
        /// numeric values; the PropertyTreeNode result is returned directly as the web interface.
        /// </summary>
        async Task<WebTree.IPropertyTreeNode> IPropDefClassificationTreeDataService.GetPropDefClassificationTreeNodeAsync(int objectId, WebEnums.IdentifiableObjectType typeId, CancellationToken cancellationToken)
            => await GetPropDefClassificationTreeNodeAsync(objectId, (IdentifiableObjectType)(int)typeId, cancellationToken);

        /// <summary>
        /// The parent identifier is converted with ToOld before its children are paged.
        /// </summary>
        async Task<IPaginatedList<WebTree.IPropertyTreeNode>> IPropDefClassificationTreeDataService.GetPropDefClassificationTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, WebEnums.PropDefClassificationTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetPropDefClassificationTreeNodeChildrenAsync(nodeObject.ToOld(), pageNumber, pageSize, (PropDefClassificationTreeOptions)options, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<PropertyTreeNode, WebTree.IPropertyTreeNode>();
    }
}
