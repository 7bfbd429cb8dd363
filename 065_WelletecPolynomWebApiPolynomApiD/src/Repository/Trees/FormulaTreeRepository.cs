/*
 * Serves the formula tree from the current session as single nodes or as pages of mapped nodes,
 * optionally marked by a text filter. Paged requests hand a shared pagination helper two
 * delegates: GetFormulaTree builds the source tree, and ProcessFormulaTreeNode maps each
 * enumerated node into the page while advancing an end index. MapFormulaTreeNode converts a source
 * node and sets its leaf and filter-match flags; both the paged path and the single-node lookup
 * use it. The explicit interface members convert web-layer enums and identifiers to their API
 * forms, call the public methods and convert the results back.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Common;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using WebEnums = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using WebTree = Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using IIdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
    public class FormulaTreeRepository : Repository, IFormulaTreeDataService
    {
        /// <summary>
        /// One helper instance per repository, shared by both paged methods and the single-node
        /// lookup; its type arguments are the mapped node type, the tree options type and the
        /// source node type.
        /// </summary>
        private TreePaginationHelper<TreeNode, FormulaTreeOptions, ITreeNode> _paginationHelper;

        public ILogger<FormulaTreeRepository> Logger { get; }

        public FormulaTreeRepository(ILogger<FormulaTreeRepository> logger, IPolynomApiMapper mapper, ISession session) : base(
            mapper, session)
        {
            Logger = logger;
            _paginationHelper = new();
        }

        /// <summary>
        /// Получить дерево формул
        /// </summary>
        /// <param name="options">Флаги настроек дерева</param>
        /// <returns>Корневой узел</returns>
        public IFormulaTree GetFormulaTree(FormulaTreeOptions options)
        {
            // Builds the tree from the session's object store with the given flags; the helper
            // calls this through its GetTree delegate whenever it needs the source tree.
            return Session.Objects.CreateFormulaTree(options);
        }


        /// <summary>
        /// Маппинг одного узла формульного дерева
        /// </summary>
        private TreeNode MapFormulaTreeNode(ITreeNode currentItem, string filterString, TreeFilterOptions filterOptions = TreeFilterOptions.Name)
        {
            var mappedItem = Mapper.Map<ITreeNode, TreeNode>(currentItem);
            // Leaf is derived only from the child count, so a node is a leaf exactly when its
            // source node has zero children.
            mappedItem.Leaf = currentItem.Children.Count == 0;

            // A null or empty filter skips all matching, so FilterConditionApply is left as the
            // mapper produced it.
            if (!string.IsNullOrEmpty(filterString))
            {
                // The name is checked whatever flags are passed, and the match ignores case, so
                // the filter "sum" matches the name "Summa".
                if (mappedItem.Name != null &&
                    mappedItem.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    mappedItem.FilterConditionApply = true;
                }

                // Each enabled check can only set the flag and never clears it, so a node counts
                // as matching when any one of name, description or code contains the filter.
                if (filterOptions.HasFlag(TreeFilterOptions.Description))
                {
                    // A node object that does not implement IAbleToHaveRtfDescription yields null
                    // and is skipped; when it does, the RTF description is converted to plain text
                    // before matching.
                    var description =
                        (currentItem.NodeObject as IAbleToHaveRtfDescription)?.Description.ToPlainText();
                    if (description != null &&
                        description.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                    {
                        mappedItem.FilterConditionApply = true;
                    }
                }

                if (filterOptions.HasFlag(TreeFilterOptions.Code))
                {
                    // A node object without a code (not an ICodeableApiObject) yields null here,
                    // so this check cannot mark it.
                    var code =
                        (currentItem.NodeObject as ICodeableApiObject)?.Code;
                    if (code != null &&
                        code.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                    {
                        mappedItem.FilterConditionApply = true;
                    }
                }
            }

            return mappedItem;
        }
        
        /// <summary>
        /// Обработка узла дерева
        /// </summary>

        public void ProcessFormulaTreeNode(IEnumerator<ITreeNode> enumerator,
            List<TreeNode> mappedNodes,
            string filterString,
            TreeFilterOptions filterOptions,
            ref int endIndex)
        {
            // Reads enumerator.Current, so the caller must already have advanced the enumerator
            // with MoveNext before calling this.
            var currentItem = enumerator.Current;
            var mappedChild = MapFormulaTreeNode(currentItem, filterString, filterOptions);
            mappedNodes.Add(mappedChild);
            // Incremented once per added node; because it is passed by ref, the helper sees how
            // many nodes this callback has appended.
            endIndex++;
        }

        /// <summary>
        /// Получить дерево формул с пагинацией
        /// </summary>
        /// <param name="pageNumber">Требуемая страница</param>
        /// <param name="pageSize">Количество элементов на странице</param>
        /// <param name="options">Флаги настроек дерева</param>
        /// <param name="filterString">Строка фильтрации</param>
        /// <param name="filterOptions">Флаги опций фильтрации</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Коллекцию элементов страницы</returns>
        public async Task<PaginatedList<TreeNode>> GetFormulaTreeAsync(int pageNumber, int pageSize, FormulaTreeOptions options = FormulaTreeOptions.ShowFormulas, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Name, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Task.Run moves the synchronous tree walk off the calling thread; the token is
            // checked only before the work starts and is not passed into ProcessTree. A null root
            // object makes the helper page from the top of the tree.
            return await Task.Run(() => _paginationHelper
                    .ProcessTree(Session, null, pageNumber, pageSize,
                    options,
                    filterString, filterOptions,
                    new TreePaginationHelper<TreeNode, FormulaTreeOptions, ITreeNode>.GetTree(GetFormulaTree),
                    new TreePaginationHelper<TreeNode, FormulaTreeOptions, ITreeNode>.ProcessTreeNode(ProcessFormulaTreeNode)), cancellationToken);
        }
        
        /// <summary>
        /// Получить формульное дерево для элемента
        /// </summary>
        /// <param name="nodeObject">Объект, для которого запрашивается дерево</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Формульное дерево для элемента</returns>
        /// <exception cref="DataNotFoundException" />
        public async Task<TreeNode> GetFormulaTreeNodeAsync(IdentifiableObject nodeObject, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await Task.Run(() =>
            {
                // The tree is requested with fixed settings (no filter, name filtering, formulas
                // shown), so the lookup does not depend on any caller options.
                var tree = _paginationHelper
                    .EnsureTree(string.Empty,
                        TreeFilterOptions.Name,
                        FormulaTreeOptions.ShowFormulas,
                        new TreePaginationHelper<TreeNode, FormulaTreeOptions, ITreeNode>.GetTree(GetFormulaTree));

                // The request identifier is turned into a session object, which is then searched
                // for in the tree by reference to that object.
                var obj = Session.Objects.Get(CreateIdentifier(nodeObject));
                // The recursive search can return several matches; only the first is used, and a
                // null tree or empty result gives null.
                var node = tree?.FindNodeRecursive(obj)?.FirstOrDefault();
                if (node == null)
                {
                    // A missing tree and a missing node both end in the same not-found exception.
                    throw DataNotFoundException.TreeItem();
                }
                // A null filter string means no filter matching runs for this node.
                return MapFormulaTreeNode(node, null);
            }, cancellationToken);
        }
        
        /// <summary>
        /// Получить часть формульного дерева с переданным корневым элементов с пагинацией
        /// </summary>
        /// <param name="nodeObject">Объект, для которого запрашивается дочернее дерево</param>
        /// <param name="pageNumber">Требуемая страница</param>
        /// <param name="pageSize">Количество элементов на странице</param>
        /// <param name="options">Флаги настроек дерева</param>
        /// <param name="filterString">Строка фильтрации</param>
        /// <param name="filterOptions">Флаги опций фильтрации</param>
        /// <param name="cancellationToken">Токен отмены</param>
        /// <returns>Корневой элемент и его дочерние узлы</returns>
        public async Task<PaginatedList<TreeNode>> GetFormulaTreeNodeChildrenAsync(IdentifiableObject nodeObject,
            int pageNumber, int pageSize,
            FormulaTreeOptions options = FormulaTreeOptions.ShowFormulas,
            string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Name, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The same pipeline as the whole-tree page, except that paging starts at the given
            // node object instead of the root.
            return await Task.Run(() => _paginationHelper.ProcessTree(Session, nodeObject, pageNumber, pageSize,
                options,
                filterString,filterOptions,
                new TreePaginationHelper<TreeNode, FormulaTreeOptions, ITreeNode>.GetTree(GetFormulaTree),
                new TreePaginationHelper<TreeNode, FormulaTreeOptions, ITreeNode>.ProcessTreeNode(ProcessFormulaTreeNode)), cancellationToken);
        }

        /// <summary>
        /// The options enum is converted by a plain numeric cast, which only maps correctly while
        /// both enums share underlying values; the filter flags go through ToApi, and the page is
        /// converted back with ToWeb.
        /// </summary>
        async Task<IPaginatedList<WebTree.ITreeNode>> IFormulaTreeDataService.GetFormulaTreeAsync(int pageNumber, int pageSize, WebEnums.FormulaTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetFormulaTreeAsync(pageNumber, pageSize, (FormulaTreeOptions)options, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<TreeNode, WebTree.ITreeNode>();

        /// <summary>
        /// ToOld converts the web identifier into the IdentifiableObject form that the public
        /// lookup expects; the returned TreeNode is handed back as the web node interface.
        /// </summary>
        async Task<WebTree.ITreeNode> IFormulaTreeDataService.GetFormulaTreeNodeAsync(IIdentifiableObject nodeObject, CancellationToken cancellationToken)
            => await GetFormulaTreeNodeAsync(nodeObject.ToOld(), cancellationToken);

        /// <summary>
        /// Same conversions as the whole-tree page, plus ToOld on the root identifier before paging
        /// its children.
        /// </summary>
        async Task<IPaginatedList<WebTree.ITreeNode>> IFormulaTreeDataService.GetFormulaTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, WebEnums.FormulaTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetFormulaTreeNodeChildrenAsync(nodeObject.ToOld(), pageNumber, pageSize, (FormulaTreeOptions)options, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<TreeNode, WebTree.ITreeNode>();
    }
}
