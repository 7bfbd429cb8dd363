using System.Collections.Generic;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Tree;
using System;
using System.Linq;
using System.Text.Json;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Common
{
    /// <summary>
    /// Вспомогательный класс для пагинации на основе <see cref="Api.ITree"/>
    /// </summary>
    /// <typeparam name="T">Тип результата</typeparam>
    /// <typeparam name="TOptions">Тип настроек</typeparam>
    /// <typeparam name="TEnumerator">Тип значений в <see cref="Enumerator"/></typeparam>
    public partial class TreePaginationHelper<T, TOptions, TEnumerator>
        where TOptions : Enum
    {
        /// <summary>
        /// Делегат получения дерева по массиву объектов
        /// </summary>
        /// <param name="identifiableObjects">Массив объектов</param>
        /// <param name="options">Настройки дерева</param>
        public delegate ITree GetListRootTree(List<IdentifiableObject> identifiableObjects, TOptions options);

        /// <summary>
        /// Делегат получения дерева единиц измерения
        /// </summary>
        public delegate ITree GetMeasureTree();

        /// <summary>
        /// Делегат получения перечислителя объектов
        /// </summary>
        /// <param name="conceptAppointer">Объект, для которого создаётся перечислитель</param>
        public delegate IEnumerator<TEnumerator> GetObjectListEnumerator(IdentifiableObject conceptAppointer);

        /// <summary>
        /// Делегат получения дерева с корнем в объекте
        /// </summary>
        /// <param name="objectId">Идентификатор объекта корневой иерархии</param>
        /// <param name="options">Настройки дерева</param>
        public delegate ITree GetObjectRootTree(int objectId, TOptions options);

        /// <summary>
        /// Делегат получения дерева результатов поиска
        /// </summary>
        /// <param name="requestSearchArea">Область поиска</param>
        /// <param name="requestCondition">Условие поиска</param>
        /// <param name="values">Значения свойств</param>
        public delegate ITree GetSearchResultTree(IdentifiableObject requestSearchArea, ComplexCondition requestCondition, AblePropertyValues values);

        /// <summary>
        /// Делегат получения дерева
        /// </summary>
        /// <param name="options">Настройки дерева</param>
        public delegate ITree GetTree(TOptions options);

        /// <summary>
        /// Делегат обработки узла дерева
        /// </summary>
        /// <param name="enumerator">Перечислитель объектов иерархии</param>
        /// <param name="mappedNodes">Список обработанных узлов</param>
        /// <param name="filterString">Фильтр по имени</param>
        /// <param name="filterOptions">Режим фильтрации</param>
        /// <param name="endIndex">Индекс последнего обработанного узла</param>
        public delegate void ProcessTreeNode(IEnumerator<TEnumerator> enumerator, List<T> mappedNodes, string filterString, TreeFilterOptions filterOptions, ref int endIndex);

        /// <summary>
        /// Сохранённое дерево
        /// </summary>
        private ITree _tree;

        /// <summary>
        /// Перечислитель объектов иерархии
        /// </summary>
        private IEnumerator<TEnumerator> _enumerator;

        /// <summary>
        /// Страница, на которой находится перечислитель
        /// </summary>
        private int _pageNumber;

        /// <summary>
        /// Объект, для которого запрашивалось поддерево
        /// </summary>
        private IdentifiableObject _nodeObject;

        /// <summary>
        /// Настройки <see cref="Api.ITree"/>
        /// </summary>
        private TOptions _options;

        /// <summary>
        /// Идентификатор объекта для создания дерева
        /// </summary>
        private int? _objectId;

        /// <summary>
        /// Массив объектов для создания дерева
        /// </summary>
        private List<IdentifiableObject> _identifiableObjects;

        /// <summary>
        /// Область поиска, по которой сформировано дерево
        /// </summary>
        private IdentifiableObject _requestSearchArea;

        /// <summary>
        /// Условие поиска, по которому сформировано дерево
        /// </summary>
        private ComplexCondition _requestCondition;

        /// <summary>
        /// Обеспечить инициализированность <see cref="Api.ITree"/>
        /// </summary>
        /// <param name="filterString">Фильтруемая строка</param>
        /// <param name="filterOptions">Режим фильтрации</param>
        /// <param name="options">Настройки дерева</param>
        /// <param name="getTree">Делегат получения дерева</param>
        public ITree EnsureTree(string filterString, TreeFilterOptions filterOptions, TOptions options, GetTree getTree)
        {
            // isCheck is set only when the tree is rebuilt because the options changed. It is
            // passed on to ApplyTreeFilters.
            var isCheck = false;

            // A change of options drops the cached tree, which forces getTree to build it again.
            if (!options.Equals(_options))
            {
                _options = options;
                _tree = null;
                isCheck = true;
            }

            if (_tree is null)
            {
                _tree = getTree(options);
            }

            ApplyTreeFilters(filterString, filterOptions, isCheck);

            return _tree;
        }

        /// <summary>
        /// Обеспечить инициализированность <see cref="Api.ITree"/>
        /// </summary>
        /// <param name="objectId">Идентификатор объекта корневой иерархии</param>
        /// <param name="filterString">Фильтруемая строка</param>
        /// <param name="filterOptions">Режим фильтрации</param>
        /// <param name="options">Настройки дерева</param>
        /// <param name="getTree">Делегат получения дерева</param>
        public ITree EnsureObjectRootTree(int objectId, string filterString, TreeFilterOptions filterOptions, TOptions options, GetObjectRootTree getTree)
        {
            var isCheck = false;

            if (!options.Equals(_options))
            {
                _options = options;
                _tree = null;
                isCheck = true;
            }

            // A different root object makes the cached tree invalid. _objectId is null before the
            // first call, so the first call always rebuilds.
            if (objectId != _objectId)
            {
                _objectId = objectId;
                _tree = null;
                isCheck = true;
            }

            if (_tree is null)
            {
                _tree = getTree(objectId, options);
            }

            ApplyTreeFilters(filterString, filterOptions, isCheck);

            return _tree;
        }

        /// <summary>
        /// Обеспечить инициализированность <see cref="Api.ITree"/>
        /// </summary>
        /// <param name="identifiableObjects">Массив объектов</param>
        /// <param name="filterString">Фильтруемая строка</param>
        /// <param name="filterOptions">Режим фильтрации</param>
        /// <param name="options">Настройки дерева</param>
        /// <param name="getTree">Делегат получения дерева</param>
        public ITree EnsureListRootTree(List<IdentifiableObject> identifiableObjects, string filterString, TreeFilterOptions filterOptions, TOptions options, GetListRootTree getTree)
        {
            var isCheck = false;

            if (!options.Equals(_options))
            {
                _options = options;
                _tree = null;
                isCheck = true;
            }

            // A different set of root objects (compared by ObjectId and TypeId, order ignored)
            // makes the cached tree invalid.
            if (!CompareLists(identifiableObjects))
            {
                _identifiableObjects = identifiableObjects;
                _tree = null;
                isCheck = true;
            }

            if (_tree is null)
            {
                _tree = getTree(identifiableObjects, options);
            }

            ApplyTreeFilters(filterString, filterOptions, isCheck);

            return _tree;
        }

        /// <summary>
        /// This overload has no options or key to compare against, so a cached tree is reused for
        /// as long as it exists.
        /// </summary>
        public ITree EnsureTree(string filterString, TreeFilterOptions filterOptions, GetMeasureTree getMeasureTree)
        {
            if (_tree is null)
            {
                _tree = getMeasureTree();
            }

            ApplyTreeFilters(filterString, filterOptions, false);

            return _tree;
        }

        public ITree EnsureRequestResultTree(string filterString, TreeFilterOptions filterOptions, IdentifiableObject requestSearchArea, ComplexCondition requestCondition, AblePropertyValues values, GetSearchResultTree getSearchResultTree)
        {
            // A cached search tree is returned as is, and filters are not applied again. Callers
            // pass updateTree to force a rebuild.
            if (_tree is not null)
            {
                return _tree;
            }

            _tree = getSearchResultTree(requestSearchArea, requestCondition, values);
            _requestSearchArea = requestSearchArea;
            _requestCondition = requestCondition;

            ApplyTreeFilters(filterString, filterOptions, false);

            return _tree;
        }

        /// <summary>
        /// The caller must have positioned _enumerator on the first item of the page, with Current
        /// already valid.
        /// </summary>
        private PaginatedList<T> ProcessPagination(int pageNumber, int pageSize, ProcessTreeNode processTreeNode)
        {
            var mappedNodes = new List<T>();

            if (_enumerator is null)
            {
                throw DataNotFoundException.TreeItem();
            }

            // endIndex counts items consumed before this page. Example: page 3 with size 20 starts
            // at 40. The first call handles the current item without MoveNext.
            var endIndex = pageSize * (pageNumber - 1);
            processTreeNode(_enumerator, mappedNodes, _tree?.FilterString, _tree?.FilterOptions ?? TreeFilterOptions.Default, ref endIndex);

            // A page number or page size of zero or less means no paging: every remaining item is
            // read.
            if (pageNumber > 0
                && pageSize > 0)
            {
                while (endIndex < pageSize * pageNumber
                       && _enumerator.MoveNext())
                {
                    processTreeNode(_enumerator, mappedNodes, _tree?.FilterString, _tree?.FilterOptions ?? TreeFilterOptions.Default, ref endIndex);
                }
            }
            else
            {
                while (_enumerator.MoveNext())
                {
                    processTreeNode(_enumerator, mappedNodes, _tree?.FilterString, _tree?.FilterOptions ?? TreeFilterOptions.Default, ref endIndex);
                }
            }

            // This MoveNext consumes one item to learn whether another page exists. The enumerator
            // stays on that item, so the next sequential page begins with it.
            var hasNextPage = _enumerator.MoveNext();

            // The next call reuses the enumerator only for page _pageNumber + 1.
            _pageNumber = pageNumber;
            return new PaginatedList<T>(mappedNodes, endIndex, pageNumber, pageSize, hasNextPage);
        }

        private bool CheckRequestResultConditionsEquality(IdentifiableObject requestSearchArea, ComplexCondition requestCondition, int pageNumber, string filterString, TreeFilterOptions filterOptions = TreeFilterOptions.Default)
        {
            // A null filter and an empty filter count as the same thing.
            var isFilterStringEquals = string.IsNullOrEmpty(filterString) ? string.IsNullOrEmpty(filterString) && string.IsNullOrEmpty(_tree?.FilterString) : filterString.Equals(_tree?.FilterString);

            // Если запрашивается не начальная страница (1) и начальная страница сохранена,
            // вычисление пагинации начинаем со 2, т.е. если страница больше первой,
            // но меньше или равна номера страницы ранее полученной позиции.
            if (pageNumber != 1
                && pageNumber == _pageNumber + 1)
            {
                // Объекты поиска
                if ((requestSearchArea ?? new IdentifiableObject()).Equals(_requestSearchArea ?? new IdentifiableObject()))
                {
                    // Условия поиска
                    if (JsonSerializer.Serialize(requestCondition).Equals(JsonSerializer.Serialize(_requestCondition)))
                    {
                        // Фильтры дерева
                        if (isFilterStringEquals
                            && filterOptions.Equals(_tree?.FilterOptions ?? TreeFilterOptions.Default))
                        {
                            // Условия соблюдены - не нужно заново создавать объект Enumerator, он сохранился с прошлой страницы
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Проверить соответствие условий хранимого и созданию нового дерева
        /// </summary>
        /// <param name="nodeObject">Объект, для которого создаётся дерево</param>
        /// <param name="pageNumber">Номер страницы</param>
        /// <param name="filterString">Фильтр по имени</param>
        private bool CheckConditionsEquality(IdentifiableObject nodeObject, int pageNumber, string filterString)
        {
            var isFilterStringEquals = string.IsNullOrEmpty(filterString)
                ? string.IsNullOrEmpty(filterString) && string.IsNullOrEmpty(_tree?.FilterString)
                : filterString.Equals(_tree?.FilterString);
            // A null object is replaced by a new empty IdentifiableObject, so that null compares
            // equal to an empty object.
            var isObjectsEquals = (nodeObject ?? new IdentifiableObject()).Equals(_nodeObject ?? new IdentifiableObject());

            // Если запрашивается не начальная страница (1) и начальная страница сохранена,
            // вычисление пагинации начинаем со 2, т.е. если страница больше первой,
            // но меньше или равна номера страницы ранее полученной позиции.
            if (pageNumber == 1
                || pageNumber != _pageNumber + 1
                || !isFilterStringEquals
                || !isObjectsEquals)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Проверить соответствие условий хранимого и созданию нового дерева
        /// </summary>
        /// <param name="nodeObject">Объект, для которого создаётся дерево</param>
        /// <param name="objectId">Идентификатор объекта, для которого создаётся дерево</param>
        /// <param name="pageNumber">Номер страницы</param>
        /// <param name="filterString">Фильтр по имени</param>
        /// <param name="options">Настройки дерева</param>
        /// <param name="filterOptions">Режим фильтрации</param>
        private bool CheckConditionsEquality(IdentifiableObject nodeObject, int? objectId, int pageNumber, string filterString, TOptions options, TreeFilterOptions filterOptions = TreeFilterOptions.Default)
        {
            var isFilterStringEquals = string.IsNullOrEmpty(filterString)
                ? string.IsNullOrEmpty(filterString) && string.IsNullOrEmpty(_tree?.FilterString)
                : filterString.Equals(_tree?.FilterString);
            // When either options value is null, the options count as equal.
            var areOptionsEquals = options is null || _options is null || options.Equals(_options);
            var isFilterOptionsEquals = filterOptions == (_tree?.FilterOptions ?? TreeFilterOptions.Default);
            var isObjectsEquals = (nodeObject ?? new IdentifiableObject()).Equals(_nodeObject ?? new IdentifiableObject());

            // Если запрашивается не начальная страница (1) и начальная страница сохранена,
            // вычисление пагинации начинаем со 2, т.е. если страница больше первой,
            // но меньше или равна номера страницы ранее полученной позиции.
            if (pageNumber != 1
                && pageNumber == _pageNumber + 1
                && isFilterStringEquals
                && isObjectsEquals
                && areOptionsEquals
                && isFilterOptionsEquals
                && (objectId is null
                    || objectId == _objectId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Проверить соответствие условий хранимого и созданию нового дерева
        /// </summary>
        /// <param name="identifiableObjects">Объект, для которого создаётся дерево</param>
        /// <param name="nodeObject">Объект, для которого создаётся дерево</param>
        /// <param name="pageNumber">Номер страницы</param>
        /// <param name="filterString">Фильтр по имени</param>
        /// <param name="options">Настройки дерева</param>
        /// <param name="filterOptions">Режим фильтрации</param>
        private bool CheckConditionsEquality(List<IdentifiableObject> identifiableObjects, IdentifiableObject nodeObject, int pageNumber, string filterString, TOptions options, TreeFilterOptions filterOptions = TreeFilterOptions.Default)
        {
            var isFilterStringEquals = string.IsNullOrEmpty(filterString)
                ? string.IsNullOrEmpty(filterString) && string.IsNullOrEmpty(_tree?.FilterString)
                : filterString.Equals(_tree?.FilterString);
            var areOptionsEquals = options is null || _options is null || options.Equals(_options);
            var isFilterOptionsEquals = filterOptions == (_tree?.FilterOptions ?? TreeFilterOptions.Default);
            var isObjectsEquals = (nodeObject ?? new IdentifiableObject()).Equals(_nodeObject ?? new IdentifiableObject());

            // Если запрашивается не начальная страница (1) и начальная страница сохранена,
            // вычисление пагинации начинаем со 2, т.е. если страница больше первой,
            // но меньше или равна номера страницы ранее полученной позиции.
            if (pageNumber == 1
                || pageNumber != _pageNumber + 1
                || !isFilterStringEquals
                || !isObjectsEquals
                || !areOptionsEquals
                || !isFilterOptionsEquals
                || identifiableObjects is not null && !CompareLists(identifiableObjects))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when both lists have the same count and each incoming item matches
        /// exactly one stored item by ObjectId and TypeId. Duplicates in the stored list make the
        /// lists unequal.
        /// </summary>
        private bool CompareLists(List<IdentifiableObject> identifiableObjects)
        {
            if (identifiableObjects is null && _identifiableObjects is null)
            {
                return true;
            }

            if (identifiableObjects is null || _identifiableObjects is null)
            {
                return false;
            }

            if (identifiableObjects.Count != _identifiableObjects.Count)
            {
                return false;
            }

            foreach (var identifiableObject in identifiableObjects)
            {
                // Count over the stored list for each item makes this O(n²).
                if (_identifiableObjects.Count(x => x.ObjectId == identifiableObject.ObjectId && x.TypeId == identifiableObject.TypeId) != 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// After this call Current is item number pageSize*(pageNumber-1)+1, counted from 1.
        /// Example: page 3 with size 20 leaves Current on item 41. If the list is shorter, the
        /// enumerator stops at the end and Current holds the last item. That value depends on the
        /// enumerator, and the callers' null check relies on it.
        /// </summary>
        private void MoveEnumeratorToStartPosition(int pageNumber, int pageSize)
        {
            var i = 1;
            // The first MoveNext is needed before Current is valid at all. An empty list leaves i
            // unchanged.
            if (_enumerator?.MoveNext() ?? false)
            {
                while (i <= pageSize * (pageNumber - 1) && _enumerator?.MoveNext() == true)
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// Проверить равенство условий, по которым строилось дерево
        /// </summary>
        /// <param name="nodeObject">Объект, для которого создаётся дерево</param>
        /// <param name="objectId">Идентификатор объекта, для которого создаётся дерево</param>
        /// <param name="pageNumber">Номер страницы</param>
        /// <param name="filterString">Фильтр по имени</param>
        /// <param name="filterOptions">Режим фильтрации</param>
        private bool CheckConditionsEquality(IdentifiableObject nodeObject, int? objectId, int pageNumber, string filterString, TreeFilterOptions filterOptions = TreeFilterOptions.Default)
        {
            var isFilterStringEquals = string.IsNullOrEmpty(filterString)
                ? string.IsNullOrEmpty(filterString)
                  && string.IsNullOrEmpty(_tree?.FilterString)
                : filterString.Equals(_tree?.FilterString);
            var isFilterOptionsEquals = filterOptions == (_tree?.FilterOptions ?? TreeFilterOptions.Default);
            var isObjectsEquals = (nodeObject ?? new IdentifiableObject()).Equals(_nodeObject ?? new IdentifiableObject());

            // Если запрашивается не начальная страница (1) и начальная страница сохранена,
            // вычисление пагинации начинаем со 2, т.е. если страница больше первой,
            // но меньше или равна номера страницы ранее полученной позиции.
            if (pageNumber != 1
                && pageNumber == _pageNumber + 1
                && isFilterStringEquals
                && isObjectsEquals
                && isFilterOptionsEquals
                && (objectId is null
                    || objectId == _objectId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Обработать дерево
        /// </summary>
        /// <param name="session">Сессия с <see cref="Api.Metadata.IModel"/></param>
        /// <param name="nodeObject">Объект, для которого создаётся дерево</param>
        /// <param name="pageNumber">Номер страницы</param>
        /// <param name="pageSize">Количество записей на странице</param>
        /// <param name="filterString">Фильтр по имени</param>
        /// <param name="filterOptions">Режим фильтрации</param>
        /// <param name="getTree">Делегат для создания нового дерева иерархии</param>
        /// <param name="processTreeNode">Делегат для обработки узла дерева</param>
        public PaginatedList<T> ProcessTree(ISession session, IdentifiableObject nodeObject, int pageNumber, int pageSize, string filterString, TreeFilterOptions filterOptions, GetMeasureTree getTree, ProcessTreeNode processTreeNode)
        {
            // A cached enumerator is reused only when this is the page directly after the last one
            // served, with the same filters and object. Any other request rebuilds the enumerator
            // and skips ahead to the page start.
            if (!CheckConditionsEquality(nodeObject, null, pageNumber, filterString, filterOptions))
            {
                EnsureTree(filterString, filterOptions, getTree);

                var node = GetCurrentNode(session, nodeObject, null);
                // The cast assumes the children's enumerator yields TEnumerator. A null node
                // leaves _enumerator null, and that returns an empty page.
                _enumerator = (IEnumerator<TEnumerator>)node?.Children.GetEnumerator();
                MoveEnumeratorToStartPosition(pageNumber, pageSize);

                if (_enumerator is null)
                {
                    return new PaginatedList<T>();
                }

                // A null Current means the list has no item at the start position, so an empty
                // page is returned.
                if (_enumerator.Current is null)
                {
                    return new PaginatedList<T>();
                }
            }

            return ProcessPagination(pageNumber, pageSize, processTreeNode);
        }

        /// <summary>
        /// Обработать дерево
        /// </summary>
        /// <param name="session">Сессия с <see cref="Api.Metadata.IModel"/></param>
        /// <param name="nodeObject">Объект, для которого создаётся дерево</param>
        /// <param name="pageNumber">Номер страницы</param>
        /// <param name="pageSize">Количество записей на странице</param>
        /// <param name="options">Настройки дерева</param>
        /// <param name="filterString">Фильтр по имени</param>
        /// <param name="filterOptions">Режим фильтрации</param>
        /// <param name="getTree">Делегат для создания нового дерева иерархии</param>
        /// <param name="processTreeNode">Делегат для обработки узла дерева</param>
        public PaginatedList<T> ProcessTree(ISession session, IdentifiableObject nodeObject, int pageNumber, int pageSize, TOptions options, string filterString, TreeFilterOptions filterOptions, GetTree getTree, ProcessTreeNode processTreeNode)
        {
            if (!CheckConditionsEquality(nodeObject, null, pageNumber, filterString, options, filterOptions))
            {
                EnsureTree(filterString, filterOptions, options, getTree);

                var node = GetCurrentNode(session, nodeObject, null);
                _enumerator = (IEnumerator<TEnumerator>)node?.Children.GetEnumerator();
                MoveEnumeratorToStartPosition(pageNumber, pageSize);

                if (_enumerator is null)
                {
                    return new PaginatedList<T>();
                }

                if (_enumerator.Current is null)
                {
                    return new PaginatedList<T>();
                }
            }

            return ProcessPagination(pageNumber, pageSize, processTreeNode);
        }

        /// <summary>
        /// Обработать дерево
        /// </summary>
        /// <param name="session">Сессия с <see cref="Api.Metadata.IModel"/></param>
        /// <param name="nodeObject">Объект, для которого создаётся дерево</param>
        /// <param name="pageNumber">Номер страницы</param>
        /// <param name="pageSize">Количество записей на странице</param>
        /// <param name="processTreeNode">Делегат для обработки узла дерева</param>
        public PaginatedList<T> ProcessTree(ISession session, IdentifiableObject nodeObject, int pageNumber, int pageSize, ProcessTreeNode processTreeNode)
        {
            // This overload compares only ObjectId and TypeId. It never rebuilds the tree and
            // never stores _nodeObject, so the comparison only works if _nodeObject is set
            // elsewhere.
            var nodeIsEquals = false;

            // Если запрашивается не начальная страница (1) и начальная страница сохранена,
            // вычисление пагинации начинаем со 2, т.е. если страница больше первой,
            // но меньше или равна номера страницы ранее полученной позиции.
            if (pageNumber != 1
                && pageNumber == _pageNumber + 1
                && nodeObject?.ObjectId == _nodeObject?.ObjectId
                && nodeObject?.TypeId == _nodeObject?.TypeId)
            {
                nodeIsEquals = true;
            }

            if (!nodeIsEquals)
            {
                var node = GetCurrentNode(session, nodeObject, null);
                _enumerator = (IEnumerator<TEnumerator>)node?.Children.GetEnumerator();
                MoveEnumeratorToStartPosition(pageNumber, pageSize);

                if (_enumerator is null)
                {
                    return new PaginatedList<T>();
                }

                if (_enumerator.Current is null)
                {
                    return new PaginatedList<T>();
                }
            }

            return ProcessPagination(pageNumber, pageSize, processTreeNode);
        }

        /// <summary>
        /// Обработать дерево
        /// </summary>
        /// <param name="session">Сессия с <see cref="Api.Metadata.IModel"/></param>
        /// <param name="objectId">Идентификатор объекта корневой иерархии</param>
        /// <param name="nodeObject">Объект, для которого создаётся дерево</param>
        /// <param name="pageNumber">Номер страницы</param>
        /// <param name="pageSize">Количество записей на странице</param>
        /// <param name="options">Настройки дерева</param>
        /// <param name="filterString">Фильтр по имени</param>
        /// <param name="filterOptions">Режим фильтрации</param>
        /// <param name="getElementRootTree">Делегат для создания нового дерева иерархии</param>
        /// <param name="processTreeNode">Делегат для обработки узла дерева</param>
        /// <param name="parentNode">Объект, который задаёт корень каждого поддерева ролевой иерархии</param>
        /// <param name="updateTree">Обновлять дерево постранично</param>
        public PaginatedList<T> ProcessObjectRootTree(ISession session, int objectId, IdentifiableObject nodeObject, int pageNumber, int pageSize, TOptions options, string filterString, TreeFilterOptions filterOptions, GetObjectRootTree getElementRootTree, ProcessTreeNode processTreeNode, IdentifiableObject parentNode = null, bool updateTree = false)
        {
            if (!CheckConditionsEquality(nodeObject, objectId, pageNumber, filterString, options, filterOptions))
            {
                // updateTree drops the tree before EnsureObjectRootTree runs, which forces fresh
                // data for this page even when the options and object are unchanged.
                if (updateTree)
                {
                    _tree = null;
                }

                EnsureObjectRootTree(objectId, filterString, filterOptions, options, getElementRootTree);

                var node = GetCurrentNode(session, nodeObject, parentNode);
                _enumerator = (IEnumerator<TEnumerator>)node?.Children.GetEnumerator();
                MoveEnumeratorToStartPosition(pageNumber, pageSize);

                if (_enumerator is null)
                {
                    return new PaginatedList<T>();
                }

                if (_enumerator.Current is null)
                {
                    return new PaginatedList<T>();
                }
            }

            return ProcessPagination(pageNumber, pageSize, processTreeNode);
        }

        /// <summary>
        /// Обработать дерево
        /// </summary>
        /// <param name="session">Сессия с <see cref="Api.Metadata.IModel"/></param>
        /// <param name="identifiableObjects">Массив объектов</param>
        /// <param name="nodeObject">Объект, для которого создаётся дерево</param>
        /// <param name="pageNumber">Номер страницы</param>
        /// <param name="pageSize">Количество записей на странице</param>
        /// <param name="options">Настройки дерева</param>
        /// <param name="filterString">Фильтр по имени</param>
        /// <param name="filterOptions">Режим фильтрации</param>
        /// <param name="getListRootTree">Делегат для создания нового дерева иерархии</param>
        /// <param name="processTreeNode">Делегат для обработки узла дерева</param>
        /// <param name="parentNode">Объект, который задаёт корень каждого поддерева ролевой иерархии</param>
        public PaginatedList<T> ProcessListRootTree(ISession session, List<IdentifiableObject> identifiableObjects, IdentifiableObject nodeObject, int pageNumber, int pageSize, TOptions options, string filterString, TreeFilterOptions filterOptions, GetListRootTree getListRootTree, ProcessTreeNode processTreeNode, IdentifiableObject parentNode = null)
        {
            if (!CheckConditionsEquality(identifiableObjects, nodeObject, pageNumber, filterString, options, filterOptions))
            {
                EnsureListRootTree(identifiableObjects, filterString, filterOptions, options, getListRootTree);

                var node = GetCurrentNode(session, nodeObject, parentNode);
                _enumerator = (IEnumerator<TEnumerator>)node?.Children.GetEnumerator();
                MoveEnumeratorToStartPosition(pageNumber, pageSize);

                if (_enumerator is null)
                {
                    return new PaginatedList<T>();
                }

                if (_enumerator.Current is null)
                {
                    return new PaginatedList<T>();
                }
            }

            return ProcessPagination(pageNumber, pageSize, processTreeNode);
        }

        /// <summary>
        /// Обработать дерево для кастомного перечислителя объектов
        /// </summary>
        /// <param name="nodeObject">Объект, для которого создаётся дерево</param>
        /// <param name="pageNumber">Номер страницы</param>
        /// <param name="pageSize">Количество записей на странице</param>
        /// <param name="getObjectListEnumerator">Делегат для создания нового дерева иерархии</param>
        /// <param name="processTreeNode">Делегат для обработки узла дерева</param>
        public PaginatedList<T> ProcessCustomEnumeratorTree(IdentifiableObject nodeObject, int pageNumber, int pageSize, GetObjectListEnumerator getObjectListEnumerator, ProcessTreeNode processTreeNode)
        {
            // An empty filter is passed, so reuse depends only on the object and the page
            // sequence, as long as the tree filter is empty too.
            if (!CheckConditionsEquality(nodeObject, pageNumber, string.Empty))
            {
                _enumerator = getObjectListEnumerator(nodeObject);
                // _nodeObject is stored here so that the next sequential page can be recognised by
                // CheckConditionsEquality.
                _nodeObject = nodeObject;

                MoveEnumeratorToStartPosition(pageNumber, pageSize);

                if (_enumerator is null)
                {
                    return new PaginatedList<T>();
                }

                if (_enumerator.Current is null)
                {
                    return new PaginatedList<T>();
                }
            }

            return ProcessPagination(pageNumber, pageSize, processTreeNode);
        }

        /// <summary>
        /// Обработать дерево
        /// </summary>
        /// <param name="session">Сессия с <see cref="Api.Metadata.IModel"/></param>
        /// <param name="nodeObject">Объект, для которого создаётся дерево</param>
        /// <param name="requestSearchArea">Область поиска</param>
        /// <param name="requestCondition">Условие поиска</param>
        /// <param name="values">Значения свойств</param>
        /// <param name="pageNumber">Номер страницы</param>
        /// <param name="pageSize">Количество записей на странице</param>
        /// <param name="filterString">Фильтр по имени</param>
        /// <param name="filterOptions">Режим фильтрации</param>
        /// <param name="getSearchResultTree">Делегат для создания дерева результатов поиска</param>
        /// <param name="processTreeNode">Делегат для обработки узла дерева</param>
        /// <param name="updateTree">Обновлять дерево постранично</param>
        public PaginatedList<T> ProcessRequestResultTree(ISession session, IdentifiableObject nodeObject, IdentifiableObject requestSearchArea, ComplexCondition requestCondition, AblePropertyValues values, int pageNumber, int pageSize, string filterString, TreeFilterOptions filterOptions, GetSearchResultTree getSearchResultTree, ProcessTreeNode processTreeNode, bool updateTree = false)
        {
            // Sequential paging on search results also requires the same search area, condition
            // and filters as the previous page.
            if (!CheckRequestResultConditionsEquality(requestSearchArea, requestCondition, pageNumber, filterString, filterOptions)
                || !(nodeObject ?? new IdentifiableObject()).Equals(_nodeObject ?? new IdentifiableObject()))
            {
                // Without updateTree, EnsureRequestResultTree returns the cached tree even when
                // the search area or condition has changed.
                if (updateTree)
                {
                    _tree = null;
                }

                EnsureRequestResultTree(filterString, filterOptions, requestSearchArea, requestCondition, values, getSearchResultTree);

                var node = GetCurrentNode(session, nodeObject, null);
                _enumerator = (IEnumerator<TEnumerator>)node?.Children.GetEnumerator();
                _nodeObject = nodeObject;
                MoveEnumeratorToStartPosition(pageNumber, pageSize);

                if (_enumerator is null)
                {
                    return new PaginatedList<T>();
                }

                if (_enumerator.Current is null)
                {
                    return new PaginatedList<T>();
                }
            }

            return ProcessPagination(pageNumber, pageSize, processTreeNode);
        }
    }
}
