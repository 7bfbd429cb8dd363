/*
 * Holds one search task over hosts, built from three sub-models: OS parameters, installed products
 * and combinations of saved filters. LoadFilter fills the sub-models from a FilterModel, or from
 * its JSON, which is read from the database by ID when the model has none. Search runs each
 * sub-model that has conditions, and SearchFinish intersects their host-ID sets into Results.
 * GetFilterModel works the other way, turning the current conditions back into a FilterModel and
 * recursing through nested saved filters. Condition changes in any sub-model are forwarded through
 * ConditionsUpdatedNotify, and progress is reported through the start, finish, reset and load
 * events.
 */
namespace Welletec.GARVANEX.Console.Data
{
    using Microsoft.Extensions.Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Welletec.GARVANEX.Common;
    using Welletec.GARVANEX.Console.ConsoleCommon;
    using Welletec.GARVANEX.Console.Data.Model;
    using Welletec.GARVANEX.PGSQL;
    using Npgsql;

    /// <summary>
    /// Параметры запроса одной конетекстной задачи 
    /// </summary>
    public class SearchModel
    {
        #region Members
        /// <summary>
        /// Флаг готовности результатов поиска
        /// </summary>
        public bool searchCompleted;

        /// <summary>
        /// Контекст (тип продуктов) в котором выполнялась задача
        /// </summary>
        private OSEnum? searchedOS;

        /// <summary>
        /// Признак обработки запроса
        /// </summary>
        public bool SearchProcessed { get; set; } = false;

        /// <summary>
        /// Рабочее окружение
        /// </summary>
        private readonly WorkSpace workSpace;

        /// <summary>
        /// Фабрика логирования
        /// </summary>
        private readonly ILoggerFactory loggerFactory;

        /// <summary>
        /// Объект логирования
        /// </summary>
        private readonly ILogger logger;

        /// <summary>
        /// Управляет хранилищем параметров сканирования и отчетов
        /// </summary>
        private readonly ConsolePGSQLEngine pgEngine;

        /// <summary>
        /// Пользователь
        /// </summary>
        private readonly string Username;

        /// <summary>
        /// Описание запроса
        /// </summary>
        private readonly string Desc;
        #endregion

        #region Events
        /// <summary>
        /// Search raises SearchStartedNotify with a DataEventArgs that carries this model, and the
        /// SearchCompleted setter raises SearchFinishNotify with the result count; NoFindNotify and
        /// LoadFilterNotify pass a bool flag and the loaded filter as sender instead of this.
        /// </summary>
        public event EventHandler SearchStartedNotify;
        public event EventHandler SearchFinishNotify;
        public event EventHandler ResetFilterNotify;
        public event EventHandler NoFindNotify;
        public event EventHandler LoadFilterNotify;

        public event EventHandler ProductModelUpdatedNotify;

        /// <summary>
        /// Признак обновления условий поиска
        /// </summary>
        public event EventHandler ConditionsUpdatedNotify;
        #endregion

