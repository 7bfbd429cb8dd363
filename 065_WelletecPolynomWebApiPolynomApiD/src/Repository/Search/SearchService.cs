/*
 * Provides paginated full-text search over the session's index for project objects and for
 * tickets, and maps the results to result models. Each search kind keeps a cursor between calls:
 * the last search text, an enumerator over the results and the last page served. A request for the
 * page right after the last one, with unchanged text and scopes, continues from the enumerator.
 * Any other request runs the search again and skips ahead to the page. StartPrepare creates the
 * index-loading job and tracks its progress in Status. It also records whether the current user
 * may see every ticket, which the ticket search then relies on.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.Infrastructure.Services;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using SearchStatusEnum = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.SearchStatusEnum;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Search
{
    /// <summary>
    /// Полнотекстовый поиск.
    /// </summary>
    public class SearchService : ISearchService, ITicketSearchService
    {
        private readonly IPolynomApiMapper _mapper;
        /// <summary>
        /// Cursor state for object search: the text, scopes, enumerator and page number of the last
        /// request. The enumerator is left on the first item of the next page.
        /// </summary>
        private string _searchText;
        private IEnumerator<IPropertyOwnerScopeItem> _searchResultEnumerator;
        private int _pageNumberSearch;
        private bool _viewApplicableOnly;
        /// <summary>
        /// Same cursor state for ticket search, kept apart so that the two search kinds do not
        /// disturb each other.
        /// </summary>
        private string _ticketSearchText;
        private IEnumerator<IPropertyOwnerScopeItem> _ticketSearchResultEnumerator;
        private int _pageNumberTicketSearch;
        private List<IdentifiableObject> _scopes = new ();
        /// <summary>
        /// Set only in StartPrepare; until then it is false, so ticket search returns only tickets
        /// whose creator is the current user.
        /// </summary>
        private bool _canSeeAllTickets;
        private SearchStatusEnum _status;

        /// <summary>
        /// Создатьэкземпляр класса для полнотекстового поиска.
        /// </summary>
        /// <param name="session">Сессия подключения к БД.</param>
        /// <param name="mapper">Объект выполняющий преобразование моделей API в модели в формате JSON.</param>
        public SearchService(ISession session, IPolynomApiMapper mapper)
        {
            _mapper = mapper;
            Session = session;
            Status = SearchStatusEnum.None;
            _searchText = null;
            _searchResultEnumerator = null;
            _ticketSearchText = null;
            _ticketSearchResultEnumerator = null;
        }

        /// <summary>
        /// Сессия подключения к БД.
        /// </summary>
        private ISession Session { get; }

        /// <inheritdoc />
        public SearchStatusEnum Status
        {
            // While the stored status is None, every read asks the index again, so an index loaded
            // elsewhere shows up as Ready without a call to StartPrepare.
            get
            {
                if (_status == SearchStatusEnum.None)
                {
                    _status = GetStatus();
                }

                return _status;
            }

            private set => _status = value;
        }

        /// <summary>
        /// Получим статус конкурентной задачи.
        /// </summary>
        /// <returns>Статус конкурентной задачи.</returns>
        public SearchStatusEnum GetStatus()
        {
            return Session.FullTextIndex.CheckIsLoaded()
                ? SearchStatusEnum.Ready
                : SearchStatusEnum.None;
        }

        /// <inheritdoc />
        public IJob StartPrepare()
        {
            // The job is created but not started; the caller runs the returned job.
            var job = new PrepareSearchJob(this, Session);
            Infrastructure.Services.AccessibilityChecker.TryGetTicketAccessibity(Session, out var isCanSeeAllTickets);
            _canSeeAllTickets = isCanSeeAllTickets;
            Status = SearchStatusEnum.Prepare;
            // Maps the job's progress to Status: completion gives Ready, and cancel or error gives
            // None, so a later read of Status checks the index again.
            job.ProgressChanged += (_, info) =>
            {
                switch (info.Step)
                {
                    case ProgressStep.Complete:
                        Status = SearchStatusEnum.Ready;
                        break;
                    case ProgressStep.Cancel:
                    case ProgressStep.Exception:
                        Status = SearchStatusEnum.None;
                        break;
                }
            };
            return job;
        }

        /// <inheritdoc />
        public async Task<Plugins.Contracts.Interfaces.Models.Base.IPaginatedList<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search.ISearchResultItem>> SearchAsync(
            Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search.ISearchRequest request, CancellationToken cancellationToken)
        {
            // A null scope list becomes empty; type identifiers pass between the two enums through
            // their integer values.
            var scopes = (request.Scopes ?? []).Select(i => IdentifiableObject.Create(i.ObjectId, (IdentifiableObjectType)(int)i.TypeId)).ToList();
            var page = await SearchAsync(request.SearchText, scopes, request.PageNumber, request.PageSize, cancellationToken);
            var items = page.Items.Select(i => (Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search.ISearchResultItem)new Welletec.Polynom.Web.Api.Data.Models.Search.SearchResultItem
            {
                ObjectId = i.ObjectId,
                TypeId = (Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType)(int)i.TypeId,
                Name = i.Name,
                IconCode = i.IconCode,
                IconColor = i.IconColor,
                Path = i.Path.Select(n => (Plugins.Contracts.Interfaces.Models.Base.INamedObject)new Plugins.Contracts.Models.Base.NamedObject
                    { ObjectId = n.ObjectId, TypeId = (Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType)(int)n.TypeId, Name = n.Name }).ToList()
            }).ToList();
            // The contract list is built from the items, total count, page number and page size of
            // the inner page.
            return new Plugins.Contracts.Models.Base.PaginatedList<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search.ISearchResultItem>(
                items, page.TotalCount, page.PageNumber, page.PageSize);
        }

        /// <inheritdoc />
        public async Task<PaginatedList<SearchResultItem>> SearchAsync(string searchText, List<IdentifiableObject> scopes, int pageNumber, int pageSize, CancellationToken cancellationToken)
        {
            // The token is passed to Task.Run, so it only stops the work from starting; once
            // running, the search is not interrupted by it.
            return await Task.Run(() =>
                {
                    try
                    {
                        var queryResult = new List<SearchResultItem>();
                        // An empty or null text counts as the same as an earlier empty or null
                        // text; otherwise the texts are compared ordinally.
                        var isSameSearchText = string.IsNullOrEmpty(searchText) 
                            ? string.IsNullOrEmpty(searchText) && string.IsNullOrEmpty(_searchText)
                            : searchText.Equals(_searchText);
                        scopes ??= new List<IdentifiableObject>();
                        // Scopes are compared in order, so the same scopes in a different order
                        // cause a new search.
                        var isSameScopes = Enumerable.SequenceEqual(scopes, _scopes);
                        int objectCount;
                        // A new search runs unless this is exactly the page after the last one
                        // served, with the same text and scopes; for example, after page 2, asking
                        // for page 4 or again for page 2 starts over.
                        if (pageNumber == 1 || pageNumber != _pageNumberSearch + 1 || !isSameSearchText || !isSameScopes)
                        {
                            if (!Session.FullTextIndex.CheckIsLoaded())
                            {
                                throw new Exception("Модуль быстрого поиска ещё не загружен");
                            }

                            var searchResult = Session.FullTextIndex.Search(searchText);
                            if (searchResult is null)
                            {
                                throw new Exception("Результат поиска null");
                            }

                            // Фильтруем результаты по заданным областям:
                            if (scopes.Count > 0)
                            {
                                IPropertyOwnerScope intersectUnion = null;
                                // Each scope is intersected with the results and the intersections
                                // are joined, so an object found in any of the scopes is kept.
                                foreach (var scopeObj in scopes)
                                {
                                    var scope = Session.Objects.Get<IPropertyOwnerScope>(PolynomApiExtensions.CreateIdentifier(scopeObj.ObjectId, scopeObj.TypeId));
                                    if (scope == null)
                                    {
                                        // An unknown scope fails the whole request instead of
                                        // being ignored.
                                        throw DataNotFoundException.PropertyOwnerScope(scopeObj.ObjectId, (int)scopeObj.TypeId);
                                    }

                                    intersectUnion = intersectUnion == null ? searchResult.Intersect(scope) : intersectUnion.Union(searchResult.Intersect(scope));
                                }

                                searchResult = intersectUnion;
                            }

                            IEnumerable<IPropertyOwnerScopeItem> fullProjectTree = searchResult!.GetPropertyOwnerScopeItems<IPropertyOwner>();
                            _searchResultEnumerator = fullProjectTree.GetEnumerator();
                            _searchText = searchText;
                            _scopes = scopes;
                            // Skips to the page start: with page size 10 and page 3, the first
                            // MoveNext sets Current to item 1 and the loop advances until the
                            // count reaches 21, leaving Current on item 21.
                            objectCount = 1;
                            _searchResultEnumerator.MoveNext();
                            while (objectCount <= pageSize * (pageNumber - 1) && _searchResultEnumerator.MoveNext())
                            {
                                objectCount++;
                            }

                            // A null Current means there are no results, or none at the page
                            // start, so an empty page is returned.
                            if (_searchResultEnumerator.Current == null)
                            {
                                return new PaginatedList<SearchResultItem>();
                            }
                        }

                        // Fills the page from the current item: for page 3 of size 10 the count
                        // starts at 20 and stops at 30, covering up to ten items.
                        objectCount = pageSize * (pageNumber - 1);
                        ProcessSearchResultItem(queryResult, ref objectCount);
                        while (objectCount < pageSize * pageNumber && _searchResultEnumerator.MoveNext())
                        {
                            ProcessSearchResultItem(queryResult, ref objectCount);
                        }

                        bool hasNextPage;
                        // This MoveNext also leaves the enumerator on the first item of the next
                        // page, which is where the continued path begins on the following call.
                        if (_searchResultEnumerator.MoveNext())
                        {
                            hasNextPage = true;
                        }
                        else
                        {
                            hasNextPage = false;
                        }

                        _pageNumberSearch = pageNumber;
                        // The count passed as total is the end index reached, such as 30 after a
                        // full page 3 of size 10, not the number of all results.
                        return new PaginatedList<SearchResultItem>(queryResult, objectCount, pageNumber, pageSize, hasNextPage);

                    }
                    catch (Exception e)
                    {
                        // The exception is written to the console and rethrown with its original
                        // stack trace.
                        Console.WriteLine(e);
                        throw;
                    }
                },
                cancellationToken);
        }

        /// <summary>
        /// Дополнить список результатами быстрого поиска.
        /// </summary>
        /// <param name="queryResult">Список для расширения.</param>
        /// <param name="endIndex">Индекс конечного элемента.</param>
        private void ProcessSearchResultItem(List<SearchResultItem> queryResult, ref int endIndex)
        {
            // The count is increased before any filtering, so left-out items still use up slots
            // and a page can hold fewer than pageSize items.
            endIndex++;
            var fullProjectTreeItem = _searchResultEnumerator.Current;
            if (fullProjectTreeItem == null)
            {
                return;
            }

            var propertyOwner = fullProjectTreeItem.PropertyOwner;
            // With the applicable-only filter on, objects whose applicability is Forbidden are left out
            // of the page.
            if (_viewApplicableOnly && propertyOwner is IApplicableApiObject applicableObject && applicableObject.Applicability == Applicability.Forbidden)
            {
                return;
            }

            // A group's path is its own path; elements and documents get the path of their owner
            // group; property owners of other types are not added.
            switch (propertyOwner)
            {
                case IGroup iGroup:
                    var group = _mapper.Map<IGroup, SearchResultItem>(iGroup);
                    group.Path = _mapper.Map(iGroup.GetPath());
                    queryResult.Add(group);
                    break;
                case IElement iElement:
                {
                    var element = _mapper.Map<IElement, SearchResultItem>(iElement);
                    element.Path = _mapper.Map(iElement.OwnerGroup.GetPath());
                    queryResult.Add(element);
                    break;
                }
                case IDocument iDocument:
                    var doc = _mapper.Map<IDocument, SearchResultItem>(iDocument);
                    doc.Path = _mapper.Map(iDocument.OwnerGroup.GetPath());
                    queryResult.Add(doc);
                    break;
            }
        }

        /// <inheritdoc />
        public async Task<PaginatedList<SearchResultTicket>> TicketSearchAsync(string ticketSearchText, int pageNumber, int pageSize, CancellationToken cancellationToken)
        {
            return await Task.Run(() =>
                {
                    try
                    {
                        var queryResult = new List<SearchResultTicket>();
                        var isSameSearchText = string.IsNullOrEmpty(ticketSearchText)
                            ? string.IsNullOrEmpty(ticketSearchText) && string.IsNullOrEmpty(_ticketSearchText)
                            : ticketSearchText.Equals(_ticketSearchText);
                        int fullProjectTreeItemsSkipCount;
                        // Same rule for reusing the cursor as in object search, without scopes.
                        if (pageNumber == 1 || pageNumber != _pageNumberTicketSearch + 1 || !isSameSearchText)
                        {
                            if (!Session.FullTextIndex.CheckIsLoaded())
                            {
                                throw new Exception("Модуль быстрого поиска ещё не загружен");
                            }

                            var searchResult = Session.FullTextIndex.Search(ticketSearchText);
                            if (searchResult is null)
                            {
                                throw new Exception("Результат поиска null");
                            }

                            // Фильтруем результаты по пространству "Карточки":
                            var concept = Session.Objects.GetKnownConcept(KnownConceptKind.Ticket);
                            // Results are limited by intersecting them with the known Ticket
                            // concept.
                            IEnumerable<IPropertyOwnerScopeItem> fullProjectTree = searchResult.Intersect(concept).GetPropertyOwnerScopeItems<IPropertyOwner>();
                            _ticketSearchResultEnumerator = fullProjectTree.GetEnumerator();
                            _ticketSearchText = ticketSearchText;
                            // Same skip-ahead as in object search: page 3 of size 10 leaves
                            // Current on the 21st result.
                            fullProjectTreeItemsSkipCount = 1;
                            _ticketSearchResultEnumerator.MoveNext();
                            while (fullProjectTreeItemsSkipCount <= pageSize * (pageNumber - 1) && _ticketSearchResultEnumerator.MoveNext())
                            {
                                fullProjectTreeItemsSkipCount++;
                            }

                            if (_ticketSearchResultEnumerator.Current == null)
                            {
                                return new PaginatedList<SearchResultTicket>();
                            }
                        }

                        fullProjectTreeItemsSkipCount = pageSize * (pageNumber - 1);
                        ProcessSearchResultTicket(queryResult, ref fullProjectTreeItemsSkipCount);
                        while (fullProjectTreeItemsSkipCount < pageSize * pageNumber && _ticketSearchResultEnumerator.MoveNext())
                        {
                            ProcessSearchResultTicket(queryResult, ref fullProjectTreeItemsSkipCount);
                        }

                        bool hasNextPage;
                        if (_ticketSearchResultEnumerator.MoveNext())
                        {
                            hasNextPage = true;
                        }
                        else
                        {
                            hasNextPage = false;
                        }

                        _pageNumberTicketSearch = pageNumber;
                        return new PaginatedList<SearchResultTicket>(queryResult, fullProjectTreeItemsSkipCount, pageNumber, pageSize, hasNextPage);

                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                        throw;
                    }
                },
                cancellationToken);
        }

        /// <summary>
        /// Дополнить список результатами быстрого поиска в случае модели для карточек.
        /// </summary>
        /// <param name="queryResult">Список для расширения.</param>
        /// <param name="endIndex">Индекс конечного элемента.</param>
        private void ProcessSearchResultTicket(List<SearchResultTicket> queryResult, ref int endIndex)
        {
            // Только Ticket, потому что поиск в контексте пространства концепта:
            if (_ticketSearchResultEnumerator.Current.PropertyOwner is ITicket ticket)
            {
                // A ticket is shown only if all tickets are visible or its creator is the same
                // object as the current user, compared by reference.
                if (_canSeeAllTickets || ReferenceEquals(ticket.Creator, Session.SecurityManager.CurrentUser))
                {
                    queryResult.Add(_mapper.Map<ITicket, SearchResultTicket>(ticket));
                }
            }

            // Increased for every item, shown or not, so hidden tickets still use page slots.
            endIndex++;
        }
    
        /// <inheritdoc />
        async Task<Plugins.Contracts.Interfaces.Models.Base.IPaginatedList<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search.ISearchResultTicket>> ITicketSearchService.SearchAsync(
            string searchText, int pageNumber, int pageSize, CancellationToken cancellationToken)
        {
            // Runs the ticket search and maps each ticket to the contract model, converting type
            // identifiers through their integer values.
            var page = await TicketSearchAsync(searchText, pageNumber, pageSize, cancellationToken);
            var items = page.Items.Select(i => (Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search.ISearchResultTicket)new Welletec.Polynom.Web.Api.Data.Models.Search.SearchResultTicket
            {
                ObjectId = i.ObjectId,
                TypeId = (Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType)(int)i.TypeId,
                Name = i.Name,
                Number = i.Number,
                IconCode = i.IconCode,
                IconColor = i.IconColor
            }).ToList();
            return new Plugins.Contracts.Models.Base.PaginatedList<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search.ISearchResultTicket>(
                items, page.TotalCount, page.PageNumber, page.PageSize);
        }
    }
}
