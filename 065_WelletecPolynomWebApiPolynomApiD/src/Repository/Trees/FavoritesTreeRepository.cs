namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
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
    using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
    using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Репозиторий для работы с деревом "Избранное".
    /// </summary>
    public class FavoritesTreeRepository : Repository, IFavoritesTreeDataService
    {
        /// <summary>
        /// Помощник создания пагинированного ответа.
        /// </summary>
        private TreePaginationHelper<FavoritesTreeNode, FavoritesTreeOptions, ITreeNode> _paginationHelper;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="FavoritesTreeRepository" />.
        /// </summary>
        /// <param name="logger">Логгер.</param>
        /// <param name="mapper">Мапер.</param>
        /// <param name="session">Сессия Polynom Api.</param>
        public FavoritesTreeRepository(
            ILogger<FavoritesTreeRepository> logger,
            IPolynomApiMapper mapper,
            ISession session)
            : base(mapper, session)
        {
            Logger = logger;
            _paginationHelper = new TreePaginationHelper<FavoritesTreeNode, FavoritesTreeOptions, ITreeNode>();
        }

        /// <summary>
        /// Логгер.
        /// </summary>
        public ILogger<FavoritesTreeRepository> Logger { get; }

        /// <summary>
        /// Возвращает API-обработчик для дерева Избранное.
        /// </summary>
        /// <param name="options">Параметры дерева.</param>
        /// <returns>API-обработчик для дерева "Избранное".</returns>
        public IFavoritesTree GetFavoritesTree(FavoritesTreeOptions options)
        {
            // Favourites belong to the current user, so two users of one session see different
            // trees.
            return Session.SecurityManager.CurrentUser.Options.GetFavoritesTree(options);
        }

        /// <summary>
        /// Возвращает преобразованный в модель данных элемент дерева "Избранное" с учетом типа объекта.
        /// </summary>
        /// <param name="currentItem">Текущий элемент дерева.</param>
        /// <param name="filterString">Строка фильтрации.</param>
        /// <param name="filterOptions">Опции фильтрации дерева.</param>
        /// <returns>Модель данных элемента дерева "Избранное".</returns>
        private FavoritesTreeNode MapFavoritesTreeNode(ITreeNode currentItem, string filterString, TreeFilterOptions filterOptions = TreeFilterOptions.Name)
        {
            var mappedNode = Mapper.Map<ITreeNode, FavoritesTreeNode>(currentItem);
            // Unlike the links tree, Leaf is always set here, from the child count.
            mappedNode.Leaf = currentItem.Children.Count == 0;
            // Icon and applicability are mapped from the tree node itself, not from its
            // NodeObject.
            mappedNode.IconCode = Mapper.MapIconCode(currentItem);
            mappedNode.Applicability = (WebEnums.Applicability)Mapper.MapApplicability(currentItem);
            // The name is always tested; description and code are tested only when their flags are
            // set in filterOptions. Any one match marks the node.
            if (!string.IsNullOrEmpty(filterString))
            {
                if (mappedNode.Name != null &&
                    mappedNode.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                {
                    mappedNode.FilterConditionApply = true;
                }

                if ((filterOptions & TreeFilterOptions.Description) != 0)
                {
                    // A description is converted to plain text before matching, so formatting does
                    // not count. Objects without a description or code are just not matched.
                    var description = (currentItem.NodeObject as IAbleToHaveRtfDescription)?.Description.ToPlainText();
                    if (description != null && description.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                    {
                        mappedNode.FilterConditionApply = true;
                    }
                }

                if ((filterOptions & TreeFilterOptions.Code) != 0)
                {
                    var code = (currentItem.NodeObject as ICodeableApiObject)?.Code;
                    if (code != null && code.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
                    {
                        mappedNode.FilterConditionApply = true;
                    }
                }
            }

            return mappedNode;
        }

        /// <summary>
        /// Обработать узел дерева.
        /// </summary>
        /// <param name="enumerator">Дерево, в котором содержатся корневые элементы, которые подходят для пагинации.</param>
        /// <param name="mappedNodes">Результирующий список.</param>
        /// <param name="filterString">Строка фильтрации.</param>
        /// <param name="filterOptions">Опции фильтрации дерева.</param>
        /// <param name="endIndex">Конечный индекс пагинации.</param>
        public void ProcessFavoritesTreeNode(IEnumerator<ITreeNode> enumerator, List<FavoritesTreeNode> mappedNodes, string filterString, TreeFilterOptions filterOptions, ref int endIndex)
        {
            var currentItem = enumerator.Current;
            // A null current item is not checked for here.
            var mappedNode = MapFavoritesTreeNode(currentItem, filterString, filterOptions);
            mappedNodes.Add(mappedNode);
            endIndex++;
        }

        /// <summary>
        /// Получить дерево избранное.
        /// </summary>
        /// <param name="options">Параметры дерева.</param>
        /// <param name="filterString">Строка фильтрации.</param>
        /// <param name="filterOptions">Опции фильтрации.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Структура для дерева "избранное".</returns>
        public async Task<FavoritesTreeNode> GetFavoritesTreeAsync(FavoritesTreeOptions options = FavoritesTreeOptions.ShowFavorites, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Name, CancellationToken cancellationToken = default)
        {
            return await Task.Run(
                () =>
                {
                    // The tree is obtained with an empty filter, so the root stays the same;
                    // filterString only sets the root's match flag.
                    var root = _paginationHelper.EnsureTree(string.Empty, filterOptions, options, new TreePaginationHelper<FavoritesTreeNode, FavoritesTreeOptions, ITreeNode>.GetTree(GetFavoritesTree)).RootNode;
                    return MapFavoritesTreeNode(root, filterString, filterOptions);
                },
                cancellationToken);
        }

        /// <summary>
        /// Получить узел дерева Избранное с выбранным идентификатором из контейнера, если он есть.
        /// </summary>
        /// <param name="nodeObject">Идентификатор и тип объекта, узел дерева которого нужно получить.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Найденный в контейнере узел дерева Избранное.</returns>
        /// <exception cref="Exceptions.DataNotFoundException">Ошибка поиска элемента в контейнере.</exception>
        public async Task<FavoritesTreeNode> GetFavoritesTreeNodeAsync(IdentifiableObject nodeObject, CancellationToken cancellationToken = default)
        {
            return await Task.Run(
                () =>
                {
                    // Always looks in the full tree with default options, whatever options the
                    // caller pages with.
                    var tree = _paginationHelper.EnsureTree(string.Empty, TreeFilterOptions.Name, FavoritesTreeOptions.ShowFavorites, new TreePaginationHelper<FavoritesTreeNode, FavoritesTreeOptions, ITreeNode>.GetTree(GetFavoritesTree));
                    var apiObject = Session.Objects.Get(CreateIdentifier(nodeObject));
                    var foundNodes = tree?.FindNodeRecursive(apiObject);
                    // When an object appears more than once, only the first match is used.
                    var treeNode = foundNodes != null && foundNodes.Count > 0 ? foundNodes[0] : null;

                    if (treeNode == null)
                    {
                        throw Polynom.Web.Exceptions.DataNotFoundException.TreeItem();
                    }

                    // Mapped with no filter, so FilterConditionApply is never set on a single
                    // node.
                    return MapFavoritesTreeNode(treeNode, null);
                },
                cancellationToken);
        }

        /// <summary>
        /// Получить дочерние узлы для выбранного узла в дереве Избранное.
        /// </summary>
        /// <param name="nodeObject">Идентификатор и тип объекта, дочерние узлы которого нужно получить.</param>
        /// <param name="pageNumber">Номер страницы для вычисления offset.</param>
        /// <param name="pageSize">Максимальное количество записей на странице.</param>
        /// <param name="options">Параметры дерева.</param>
        /// <param name="filterString">Строка фильтрации дочерних узлов.</param>
        /// <param name="filterOptions">Опции фильтрации.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Постраничный список дочерних объектов выбранного объекта.</returns>
        public async Task<PaginatedList<FavoritesTreeNode>> GetFavoritesTreeNodeChildrenAsync(
            IdentifiableObject nodeObject,
            int pageNumber,
            int pageSize,
            FavoritesTreeOptions options = FavoritesTreeOptions.ShowFavorites,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(
                () =>
                {
                    // Paging, filtering and the tree cache are left to the helper; this repository
                    // only supplies the tree source and the node mapping.
                    return _paginationHelper.ProcessTree(Session, nodeObject, pageNumber, pageSize, options, filterString, filterOptions, new TreePaginationHelper<FavoritesTreeNode, FavoritesTreeOptions, ITreeNode>.GetTree(GetFavoritesTree), new TreePaginationHelper<FavoritesTreeNode, FavoritesTreeOptions, ITreeNode>.ProcessTreeNode(ProcessFavoritesTreeNode));
                },
                cancellationToken);
        }

        async Task<IPaginatedList<WebTree.IFavoritesTreeNode>> IFavoritesTreeDataService.GetFavoritesTreeAsync(WebEnums.FavoritesTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => ((WebTree.IFavoritesTreeNode)await GetFavoritesTreeAsync((FavoritesTreeOptions)options, filterString, filterOptions.ToApi(), cancellationToken)).ToPage();

        async Task<WebTree.IFavoritesTreeNode> IFavoritesTreeDataService.GetFavoritesTreeNodeAsync(IIdentifiableObject nodeObject, CancellationToken cancellationToken)
            => await GetFavoritesTreeNodeAsync(nodeObject.ToOld(), cancellationToken);

        async Task<IPaginatedList<WebTree.IFavoritesTreeNode>> IFavoritesTreeDataService.GetFavoritesTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, WebEnums.FavoritesTreeOptions options, string filterString, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetFavoritesTreeNodeChildrenAsync(nodeObject.ToOld(), pageNumber, pageSize, (FavoritesTreeOptions)options, filterString, filterOptions.ToApi(), cancellationToken)).ToWeb<FavoritesTreeNode, WebTree.IFavoritesTreeNode>();
    }
}