        #region Properties
        /// <summary>
        /// Признак готовности результатов поиска
        /// </summary>
        public bool SearchCompleted { get => searchCompleted; set
            {
                // Only a false-to-true change raises SearchFinishNotify, which is why Search sets
                // the flag to false before each run; setting true twice raises the event once.
                if (searchCompleted != value)
                {
                    searchCompleted = value;
                    if (searchCompleted)
                    {
                        // The count is 0 when Results is null.
                        SearchFinishNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.SEARCH_FINISH, Results?.Count ?? 0, "CurrentUser"));
                    }
                }
            } 
         }

        private bool welletecOnly = false;
        /// <summary>
        /// Признак наличия в комбинации условия только для собственного ПО производителя
        /// </summary>
        public bool WelletecOnly { get => welletecOnly; 
            set
            {
                if(welletecOnly != value)
                {
                    welletecOnly = value;
                    // The change is pushed to the product sub-model only when the value differs,
                    // so SearchProduct must already exist, as the constructor ensures.
                    SearchProduct.WelletecOnly = welletecOnly;
                 }
            } 
        }

        /// <summary>
        /// Контекст (тип продуктов) в котором выполнялась задача
        /// </summary>
        public OSEnum? SearchedOS
        {
            get => searchedOS;
            set
            {
                // Copied to SearchProduct only when NotEqvail reports a difference, keeping both
                // models in the same context.
                if (searchedOS.NotEqvail(value))
                {
                    searchedOS = value;
                    SearchProduct.SearchedOS = searchedOS;
                }
            }
        }

        /// <summary>
        /// Идентификаторы узлов по запросу
        /// </summary>
        public HashSet<int> Results { get; set; }

        public SearchOSModel SearchOS { get; set; }

        /// <summary>
        /// Поисковые условия по списку ПО
        /// </summary>
        public SearchProductsModel SearchProduct { get; set; }

        /// <summary>
        /// Условия по местоположению и группопринадлежности
        /// </summary>
        public SearchFilterModel SearchFilters { get; set; }

        /// <summary>
        /// GetSavedFilters replaces this list during LoadFilter, and the list is then handed by ref
        /// to SearchFilters.Load.
        /// </summary>
        public List<FilterModel> SavedFilters = [];
        /// <summary>
        /// Only LoadFilter replaces this.
        /// </summary>
        public FilterModel CurrentFilter { get; private set; } = new FilterModel();

        /// <summary>
        /// Контекст поиска
        /// </summary>
        public SEARCH_CONTEXT SearchContext { get; set; } = SEARCH_CONTEXT.os;

        /// <summary>
        /// Коллекция узлов, тестируемых на соответствие критериям поиска
        /// </summary>
        private HashSet<int> hosts = [];

        /// <summary>
        /// Признак задания условий по ОС
        /// </summary>
        public bool OSConditionsDefined { get; set; } = false;

        /// <summary>
        /// Признак задания условий по продуктам
        /// </summary>
        public bool ProductConditionsDefined { get; set; } = false;

        /// <summary>
        /// Признак задания условий по фильтрам
        /// </summary>
        public bool FiltersConditionsDefined { get; set; } = false;

        /// <summary>
        /// Признак обновления критериев поиска
        /// </summary>
        public bool ConditionsUpdated { get; set; } = false;
        public bool SelectedGroupsOnly { get; set; } = false;
        #endregion

        #region CTOR
        /// <summary>
        /// Инициирует объект параметров запроса поиска
        /// </summary>
        /// <param name="workSpace">Рабочее окружение</param>
        /// <param name="pgEngine">Управляет хранилищем параметров сканирования и отчетов</param>
        /// <param name="loggerFactory">Фабрика логирования</param>
        /// <param name="username">Пользователь</param>
        public SearchModel(WorkSpace workSpace, ConsolePGSQLEngine pgEngine, ILoggerFactory loggerFactory, string username, string desc, bool noUpdateFromDB = false)
        {
            this.pgEngine = pgEngine;
            this.loggerFactory = loggerFactory;
            this.workSpace = workSpace;
            Desc = desc;
            // The logger stays null when no factory is given.
            logger = loggerFactory?.CreateLogger<SearchModel>();
            Username = username;
            // noUpdateFromDB reaches only the OS sub-model.
            SearchOS = new SearchOSModel(pgEngine, loggerFactory, noUpdateFromDB);
            SearchProduct = new SearchProductsModel(workSpace, pgEngine, false, null, loggerFactory: loggerFactory);
            SearchFilters = new SearchFilterModel(workSpace, pgEngine, loggerFactory);
            // All three sub-models report to one handler, so an edit in any of them marks this
            // model as updated.
            SearchOS.ConditionsUpdatedNotify += OnConditionsUpdated;
            SearchProduct.ConditionsUpdatedNotify += OnConditionsUpdated;
            SearchFilters.ConditionsUpdatedNotify += OnConditionsUpdated;
        }
        #endregion

        /// <summary>
        /// The result combines the OS and product conditions of this model with one rebuilt
        /// FilterModel for each saved filter used as a condition.
        /// </summary>
        public async Task<FilterModel> GetFilterModel(bool topLevel = true)
        {
            FilterModel filter = new();

            string content = "";
            string name = "";
            // Example: OS info "A" and product info "B" give the name "A", a newline, then " B";
            // the content has a heading line before each part.
            if (!string.IsNullOrEmpty(SearchOS.ShortInfo))
            {
                content += $"По параметрам ОС:{Environment.NewLine} {SearchOS.ShortInfo}\n";
                name = SearchOS.ShortInfo;
            }
            if (!string.IsNullOrEmpty(SearchProduct.ShortInfo))
            {
                content += $"По установленному ПО:{Environment.NewLine} {SearchProduct.ShortInfo}\n";
                name += (string.IsNullOrEmpty(name) ? "" : Environment.NewLine) + " " + SearchProduct.ShortInfo;
            }

            if (!string.IsNullOrEmpty(SearchFilters.ShortInfo))
            {
                content += $"Комбинация фильтров:{Environment.NewLine} {SearchFilters.ShortInfo}\n";
                name += (string.IsNullOrEmpty(name) ? "" : Environment.NewLine) + " " + SearchFilters.ShortInfo;
            }
            filter.Name = name;
            filter.Author = Username;
            filter.CreateTime = DateTime.Now;
            filter.Content = content;
            filter.SerializableOSParams = SearchOS.GetSerializableParams();
            filter.OSConditions = SearchOS.SearchConditions;
            filter.OSParams = SearchOS.SearchParams;
            filter.JoinOS = SearchOS.joinConditionsAND;
            filter.ProductConditions = SearchProduct.Conditions;
            filter.JoinProduct = SearchProduct.joinConditionsAND;
            
            foreach (FilterModel filterCond in SearchFilters.Conditions)
            {
                // A throwaway child model per condition is loaded with topLevel false, so it uses
                // the condition's own fields rather than reloading JSON, and its GetFilterModel
                // recurses into any filters nested inside it.
                SearchModel search = new(workSpace, pgEngine, loggerFactory, Username, $"filter {filterCond.Name} {filterCond.ID}");
                await search.LoadFilter(filterCond, false);                
                FilterModel f = await search.GetFilterModel();
                if (f != null)
                {
                    // The identity fields are taken from the stored condition, since the child
                    // builds its own name, content and author from its conditions and from this
                    // user.
                    f.ID = filterCond.ID;
                    f.Name = filterCond.Name;
                    f.Content = filterCond.Content;
                    f.Author = filterCond.Author;
                    filter.FiltersConditions.Add(f);
                }
            }
            filter.JoinFilter = SearchFilters.joinConditionsAND;
            return filter;
        }

        #region Methods
        /// <summary>
        /// Вызывает событие обновления критериев поиска
        /// </summary>
        /// <param name="sender">Отправитель события</param>
        /// <param name="eArgs">Параметры события</param>
        private void OnConditionsUpdated(object sender, EventArgs eArgs)
        {
            // The original sub-model is forwarded as sender, not this model.
            ConditionsUpdated = true;
            ConditionsUpdatedNotify?.Invoke(sender, eArgs);
        }

        /// <summary>
        /// Вызывает событие отстутствия результатов поиска
        /// </summary>
        /// <param name="noFind">Признак отстутствия результатов поиска</param>
        public void SetNoFind(bool noFind)
        {
            // The flag itself, boxed, is the event sender.
            NoFindNotify?.Invoke(noFind, EventArgs.Empty);
        }

        /// <summary>
        /// Устанавливает признак задания условий по параметрам ОС, продуктам и фильтрам
        /// </summary>
        public void GetConditions()
        {
            // Refreshes the three flags without running a search.
            OSConditionsDefined = SearchOS.SearchConditionsDefined();
            ProductConditionsDefined = SearchProduct.SearchConditionsDefined();
            FiltersConditionsDefined = SearchFilters.SearchConditionsDefined();
        }

        public async Task Search(FilterModel filter, ConnectionResult con = null)
        {
            // Delegates to the top-level overload with the given connection.
            await Search(true, con);
        }

        /// <summary>
        /// Выполняет запрос по текущим условиям
        /// </summary>
        public async Task Search(bool topLevel, ConnectionResult sourceCon = null)
        {
            Results = [];
            SearchStartedNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.SEARCH_START, this, "CurrentUser"));
                            
            SearchProcessed = true;
            // Reset to false so that SearchFinish's later switch to true raises
            // SearchFinishNotify.
            SearchCompleted = false;

            OSConditionsDefined = SearchOS.SearchConditionsDefined();
            ProductConditionsDefined = SearchProduct.SearchConditionsDefined();
            FiltersConditionsDefined = SearchFilters.SearchConditionsDefined();
            if (OSConditionsDefined)
            {
                // OS conditions are always joined with AND here, whatever JoinOS a loaded filter
                // set.
                SearchOS.joinConditionsAND = true;
                // The sub-searches run one after another, all with the caller's connection.
                await SearchOS.Search(false, sourceCon);
            }
            if (ProductConditionsDefined)
            {
                await SearchProduct.Search(false, sourceCon);
            }
            if (FiltersConditionsDefined)
            {
                await SearchFilters.Search(topLevel, Username, loggerFactory, false, sourceCon);
            }
            SearchFinish();
        }

        /// <summary>
        /// Возвращает количество узлов в результате поиска
        /// </summary>
        /// <returns>Количество узлов в результате поиска</returns>
        public int ResultsCount()
        {
            // Safe before any search has run.
            if (Results == null) return 0;
            return Results.Count();
        }
        /// <summary>
        /// Объединяет результаты поиска
        /// </summary>
        public void SearchFinish()
        {
            // count tells the first contributing group, which seeds Results, from later ones,
            // which narrow it. Example: OS hosts {1,2,3} and product hosts {2,3,4} give {2,3};
            // with no group defined, Results stays empty.
            int count = 0;
            Results = [];
            try
            {
                if (OSConditionsDefined)
                {
                    count++;
                    if (count == 1)
                    {
                        // A null result from the first group seeds an empty set, so the final
                        // result is empty too.
                        Results = SearchOS.Results ?? [];
                    }
                    else if (SearchOS.Results != null && Results != null)
                        Results = [.. Results.Intersect(SearchOS.Results)];
                }
                if (ProductConditionsDefined)
                {
                    count++;
                    if (count == 1)
                    {
                        Results = SearchProduct.Results ?? [];
                    }
                    else if (SearchProduct.Results != null && Results != null)
                        Results = [.. Results.Intersect(SearchProduct.Results)];
                }
                if (FiltersConditionsDefined)
                {
                    count++;
                    if (count == 1)
                    {
                        Results = SearchFilters.Results ?? [];
                    }
                    else if (SearchFilters.Results != null && Results != null)
                        Results = [.. Results.Intersect(SearchFilters.Results)];
                }
            }
            catch { }
            finally
            {
                // The flags are set even if combining throws, so SearchFinishNotify always fires
                // with whatever Results holds.
                SearchProcessed = false;
                SearchCompleted = true;
            }
        }

        /// <summary>
        /// Обнуляет результаты выполенния запроса
        /// </summary>
        public void ResetFilter()
        {
            // Setting the field directly raises no finish event, and Results is left as it was.
            searchCompleted = false;
            SearchOS.UpdateCriteria();
            SearchProduct.UpdateCriteria();
            SearchFilters.UpdateCriteria();
            ResetFilterNotify?.Invoke(this, EventArgs.Empty);
        }        

        public async Task<bool> LoadFilter(FilterModel loadFilter, bool topLevel, ConnectionResult sourceCon = null)
        {
            bool result = false;
            using ConnectionResult con = await pgEngine.GetConnectionAsync(nameof(LoadFilter), sourceCon); 
            // On a failed connection it returns false without touching the sub-models or raising
            // LoadFilterNotify.
            if (!con.IsSuccess)
            {
                return false;
            }
            FilterModel filter = loadFilter;
            if (topLevel)
            {
                // Only a top-level load clears existing conditions; nested loads add to a fresh
                // child model.
                SearchOS.ClearConditions();
                SearchProduct.ClearConditions();
                SearchFilters.ClearConditions();
                string json = filter.Json;
                // Falls back to the JSON stored under the filter's ID when the model carries none.
                if(string.IsNullOrEmpty(json)) json = pgEngine.GetFilterJson(loadFilter.ID, con.Connection);
                if (!string.IsNullOrEmpty(json))
                {
                    // If deserializing yields null, the else branch below loads from the JSON
                    // fields of the original loadFilter.
                    filter = FilterModel.Deserialize(json);
                }
            }
            if (filter != null)
            {
                CurrentFilter = filter;
                await GetSavedFilters(con);
                // The JSON form takes precedence; on that path, filter conditions and join flags
                // are not restored.
                if (!string.IsNullOrEmpty(filter.JsonOS) || ! string.IsNullOrEmpty(filter.JsonProducts))
                {
                    if (!string.IsNullOrEmpty(filter.JsonOS))
                    {
                        SearchOS.Load(filter.JsonOS);
                    }
                    if (!string.IsNullOrEmpty(filter.JsonProducts))
                    {
                        await SearchProduct.Load(filter.JsonProducts);
                    }
                }
                else
                {
                    SearchOS.Load(filter.SerializableOSParams);
                    SearchOS.joinConditionsAND = filter.JoinOS;
                    SearchProduct.Conditions = filter.ProductConditions;
                    SearchProduct.joinConditionsAND = filter.JoinProduct;
                    await SearchProduct.Load();
                    SearchFilters.Conditions = filter.FiltersConditions;
                    // The saved-filter list was refreshed just above, before it is passed.
                    SearchFilters.Load(ref SavedFilters);
                    SearchFilters.joinConditionsAND = filter.JoinFilter;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(loadFilter.JsonOS))
                {
                    SearchOS.Load(loadFilter.JsonOS);
                }
                if (!string.IsNullOrEmpty(loadFilter.JsonProducts))
                {
                    await SearchProduct.Load(loadFilter.JsonProducts);
                }
            }
            // True when any of the three sub-models ended up with conditions.
            result = SearchProduct.SearchConditionsDefined() || SearchOS.SearchConditionsDefined() || SearchFilters.SearchConditionsDefined();
            SearchOS.UpdateCriteria();
            SearchProduct.UpdateCriteria();
            SearchFilters.UpdateCriteria();
            // The filter that was passed in is the sender, not the deserialized copy.
            LoadFilterNotify?.Invoke(loadFilter, EventArgs.Empty);
            return result;
        }
        public async Task GetSavedFilters(ConnectionResult con)
        {
            // The list is fetched through pgEngine; the con argument is not passed on.
            SavedFilters = await FilterModel.GetSavedFilters(pgEngine);
        }
        #endregion Methods
    }
}
