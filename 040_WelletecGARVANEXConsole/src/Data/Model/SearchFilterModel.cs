/*
 * Holds a list of FilterModel conditions joined by AND or OR. A search runs each filter separately
 * through its own SearchModel and then merges the resulting ID sets. Conditions can be saved to
 * and restored from JSON, and Load matches restored conditions against the caller's saved-filter
 * list to mark them as selected. UpdateCriteria and GetCriteria build the readable criteria lines
 * and ShortInfo; Search rebuilds these first and then appends the count. ConditionsUpdatedNotify
 * fires when the conditions are cleared and whenever the selection of a filter added through
 * AddFilter changes.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;
using Grpc.Core;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Console.Data.Model
{
    public class SearchFilterModel
    {
        public List<FilterModel> Conditions { get; set; } = new List<FilterModel>();
        /// <summary>
        /// When true, per-filter results are intersected and ShortInfo uses the "ВСЕМ" wording;
        /// when false, they are united and the "любому" wording is used.
        /// </summary>
        public bool joinConditionsAND { get; set; }

        /// <summary>
        /// Null until Search first runs; after that it is the merged set of matching IDs.
        /// </summary>
        public HashSet<int>? Results { get; set; } = null;
        public string ResultsCount { get; set; } = "";     // {Найдено: x из y}
        public List<string> ResultsText = new List<string>();
        public List<ProductTextCondition>? TextConditions { get; set; } = null;

        public string ShortInfo = string.Empty; // {(И|ИЛИ): {один, два, три}} информация для отображения в гриде

        private Microsoft.Extensions.Logging.ILogger? logger = null;
        // ссылка на объект с подключением к БД
        private ConsolePGSQLEngine? pgEngine = null;
        private readonly WorkSpace workSpace;

        public event EventHandler? ConditionsUpdatedNotify;
        public event EventHandler? FromDBUpdatedNotify;

        #region Constructors

        public SearchFilterModel(WorkSpace workSpace, ConsolePGSQLEngine pgEngine, ILoggerFactory loggerFactory)
        {
            this.pgEngine = pgEngine;
            this.workSpace = workSpace;
            // Replaces the null declared on the property, so TextConditions starts as an empty
            // list once constructed.
            this.TextConditions = new List<ProductTextCondition>();
            // The null-conditional call leaves logger null if a null factory is passed in.
            logger = loggerFactory?.CreateLogger<SearchFilterModel>();
        }

        #endregion

        #region Methods

        public void ClearConditions()
        {
            Conditions.Clear();
            ResultsText.Clear();
            ShortInfo = string.Empty;
            ConditionsUpdatedNotify?.Invoke(null, EventArgs.Empty);
        }

        public bool SearchConditionsDefined()
        {
            return SearchConditionsCount() > 0;
        }

        public int SearchConditionsCount()
        {
            // The null-conditional guards against Conditions having been set to null through its
            // setter, in which case the count is 0.
            return Conditions?.Count() ?? 0;
        }

        public void AddFilter(FilterModel filter)
        {
            // The anonymous handler cannot be detached later, so it stays subscribed after
            // RemoveFilter. Adding the same filter twice attaches it twice and raises
            // ConditionsUpdatedNotify twice per change.
            filter.SelectorNotify += (sender, eArgs) =>
            {
                ConditionsUpdatedNotify?.Invoke(sender, eArgs);
            };
            
            Conditions.Add(filter);
        }
        public void RemoveFilter(FilterModel filter)
        {
            // If the filter was selected, clearing IsSelected first raises SelectorNotify, and
            // subscribers hear about the removal through ConditionsUpdatedNotify.
            filter.IsSelected = false;
            Conditions.Remove(filter);
        }

        #endregion

        #region Private methods
        public void UpdateCriteria()
        {
            ResultsText.Clear();
            ResultsText.Add("Критерии поиска:");
            // ShortInfo is passed directly as the out target, so it is overwritten each time, and
            // becomes "" when there are no conditions.
            ResultsText.AddRange(GetCriteria(out ShortInfo));
        }

        public List<string> GetCriteria(out string shortInfo)
        {
            shortInfo = ""; // информация для отображения краткую

            List<string> res = new List<string>();
            string joinString = joinConditionsAND ? "И" : "ИЛИ";
            if (Conditions.Count > 0)
            {
                // Example: with AND and filters named A and B, shortInfo becomes the "ВСЕМ" prefix
                // followed by " {A}  {B} ", and res holds " {A} " and " {B} ".
                shortInfo = joinConditionsAND ?
                    "ПК соответствует ВСЕМ этим фильтрам: " :
                    "ПК соответствует любому из фильтров: ";
                foreach (var f in Conditions)
                {
                    res.Add($" {{{f.Name}}} ");
                    shortInfo += $" {{{f.Name}}} ";
                }
            }

            return res;
        }

        public string Serialize()
        {
            try
            {
                // Only the condition list is serialized; the join flag, results and texts are not
                // part of the JSON.
                return JsonSerializer.Serialize(Conditions, CommonSerializeOptions.Get());
            }
            catch
            {
                return string.Empty;
            }
        }

        public bool Deserialize(string json)
        {
            // Conditions is reset before parsing, so a failure leaves an empty list and returns
            // false, while the JSON text null returns true with an empty list. Restored filters do
            // not go through AddFilter, so their selection changes are not relayed.
            Conditions = new List<FilterModel>();
            try
            {
                var data = JsonSerializer.Deserialize<List<FilterModel>>(json, CommonSerializeOptions.Get());

                if (data != null) Conditions = data;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// For each condition, a matching saved filter is marked selected. A condition with no
        /// match is instead added to savedFilters itself, marked selected and NotFound, so a later
        /// ReloadFilterList keeps it.
        /// </summary>
        public void Load(ref List<FilterModel> savedFilters)
        {
            foreach (var cond in Conditions)
            {
                FilterModel? f = null;
                // With ID 0 the condition is matched by name, and the first saved filter with that
                // name wins.
                if (cond.ID == 0)
                    f = savedFilters.Find(f => f.Name == cond.Name);
                else
                    f = savedFilters.Find(f => f.ID == cond.ID);
                
                if (f != null)
                {
                    f.IsSelected = true;        // приверка
                } else
                {
                    cond.IsSelected = true;     // т.к. у фильтра могла измениться свойства выбран|невыбран
                    cond.NotFound = true;       // отметка, что фильтр не найден, т.к. сброшен вместе с условиями поиска
                    savedFilters.Add(cond);     // в списке сохранённых фильтров не будет такого фильтра, добавляем для наглядности
                }
            }
        }

        public async Task<bool> Search(bool topLevel, string username, ILoggerFactory? loggerFactory, bool logIt, ConnectionResult con)
        {
            Results = new HashSet<int>();
            // UpdateCriteria clears ResultsText and writes the criteria lines, so the count lines
            // appended at the end follow them.
            UpdateCriteria();

            bool noLookAnymore = false;

            Results = new HashSet<int>();
            int i = 0;
            foreach (FilterModel filter in Conditions)
            {
                // Each filter gets its own SearchModel. LoadFilter has to complete before Search,
                // and both use the caller's connection.
                SearchModel searchModel = new SearchModel(workSpace, pgEngine, loggerFactory, username, $"filter {filter.Name} {filter.ID}", false);
                await searchModel.LoadFilter(filter, topLevel, con);
                await searchModel.Search(false, con);
                // A null result is treated as an empty set, which under AND empties the merged
                // results.
                HashSet<int> result = searchModel.Results ?? new HashSet<int>();
                i++;
                // The first filter seeds the set and later filters merge into it. Example: {1,2,3}
                // then {2,3,4} gives {2,3} under AND and {1,2,3,4} under OR.
                if (i == 1)
                {
                    Results = result.Distinct().ToHashSet();
                }
                else
                {
                    if (joinConditionsAND)
                        Results = Results.Intersect(result).Distinct().ToHashSet();
                    else
                        Results = Results.Union(result).Distinct().ToHashSet();
                }

                // Once an AND intersection is empty, no later filter can add IDs, so the remaining
                // filters are skipped. With no conditions at all, Results stays empty and the
                // count is 0.
                if (Results.Count() == 0 && joinConditionsAND)
                {
                    // результата объединения И всегда будет пустым
                    noLookAnymore = true;
                }

                if (noLookAnymore)
                {
                    break;
                }
            }

            ResultsText.Add("");
            ResultsText.Add($"Найдено - {Results.Count}");
            ResultsCount = $"Найдено: {Results.Count}";

            // Always returns true; exceptions thrown by SearchModel propagate to the caller.
            return true;
        }

        #endregion
    }
}
