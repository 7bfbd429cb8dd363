/*
 * Serves the measure classification tree to the web layer as paged lists of nodes and as a lookup
 * of a single node. Each call builds a tree object from the session. The call runs inside
 * Task.Run, where a shared TreePaginationHelper walks the tree. The helper receives
 * GetMeasureClassificationTree as the tree source and ProcessMeasureTreeNode as the per-node
 * callback, and that callback turns API nodes into MeasureTreeNode through MapNode. The explicit
 * interface members at the end convert web enums and identifiers to API types on the way in and
 * convert results back with ToWeb.
 */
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
using Welletec.Polynom.Web.Exceptions;

using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
    /// <summary>
    /// Репозиторий дерева классификации мер.
    /// </summary>
    public class MeasureTreeRepository : Repository, IMeasureTreeDataService
    {
        /// <summary>
        /// One helper instance per repository, used by the paged requests and by the single-node
        /// lookup alike.
        /// </summary>
        private TreePaginationHelper<MeasureTreeNode, Enum, ITreeNode> _paginationHelper;

        /// <summary>
        /// Инициализирует новый экземпляр класса <c>MeasureTreeRepository</c>.
        /// </summary>
        /// <param name="logger">Экземпляр логгера.</param>
        /// <param name="mapper">Экземпляр преобразователя.</param>
        /// <param name="session">Экземпляр программного интерфейса <see cref="ISession"/>.</param>
        public MeasureTreeRepository(ILogger<MeasureTreeRepository> logger, IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
            Logger = logger;
            _paginationHelper = new TreePaginationHelper<MeasureTreeNode, Enum, ITreeNode>();
        }

        /// <summary>
        /// Свойство - логгер.
        /// </summary>
        public ILogger<MeasureTreeRepository> Logger { get; }

        /// <summary>
        /// Возвращает экземпляр API-класса <see cref="IMeasureClassificationTree"/> для последующего доступа к элементам ДКМ.
        /// </summary>
        /// <returns>
        /// Экземпляр класса <see cref="IMeasureClassificationTree"/>.
        /// </returns>
        public IMeasureClassificationTree GetMeasureClassificationTree()
        {
            // A new tree object is created from the session on every call; the helper invokes this
            // method through a delegate instead of holding a tree itself.
            return Session.Objects.CreateMeasureClassificationTree();
        }

        /// <summary>
        /// The node is mapped first, then given leaf, filter, icon, system and basic-unit flags.
        /// With filter "kg" and options Name|Code, a node named "Mass" whose code is "KG" matches
        /// case-insensitively on the code, so FilterConditionApply becomes true. The name is
        /// checked whenever a filter string is given, whatever the options say. A match only ever
        /// sets the flag to true, and a null or empty filter leaves the mapper's value untouched.
        /// </summary>
        private MeasureTreeNode MapNode(ITreeNode treeNode, string filterString, TreeFilterOptions filterOptions = TreeFilterOptions.Name)
        {
            var resultNode = Mapper.Map<ITreeNode, MeasureTreeNode>(treeNode);
            // Leaf comes from the source node's child count, not from anything the mapper
            // produced.
            resultNode.Leaf = treeNode.Children.Count == 0;
            if (!string.IsNullOrEmpty(filterString))
            {
                if (resultNode.Name != null && resultNode.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    resultNode.FilterConditionApply = true;
                }

                // The pattern match skips nodes whose object has no RTF description or whose plain
                // text is null, so they never match on description.
                if (filterOptions.HasFlag(TreeFilterOptions.Description) &&
                    (treeNode.NodeObject as IAbleToHaveRtfDescription)?.Description.ToPlainText() is { } description &&
                    description.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    resultNode.FilterConditionApply = true;
                }

                // Nodes whose object is not codeable, or whose code is null, are skipped for the
                // code check.
                if (filterOptions.HasFlag(TreeFilterOptions.Code) &&
                    (treeNode.NodeObject as ICodeableApiObject)?.Code is { } code &&
                    code.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    resultNode.FilterConditionApply = true;
                }
            }

            resultNode.IconCode = Mapper.MapIconCode(treeNode);
            // A null NodeObject compares as not Permanent, so such nodes are reported as
            // non-system.
            resultNode.IsSystemObject = treeNode.NodeObject?.StorageType == ObjectStorageType.Permanent;

            // Only measure units set this flag; every other node keeps the value the mapper gave
            // it.
            if (treeNode.NodeObject is IMeasureUnit measureUnit)
            {
                resultNode.IsBasicMeasureUnit = measureUnit.IsBasic;
            }

            return resultNode;
        }

        /// <summary>
        /// Обработать элемент дерева мер.
        /// </summary>
        /// <param name="enumerator">Итератор текущего перечнисителя.</param>
        /// <param name="mappedNodes">Выходной список отфильтрованных узлов.</param>
        /// <param name="filterString">Строка для фильтра.</param>
        /// <param name="filterOptions">Опции фильтрации.</param>
        public void ProcessMeasureTreeNode(IEnumerator<ITreeNode> enumerator, List<MeasureTreeNode> mappedNodes, string filterString, TreeFilterOptions filterOptions, ref int endIndex)
        {
            // Reads Current without moving the enumerator, so the helper must already have
            // advanced it onto a valid item. endIndex is passed by reference and grows by one for
            // each node added, which keeps it in step with mappedNodes.
            var item = enumerator.Current;
            var mappedItem = MapNode(item, filterString, filterOptions);
            mappedNodes.Add(mappedItem);
            endIndex++;
        }

        /// <summary>
        /// Асинхронно возвращает элементы класса <c>MeasureTreeNode</c>, представляющие собой часть ДКМ.
        /// </summary>
        /// <param name="pageNumber">Номер страницы.</param>
        /// <param name="pageSize">Размер страницы.</param>
        /// <param name="filterString">Строка для фильтра.</param>
        /// <param name="filterOptions">Опции фильтрации.</param>
        /// <param name="cancellationToken">Объект для возможности прерывания.</param>
        /// <returns>Задача, содержащая элементов класса <c>MeasureTreeNode</c>.</returns>
        public async Task<PaginatedList<MeasureTreeNode>> GetMeasureClassificationTreeAsync(int pageNumber, int pageSize, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Name, CancellationToken cancellationToken = default)
        {
            // The tree walk is synchronous, so it runs on a pool thread. The token only stops the
            // work if it is cancelled before the task starts.
            return await Task.Run(() =>
            {
                // Passing null in place of a parent object is the only difference from the
                // children request below.
                return _paginationHelper.ProcessTree(
                    Session,
                    null,
                    pageNumber,
                    pageSize,
                    filterString,
                    filterOptions,
                    new TreePaginationHelper<MeasureTreeNode, Enum, ITreeNode>.GetMeasureTree(GetMeasureClassificationTree),
                    new TreePaginationHelper<MeasureTreeNode, Enum, ITreeNode>.ProcessTreeNode(ProcessMeasureTreeNode));
            }, cancellationToken);
        }

        /// <summary>
        /// Асинхронно возвращает элементов класса <c>MeasureTreeNode</c> в системном дереве классификации мер дочерние относительно указанного родительского.
        /// </summary>
        /// <param name="nodeObject"><![CDATA[Родительский]]> объект.</param>
        /// <param name="pageNumber">Номер страницы.</param>
        /// <param name="pageSize">Размер страницы.</param>
        /// <param name="filterString">Строка для фильтра.</param>
        /// <param name="filterOptions">Опции фильтрации.</param>
        /// <param name="cancellationToken">Объект для возможности прерывания.</param>
        /// <returns>Задача, содержащая элементов класса <c>MeasureTreeNode</c>.</returns>
        public async Task<PaginatedList<MeasureTreeNode>> GetMeasureClassificationTreeNodeChildrenAsync(IdentifiableObject nodeObject, int pageNumber, int pageSize, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Name, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // The parent object given by the caller takes the place of null here; the rest of
                // the pagination setup is identical.
                return _paginationHelper.ProcessTree(
                    Session,
                    nodeObject,
                    pageNumber,
                    pageSize,
                    filterString,
                    filterOptions,
                    new TreePaginationHelper<MeasureTreeNode, Enum, ITreeNode>.GetMeasureTree(GetMeasureClassificationTree),
                    new TreePaginationHelper<MeasureTreeNode, Enum, ITreeNode>.ProcessTreeNode(ProcessMeasureTreeNode));
            }, cancellationToken);
        }

        /// <summary>
        /// Асинхронно возвращает элементов класса <c>MeasureTreeNode</c> в дереве классификации мер - единственный узел по типу и идентификатору.
        /// </summary>
        /// <param name="objectId">Идентификатор.</param>
        /// <param name="typeId">Тип.</param>
        /// <param name="cancellationToken">Объект для возможности прерывания.</param>
        /// <returns>Задача, содержащая элементов класса <c>MeasureTreeNode</c>.</returns>
        public async Task<MeasureTreeNode> GetMeasureClassificationTreeNodeAsync(int objectId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // The tree is obtained with an empty filter and the default Name option, so a
                // filter never narrows the lookup.
                var measuresTree = _paginationHelper.EnsureTree(string.Empty, TreeFilterOptions.Name, new TreePaginationHelper<MeasureTreeNode, Enum, ITreeNode>.GetMeasureTree(GetMeasureClassificationTree));
                var apiObject = Session.Objects.Get(CreateIdentifier(objectId, typeId));
                // The search may return several nodes; only the first one is used.
                var targetNodeResult = measuresTree.FindNodeRecursive(apiObject);
                ITreeNode targetNode = null;
                // A null result and an empty result both leave targetNode null and end in
                // DataNotFoundException.
                if (targetNodeResult != null && targetNodeResult.Count > 0)
                {
                    targetNode = targetNodeResult[0];
                }

                if (targetNode == null)
                {
                    throw DataNotFoundException.TreeItem();
                }

                // A null filter skips all filter checks, so FilterConditionApply keeps the
                // mapper's value.
                return this.MapNode(targetNode, null);

            }, cancellationToken);
        }

        /// <summary>
        /// Web filter options are converted with ToApi, and the paged result is converted back to
        /// web node interfaces.
        /// </summary>
        async Task<IPaginatedList<WebTree.IMeasureTreeNode>> IMeasureTreeDataService.GetMeasureClassificationTreeAsync(int pageNumber, int pageSize, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetMeasureClassificationTreeAsync(pageNumber, pageSize, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<MeasureTreeNode, WebTree.IMeasureTreeNode>();

        async Task<IPaginatedList<WebTree.IMeasureTreeNode>> IMeasureTreeDataService.GetMeasureClassificationTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetMeasureClassificationTreeNodeChildrenAsync(nodeObject.ToOld(), pageNumber, pageSize, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<MeasureTreeNode, WebTree.IMeasureTreeNode>();

        /// <summary>
        /// The web type enum is cast to the API enum through its integer value, which only works
        /// while both enums use the same numbers.
        /// </summary>
        async Task<WebTree.IMeasureTreeNode> IMeasureTreeDataService.GetMeasureClassificationTreeNodeAsync(int objectId, WebEnums.IdentifiableObjectType typeId, CancellationToken cancellationToken)
            => await GetMeasureClassificationTreeNodeAsync(objectId, (IdentifiableObjectType)(int)typeId, cancellationToken);
    }
}
