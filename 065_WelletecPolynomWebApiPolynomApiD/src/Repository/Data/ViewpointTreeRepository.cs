/*
 * Pages through the children of one node of a viewpoint classification tree, returning only
 * viewpoint groups, viewpoints and viewpoint catalogs as tree nodes. The repository keeps state
 * between calls: one lazily created tree, the last filter, the last node and page number, and the
 * child enumerator. A request for the next page of the same node with the same filter continues
 * from that enumerator instead of searching the tree again, so that path works only when one
 * instance serves consecutive calls. The explicit interface member converts identifiers and
 * results between web and old models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees;
using ClassificationTreeNode = Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees.ClassificationTreeNode;
using IClassificationTreeNode = Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView.IClassificationTreeNode;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IPaginatedList = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IPaginatedList<Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView.IClassificationTreeNode>;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>Дерево точек зрения.</summary>
    public class ViewpointTreeRepository : Repository,
        IViewpointTreeDataService
    {
        /// <summary>
        /// Call state shared across requests: the filter applied to the tree, the lazily built
        /// tree, the last page served, the node it belonged to, and the enumerator positioned
        /// inside that node's children.
        /// </summary>
        private string _filterString = string.Empty;
        private IClassificationTree _classificationTree;
        private int _pageNumber;
        private IdentifiableObject _nodeObject;
        private IEnumerator<ITreeNode> _nodeEnumerator;

        public ViewpointTreeRepository(ILogger<ViewpointTreeRepository> logger, IPolynomApiMapper mapper, ISession session)
            : base(mapper, session)
        {
        }

        /// <summary>Проверка дерева классификации.</summary>
        /// <param name="filterString">Фильтр для строки.</param>
        private void EnsureClassificationTreeAsync(string filterString = "")
        {
            // The tree is built once per instance with the viewpoint catalog and viewpoints shown,
            // then reused by every later call.
            if (_classificationTree == null)
            {
                _classificationTree = Session.Objects.CreateClassificationTree(
                    ClassificationTreeOptions.ShowViewpointCatalog | ClassificationTreeOptions.ShowViewpoints
                );
            }

            // A null filter compares as empty, so switching between null and empty does not
            // refilter. A changed filter is applied to the whole tree, and an empty one clears it.
            if (!(filterString ?? string.Empty).Equals(_filterString))
            {
                _filterString = filterString;
                if (string.IsNullOrEmpty(filterString))
                {
                    _classificationTree.ClearFilter();
                }
                else
                {
                    _classificationTree.Filter(filterString, TreeFilterOptions.Name);
                }
            }
        }

        /// <summary>Обработать узел приложения дерева классификации.</summary>
        /// <param name="queryResult">Результат запроса.</param>
        /// <param name="endIndex">Индекс.</param>
        private void ProcessClassificationTreeItem(List<ClassificationTreeNode> queryResult, ref int endIndex)
        {
            // Handles only the enumerator's current child. Other node types are skipped without
            // touching endIndex, and Leaf is true when the node has no children.
            ITreeNode node = _nodeEnumerator?.Current;

            if (node?.NodeObject is IViewpointGroup or IViewpoint or IViewpointCatalog)
            {
                ClassificationTreeNode resultNode = Mapper.Map<ITreeNode, ClassificationTreeNode>(node);
                resultNode.Leaf = node.Children.Count == 0;
                resultNode.IconCode = Mapper.MapIconCode(node);

                queryResult.Add(resultNode);
                endIndex++;
            }
        }

        /// <summary>Получает точки зрения.</summary>
        /// <param name="nodeObject">Родительский узел.</param>
        /// <param name="pageNumber">Номер страницы.</param>
        /// <param name="pageSize">Размер страницы.</param>
        /// <param name="filterString">Фильтр-строка. Фильтрация по ней - без учета регистра.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Страница с точками зрения.</returns>
        public async Task<PaginatedList<ClassificationTreeNode>> GetViewpointNodeAsync(
            IdentifiableObject nodeObject,
            int pageNumber, int pageSize, string filterString = "", CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                List<ClassificationTreeNode> queryResult = new List<ClassificationTreeNode>();
                // True when the new and stored filters are both empty, otherwise when they are
                // equal by ordinal string Equals.
                bool isFilterNotChanged = string.IsNullOrEmpty(filterString)
                    ? string.IsNullOrEmpty(filterString) && string.IsNullOrEmpty(_filterString)
                    : filterString.Equals(_filterString);

                // Fast path: page 2 or later, exactly one after the last page served, with the
                // same filter and the same node. The enumerator then already sits on the child
                // found by the previous call's look-ahead, and the next step processes that child
                // first.
                if (pageNumber != 1 && pageNumber == _pageNumber + 1 &&
                    isFilterNotChanged && nodeObject.Equals(_nodeObject ?? new IdentifiableObject()))
                {
                    // оптимизированный запрос к дереву, по странично
                }
                else
                {
                    EnsureClassificationTreeAsync(filterString);
                    var apiObject = Session.Objects.Get(CreateIdentifier(nodeObject));

                    // The first recursive match for the API object is used. If none is found, an
                    // empty page is returned and the stored node, page and enumerator stay as they
                    // were.
                    var node = _classificationTree?.FindNodeRecursive(apiObject).FirstOrDefault();
                    if (node != null)
                    {
                        _nodeEnumerator = node.Children.GetEnumerator();
                    }
                    else
                    {
                        return new PaginatedList<ClassificationTreeNode>();
                    }

                    _filterString = filterString ?? string.Empty;
                    _nodeObject = nodeObject;

                    // The first MoveNext places the enumerator on the first child. The loop then
                    // moves past children until pageSize*(pageNumber-1) viewpoint nodes are passed,
                    // so with pageSize 10 and page 3 it stops after the 20th viewpoint node.
                    bool hasCurrent = _nodeEnumerator.MoveNext();
                    int skipped = 0;
                    while (hasCurrent && skipped < pageSize * (pageNumber - 1))
                    {
                        if (_nodeEnumerator.Current?.NodeObject is IViewpointGroup or IViewpoint or IViewpointCatalog)
                        {
                            skipped++;
                        }
                        hasCurrent = _nodeEnumerator.MoveNext();
                    }

                    // No current child after the skip means this page starts past the end, so it
                    // comes back empty.
                    if (_nodeEnumerator?.Current == null)
                    {
                        return new PaginatedList<ClassificationTreeNode>();
                    }
                }

                // endIndex starts at the page offset: 20 for page 3 with size 10, and the page
                // ends at 30. Only nodes of viewpoint types advance it, so other children count
                // against neither the offset nor the page.
                int endIndex = pageSize * (pageNumber - 1);
                ProcessClassificationTreeItem(queryResult, ref endIndex);
                // A zero or negative page number or page size turns off paging, and every
                // remaining child is processed.
                if (pageNumber > 0 && pageSize > 0)
                {
                    while (endIndex < pageSize * pageNumber && (_nodeEnumerator?.MoveNext() ?? false))
                    {
                        ProcessClassificationTreeItem(queryResult, ref endIndex);
                    }
                }
                else
                {
                    while (_nodeEnumerator?.MoveNext() ?? false)
                    {
                        ProcessClassificationTreeItem(queryResult, ref endIndex);
                    }
                }

                // This look-ahead is true whenever any further child exists, whatever its type,
                // and leaves the enumerator on that child. For children A, B and C with page size
                // 2, page 1 returns A and B and stops on C, and page 2 on the fast path starts
                // with C.
                bool nextPageExists = _nodeEnumerator?.MoveNext() ?? false;
                _pageNumber = pageNumber;
                return new PaginatedList<ClassificationTreeNode>(queryResult, endIndex, pageNumber, pageSize,
                    nextPageExists);
            }, cancellationToken);
        }
    
        /// <summary>
        /// The web identifier is converted with ToOld, and the page of tree nodes is converted with
        /// ToWeb to the web interface types.
        /// </summary>
        async Task<IPaginatedList> IViewpointTreeDataService.GetViewpointNodeAsync(IWebIdentifiable nodeObject,
            int pageNumber, int pageSize, string filterString, CancellationToken cancellationToken)
            => (await GetViewpointNodeAsync(nodeObject.ToOld()!, pageNumber, pageSize, filterString, cancellationToken))
                .ToWeb<ClassificationTreeNode, IClassificationTreeNode>();
    }
}
