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
    using IIdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
    using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
    using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
    using Microsoft.Extensions.Logging;
    using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
    using IconCodes = Welletec.Polynom.Web.Api.Data.Icons.IconCodes;
    using NewModels = Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

    /// <summary>
    /// Репозиторий для работы с деревом связей объекта.
    /// </summary>
    public class ElementLinksTreeRepository : Repository, IElementLinksTreeDataService
    {
        /// <summary>
        /// Serialises the page requests of this instance, because they write the shared fields
        /// _elementId, _linkDefinitionEndId and _viewApplicableOnly before the tree is mapped.
        /// </summary>
        private readonly object _locker = new ();

        /// <summary>
        /// Помощник создания пагинированного ответа.
        /// </summary>
        private TreePaginationHelper<LinkTreeNode, ElementLinksTreeOptions, ITreeNode> _paginationHelper;

        /// <summary>
        /// Идентификатор элемента, связи которого нужно получить.
        /// </summary>
        private int _elementId;

        /// <summary>
        /// Идентификатор концевика связи, по которому необходимо получить связанные объекты.
        /// </summary>
        private int _linkDefinitionEndId;

        /// <summary>
        /// Отображать ли только применимые объекты.
        /// </summary>
        private bool _viewApplicableOnly;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ElementLinksTreeRepository" />.
        /// </summary>
        /// <param name="logger">Логгер.</param>
        /// <param name="mapper">Мапер.</param>
        /// <param name="session">Сессия Polynom Api.</param>
        public ElementLinksTreeRepository(
            ILogger<ElementLinksTreeRepository> logger,
            IPolynomApiMapper mapper,
            ISession session)
            : base(mapper, session)
        {
            Logger = logger;
            // One helper per repository instance, so whatever tree it keeps is shared by every
            // call made on this instance.
            _paginationHelper = new TreePaginationHelper<LinkTreeNode, ElementLinksTreeOptions, ITreeNode>();
        }

        /// <summary>
        /// Логгер.
        /// </summary>
        public ILogger<ElementLinksTreeRepository> Logger { get; }

        /// <summary>
        /// Возвращает API-обработчик для дерева связей элемента.
        /// </summary>
        /// <param name="elementId">Идентификатор элемента.</param>
        /// <param name="options">Параметры дерева связей.</param>
        /// <returns>API-обработчик для дерева связей элемента.</returns>
        public IElementLinksTree GetElementLinksTree(int elementId, ElementLinksTreeOptions options)
        {
            // An unknown id yields null from the session, which is reported as a missing element
            // rather than returned.
            var element = Session.Objects.Get<IElement>(CreateIdentifier(elementId, IdentifiableObjectType.Element));

            if (element == null)
            {
                throw Polynom.Web.Exceptions.DataNotFoundException.Element();
            }

            // The options passed in decide which link definition ends the tree is built for.
            return element.CreateLinksTree(options);
        }

        /// <summary>
        /// Возвращает преобразованный в модель данных элемент дерева связей элемента.
        /// </summary>
        /// <param name="currentItem">Текущий элемент дерева.</param>
        /// <param name="filterString">Строка фильтрации.</param>
        /// <param name="filterOptions">Опции фильтрации.</param>
        /// <returns>Модель данных элемента дерева связей элемента.</returns>
        private LinkTreeNode MapElementLinksTreeNode(
            ITreeNode currentItem,
            string filterString = null,
            TreeFilterOptions filterOptions = TreeFilterOptions.Name)
        {
            // Applicability is taken from the node object, while the icon and extra fields below
            // depend on the kind of object the node holds.
            var mappedNode = Map<ITreeNode, LinkTreeNode>(currentItem);
            mappedNode.Applicability = (WebEnums.Applicability)Mapper.MapApplicability(currentItem.NodeObject);
            // Count, Leaf and TotalElementsCount are set only for nodes with children, so a
            // childless node keeps whatever the mapper gave it.
            if (currentItem.Children.Any())
            {
                mappedNode.Count = currentItem.Children.Count;
                mappedNode.Leaf = false;
                // Counts only leaf elements at any depth, so grouping nodes do not add to the
                // total.
                mappedNode.TotalElementsCount = GetTotalElementsCount(currentItem);
            }

            if (currentItem.NodeObject is IElement element)
            {
                mappedNode.IconCode = Mapper.MapIconCode(element);
                mappedNode.Path = GetPath(element, Mapper).ToWeb();
                // The element and link definition end are read from fields set by the children
                // request, so an element node is only mapped correctly after that request has
                // stored them.
                var elementLinkable = Session.Objects.Get<IElement>(CreateIdentifier(_elementId, IdentifiableObjectType.Element));
                if (elementLinkable == null)
                {
                    throw Polynom.Web.Exceptions.DataNotFoundException.Element();
                }

                var linkDefinitionEnd = Session.Objects.Get<ILinkDefinitionEnd>(CreateIdentifier(_linkDefinitionEndId, IdentifiableObjectType.LinkDefinitionEnd));
                if (linkDefinitionEnd == null)
                {
                    throw Polynom.Web.Exceptions.DataNotFoundException.LinkDefinitionEnd();
                }

                // Finds the link of the stored element along the given end, then the instance of
                // that link that points to this element, so the node can refer to the concrete
                // link.
                var link = linkDefinitionEnd.GetLink(elementLinkable);
                var linkInstance = link.GetLinkInstance(element);
                mappedNode.LinkInstance = new NewModels.IdentifiableObject
                {
                    ObjectId = linkInstance.ObjectId,
                    TypeId = WebEnums.IdentifiableObjectType.LinkInstance,
                };
            }
            else if (currentItem.NodeObject is ILinkDefinitionEnd linkDefinitionEnd)
            {
                // For a definition end the icon is picked from the multiplicities of both ends,
                // and the multiplicity shown is that of the opposite end.
                mappedNode.IconCode = (int)GetIconForLink(linkDefinitionEnd);
                mappedNode.Multiplicity = (WebEnums.LinkEndMultiplicity)(int)linkDefinitionEnd.OtherEnd.Multiplicity;
                mappedNode.Link = new Polynom.Web.Api.Data.Models.Links.Link
                {
                    LinkDefinitionEnd = new NewModels.IdentifiableObject
                    {
                        ObjectId = linkDefinitionEnd.ObjectId,
                        TypeId = WebEnums.IdentifiableObjectType.LinkDefinitionEnd,
                    },
                };
            }
            else if (currentItem.NodeObject is ILink link)
            {
                mappedNode.Link = Mapper.Map<ILink, Polynom.Web.Api.Data.Models.Links.Link>(link);
                mappedNode.IconCode = (int)GetIconForLink(link.LinkDefinitionEnd);
                // A link node is shown under the full name of its definition end, not under the
                // name given by the mapper.
                mappedNode.Name = link.LinkDefinitionEnd.FullName;
            }
            else
            {
                mappedNode.IconCode = Mapper.MapIconCode(currentItem.NodeObject);
            }

            // Here only the name is matched, whatever filterOptions holds; the match ignores case
            // and is culture invariant, and an empty filter marks nothing.
            if (!string.IsNullOrEmpty(filterString) &&
                mappedNode.Name != null &&
                mappedNode.Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase))
            {
                mappedNode.FilterConditionApply = true;
            }

            return mappedNode;
        }

        /// <summary>
        /// Обработать узел дерева.
        /// </summary>
        /// <param name="enumerator">Дерево, в котором содержатся корневые элементы, которые подходят для пагинации.</param>
        /// <param name="mappedNodes">Результирующий список объектов.</param>
        /// <param name="filterString">Строка фильтрации.</param>
        /// <param name="filterOptions">Опции фильтрации дерева.</param>
        /// <param name="endIndex">Конечный индекс пагинации.</param>
        public void ProcessElementLinksTreeNode(IEnumerator<ITreeNode> enumerator, List<LinkTreeNode> mappedNodes, string filterString, TreeFilterOptions filterOptions, ref int endIndex)
        {
            // A null current item is skipped without moving endIndex, so only mapped nodes count
            // towards the page.
            var currentItem = enumerator.Current;
            if (currentItem != null)
            {
                var linksTreeNodes = MapElementLinksTreeNode(currentItem, filterString, filterOptions);
                mappedNodes.Add(linksTreeNodes);
                endIndex++;
            }
        }

        /// <summary>
        /// Получить дерево связей элемента.
        /// </summary>
        /// <param name="elementId">Идентификатор элемента, связи которого нужно получить.</param>
        /// <param name="filterString">Строка фильтрации.</param>
        /// <param name="pageNumber">Номер страницы.</param>
        /// <param name="pageSize">Максимальное количество записей на странице.</param>
        /// <param name="options">Параметры дерева.</param>
        /// <param name="filterOptions">Опции фильтрации.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Задача, представляющая асинхронную операцию создания дерева.</returns>
        public async Task<PaginatedList<LinkTreeNode>> GetElementLinksTreeAsync(
            int elementId,
            string filterString,
            int pageNumber,
            int pageSize,
            ElementLinksTreeOptions options = ElementLinksTreeOptions.None,
            TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(
                () =>
                {
                    lock (_locker)
                    {
                        // The user's applicability setting is read again on every request, so a
                        // change takes effect on the next page.
                        _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
                        // No parent node is given, so the root level of the element's link tree is
                        // paged; the last argument differs from the children request.
                        var mappedChildren = _paginationHelper.ProcessObjectRootTree(
                            Session,
                            elementId,
                            null,
                            pageNumber,
                            pageSize,
                            options,
                            filterString,
                            filterOptions,
                            new TreePaginationHelper<LinkTreeNode, ElementLinksTreeOptions, ITreeNode>.GetObjectRootTree(GetElementLinksTree),
                            new TreePaginationHelper<LinkTreeNode, ElementLinksTreeOptions, ITreeNode>.ProcessTreeNode(ProcessElementLinksTreeNode),
                            null,
                            true);

                        return mappedChildren;
                    }
                },
                cancellationToken);
        }

        /// <summary>
        /// Получить дочерние узлы для выбранного объекта в дереве.
        /// </summary>
        /// <param name="elementId">Идентификатор объекта в дереве.</param>
        /// <param name="linkDefinitionEndId">Идентификатор концевика связи, по которому необходимо получить связанные объекты.</param>
        /// <param name="filterString">Строка фильтрации дочерних узлов.</param>
        /// <param name="nodeObject">Выбранный объекта в дереве (для которого необходимо получить дочерние узлы).</param>
        /// <param name="pageNumber">Номер страницы для вычисления offset.</param>
        /// <param name="pageSize">Максимальное количество записей на странице.</param>
        /// <param name="options">Параметры дерева связей.</param>
        /// <param name="filterOptions">Опции фильтрации.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Постраничный список дочерних объектов выбранного объекта.</returns>
        public async Task<PaginatedList<LinkTreeNode>> GetElementLinksTreeNodeChildrenAsync(
            int elementId,
            int linkDefinitionEndId,
            string filterString,
            IdentifiableObject nodeObject,
            int pageNumber,
            int pageSize,
            ElementLinksTreeOptions options = ElementLinksTreeOptions.None,
            TreeFilterOptions filterOptions = TreeFilterOptions.Name,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(
                () =>
                {
                    lock (_locker)
                    {
                        // These fields must be set before paging starts, because
                        // MapElementLinksTreeNode reads them for every element node on the page.
                        _elementId = elementId;
                        _linkDefinitionEndId = linkDefinitionEndId;
                        _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
                        IdentifiableObject defaultParentNode = null;
                        // With every definition end shown, children are paged under the given end
                        // by default; other options have no default parent.
                        if (options == ElementLinksTreeOptions.None)
                        {
                            defaultParentNode = new IdentifiableObject()
                            {
                                ObjectId = linkDefinitionEndId,
                                TypeId = IdentifiableObjectType.LinkDefinitionEnd,
                            };
                        }

                        var mappedChildren = _paginationHelper.ProcessObjectRootTree(
                            Session,
                            elementId,
                            nodeObject,
                            pageNumber,
                            pageSize,
                            options,
                            filterString,
                            filterOptions,
                            new TreePaginationHelper<LinkTreeNode, ElementLinksTreeOptions, ITreeNode>.GetObjectRootTree(GetElementLinksTree),
                            new TreePaginationHelper<LinkTreeNode, ElementLinksTreeOptions, ITreeNode>.ProcessTreeNode(ProcessElementLinksTreeNode),
                            defaultParentNode,
                            false);

                        return mappedChildren;
                    }
                },
                cancellationToken);
        }

        /// <summary>
        /// Получить узел дерева связей с выбранным идентификатором из контейнера, если он есть.
        /// </summary>
        /// <param name="objectId">Идентификатор объекта, элемент дерева связей с которым нужно найти.</param>
        /// <param name="typeId">Тип объекта, элемент дерева связей с которым нужно найти.</param>
        /// <param name="elementId">Идентификатор объекта, из дерева связей которого нужно найти элемент.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Найденный в контейнере узел дерева связей.</returns>
        /// <exception cref="Exceptions.DataNotFoundException">Ошибка поиска элемента в контейнере.</exception>
        public async Task<LinkTreeNode> GetElementLinksTreeNodeAsync(
            int objectId,
            IdentifiableObjectType typeId,
            int elementId,
            CancellationToken cancellationToken = default)
        {
            return await Task.Run(
                () =>
                {
                    lock (_locker)
                    {
                        // Uses the full tree with no filter, so a node can be found whatever filter a
                        // page request used. It takes _locker like the page requests, which share the
                        // helper's cached tree.
                        var tree = _paginationHelper.EnsureObjectRootTree(
                            elementId,
                            string.Empty,
                            TreeFilterOptions.Name,
                            ElementLinksTreeOptions.None,
                            new TreePaginationHelper<LinkTreeNode, ElementLinksTreeOptions, ITreeNode>.GetObjectRootTree(GetElementLinksTree));

                        var apiObject = Session.Objects.Get(CreateIdentifier(objectId, typeId));
                        var foundNodes = tree?.FindNodeRecursive(apiObject);
                        // When an object appears more than once in the tree, only the first match is
                        // used.
                        var treeNode = foundNodes != null && foundNodes.Count > 0 ? foundNodes[0] : null;

                        if (treeNode == null)
                        {
                            throw Polynom.Web.Exceptions.DataNotFoundException.TreeItem();
                        }

                        // The shared fields from the last children request are used here, so an
                        // element node fails if no such request has run on this instance.
                        return MapElementLinksTreeNode(treeNode);
                    }
                },
                cancellationToken);
        }

        private static int GetTotalElementsCount(ITreeNode parentNode)
        {
            int count = 0;

            foreach (var child in parentNode.Children)
            {
                // A leaf counts only if it holds an element; a node with children is never counted
                // itself, only its descendants.
                if (child.Children.Count == 0)
                {
                    if (child.NodeObject is IElement)
                    {
                        count++;
                    }
                }
                else
                {
                    count += GetTotalElementsCount(child);
                }
            }

            return count;
        }

        private static bool MultiplicityIsOne(ILinkDefinitionEnd linkDefinitionEnd)
        {
            var multiplicity = linkDefinitionEnd.Multiplicity;
            return multiplicity == LinkEndMultiplicity.ZeroOrOne || multiplicity == LinkEndMultiplicity.One;
        }

        private static IconCodes GetIconForLink(ILinkDefinitionEnd thisEnd)
        {
            var oppositEnd = thisEnd.OtherEnd;
            // If either end has no multiplicity, no icon is shown.
            if (thisEnd.Multiplicity == LinkEndMultiplicity.None || oppositEnd.Multiplicity == LinkEndMultiplicity.None)
            {
                return IconCodes.None;
            }

            // ZeroToOne and OneToOne count as "one" and all other values as "many". For example,
            // this end one and the other many gives IconManyToOne.
            if (MultiplicityIsOne(thisEnd))
            {
                return MultiplicityIsOne(oppositEnd)
                    ? IconCodes.IconOneToOne
                    : IconCodes.IconManyToOne;
            }

            return MultiplicityIsOne(oppositEnd)
                ? IconCodes.IconOneToMany
                : IconCodes.IconManyToMany;
        }

        private static List<NamedObject> GetPath(IElement element, IPolynomApiMapper mapper)
        {
            // The path is that of the element's owner group, so it ends at the group and does not
            // include the element.
            var path = element.OwnerGroup.GetPath();
            return mapper.Map(path);
        }

        async Task<IPaginatedList<WebTree.ILinkTreeNode>> IElementLinksTreeDataService.GetElementLinksTreeAsync(int elementId, string filterString, int pageNumber, int pageSize, global::ElementLinksTreeOptions options, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetElementLinksTreeAsync(elementId, filterString, pageNumber, pageSize, (ElementLinksTreeOptions)options, filterOptions.ToApi(), cancellationToken)).ToWeb<LinkTreeNode, WebTree.ILinkTreeNode>();

        /// <summary>
        /// The node of an element's links tree; the link definition end is the one an element node is linked along.
        /// </summary>
        async Task<WebTree.ILinkTreeNode> IElementLinksTreeDataService.GetElementLinksTreeNodeAsync(int objectId, WebEnums.IdentifiableObjectType typeId, int elementId, int linkDefinitionEndId, CancellationToken cancellationToken)
        {
            _elementId = elementId;
            _linkDefinitionEndId = linkDefinitionEndId;
            return await GetElementLinksTreeNodeAsync(objectId, (IdentifiableObjectType)(int)typeId, elementId, cancellationToken);
        }

        async Task<IPaginatedList<WebTree.ILinkTreeNode>> IElementLinksTreeDataService.GetElementLinksTreeNodeChildrenAsync(int elementId, int linkDefinitionEndId, string filterString, IIdentifiableObject nodeObject, int pageNumber, int pageSize, global::ElementLinksTreeOptions options, WebEnums.TreeFilterOptions filterOptions, CancellationToken cancellationToken)
            => (await GetElementLinksTreeNodeChildrenAsync(elementId, linkDefinitionEndId, filterString, nodeObject.ToOld(), pageNumber, pageSize, (ElementLinksTreeOptions)options, filterOptions.ToApi(), cancellationToken)).ToWeb<LinkTreeNode, WebTree.ILinkTreeNode>();
    }
}
