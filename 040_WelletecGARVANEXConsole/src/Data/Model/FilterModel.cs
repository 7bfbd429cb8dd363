/*
 * Describes one saved search filter: its name and text, OS parameters, product conditions and
 * nested filters, with a join flag for each group. It converts to and from JSON using the shared
 * serializer options. Members marked JsonIgnore hold UI and load state, such as selection, the
 * not-found mark and the raw JSON columns read from the database. ReloadFilterList reads the
 * stored filters through GetSavedFilters and merges them by ID into a list the caller owns.
 * Setting IsSelected raises SelectorNotify only when the value actually changes.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;

namespace Welletec.GARVANEX.Console.Data.Model
{
    public class FilterModel
    {
        #region Methods

        /// <summary>
        /// Any serializer exception is swallowed and an empty string is returned, so callers must
        /// treat "" as failure.
        /// </summary>
        public string Serialize()
        {
            try
            {
                return JsonSerializer.Serialize(this, CommonSerializeOptions.Get());
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null both when the JSON cannot be parsed and when it parses to a JSON null; the
        /// two cases cannot be told apart.
        /// </summary>
        public static FilterModel? Deserialize(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<FilterModel>(json, CommonSerializeOptions.Get());
            }
            catch
            {
            }
            
            return null;
        }

        #endregion

        #region Events

        public event EventHandler? SelectorNotify;

        #endregion

        #region Static events

        public static event EventHandler? FilterAdd;

        public static event EventHandler? FilterRemove;

        #endregion Events

        #region Fields

        /// <summary>
        /// An ID of 0 is what SearchFilterModel.Load treats as having no database ID, and in that
        /// case it matches the filter by Name instead.
        /// </summary>
        public int ID { get; set; } = 0;

        public string Name { get; set; } = string.Empty;

        public string Content { get; set; } = string.Empty;

        public string Author { get; set; } = string.Empty;

        public DateTime CreateTime { get; set; }

        public Dictionary<string, string> SerializableOSParams = new Dictionary<string, string>();
        /// <summary>
        /// OSParams is left out of JSON, so only the plain string dictionary above it is part of
        /// the serialized form.
        /// </summary>
        [JsonIgnore]
        public SearchOSParams OSParams { get; set; } = new SearchOSParams();
        public bool JoinOS { get; set; } = false;

        public List<ProductConditions> ProductConditions { get; set; } = new List<ProductConditions>();
        public bool JoinProduct { get; set; } = false;

        /// <summary>
        /// Nested filters are themselves FilterModel instances, so serialized output can hold
        /// filters inside filters to any depth.
        /// </summary>
        public List<FilterModel> FiltersConditions { get; set; } = new List<FilterModel>();
        public bool JoinFilter { get; set; } = false;

        [JsonIgnore]
        public List<string>? OSConditions { get; set; }
        [JsonIgnore]
        public bool NotFound { get; set; } = false;    // данный фильтр не найден в сохранённых
        [JsonIgnore]
        private bool isSelected = false;

        #endregion

        #region Fields paste from ByCalculatedFields

        [JsonIgnore]
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // Because of this check, assigning the value a filter already has raises nothing;
                // SearchFilterModel relays each real change as ConditionsUpdatedNotify.
                if (isSelected != value)
                {
                    isSelected = value;
                    SelectorNotify?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        [JsonIgnore]
        public bool Suit { get; set; } = true;
        [JsonIgnore]
        public string JsonOS { get; set; } = string.Empty;
        [JsonIgnore]
        public string JsonProducts { get; set; } = string.Empty;
        /// <summary>
        /// Holds the whole stored JSON from column 7 of the saved-filter row; JsonOS and
        /// JsonProducts hold columns 5 and 6.
        /// </summary>
        [JsonIgnore]
        public string Json { get; set; } = string.Empty;

        #endregion

        #region Constructors

        public FilterModel()
        {
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Перезагрузка списка сохранённых фильтров и проверка выбранных фильтров
        /// </summary>
        public static async Task ReloadFilterList(bool combineMode, List<FilterModel> savedFilters, ConsolePGSQLEngine pgEngine, ConnectionResult? con = null)
        {
            // When the connection fails, GetSavedFilters returns an empty list. In that case
            // nothing is added, and every entry in savedFilters is removed except those selected
            // in combine mode or marked NotFound.
            List<FilterModel> filters = await GetSavedFilters(pgEngine, con);
            // добавление фильтров
            if (filters.Count() > 0)
            {
                foreach (var filter in filters)
                {
                    // Matching is by ID only. An entry already present keeps its own field values
                    // and selection state, and the freshly read copy is discarded.
                    var found = savedFilters.Find(f => f.ID == filter.ID);
                    if (found == null)
                    {
                        savedFilters.Add(filter);
                    }
                }
            }

            // удаление фильтров
            List<int> removeIds = new List<int>();
            // IDs are collected first and removed after the loop, because removing items from
            // savedFilters while a foreach is enumerating it would throw.
            foreach (var filter in savedFilters)
            {
                var found = filters.Find(f => f.ID == filter.ID);
                if (found == null)
                {
                    // The two empty branches below exist only to keep their filters. Example: a
                    // filter that is missing from the database but is selected with combineMode
                    // true is kept in the list.
                    if (combineMode && filter.IsSelected)
                    {
                        // Сохранённый фильтр в режиме объедения условий
                        // если его удалить из сохранённых - пользователь потеряет возможность использовать такой режим поиска
                        // этот фильтр в СК - не сохранённый => чтобы на клиенте не запутавться - выбранным помечен фильтр не будет
                    }
                    else
                        if (filter.NotFound)
                    {
                        // это условия загружены в Поиск, но фильтр не был найден в таблице сохранённых фильтров
                        // останется в списке в единственном экземпляре, т.к. в сохранённых его всё равно не будет
                    }
                    else
                        removeIds.Add(filter.ID);
                }
            }
            if (removeIds.Count() > 0)
            {
                // Removal goes by ID, so every entry carrying a collected ID is removed, including
                // duplicates.
                savedFilters.RemoveAll(f => removeIds.Contains(f.ID));
            }
        }

        public static async Task<List<FilterModel>> GetSavedFilters(
            ConsolePGSQLEngine pgEngine,
            ConnectionResult? sourceCon = null)
        {
            List<FilterModel> filters = new List<FilterModel>();
            // The optional source connection is handed to GetConnectionAsync under the
            // "GetSavedFilters" label, and the using block disposes the returned result when the
            // method exits.
            using (ConnectionResult con = await pgEngine.GetConnectionAsync("GetSavedFilters", sourceCon))
            {
                // A failed connection yields an empty list rather than an exception.
                if (!con.IsSuccess)
                {
                    return filters;
                }

                // Row values are read by position (0 ID, 1 author, 2 name, 3 content, 4 creation
                // time, 5 OS JSON, 6 products JSON, 7 full JSON). Any change to the column order
                // returned by pgEngine.GetSavedFilters would put values into the wrong fields.
                var lObj = pgEngine.GetSavedFilters(con.Connection!);
                if (lObj != null && lObj.Count() > 0)
                {
                    foreach (var o in lObj)
                    {
                        string json = o[7].DBString("");

                        // Only the raw JSON strings are stored here; OSParams, ProductConditions
                        // and FiltersConditions keep their empty defaults.
                        FilterModel filter = new FilterModel();
                        filter.ID = o[0].DBInt();
                        filter.Json = json;
                        filter.Author = o[1].DBString("");
                        filter.Name = o[2].DBString("");
                        // Content is the only text column that is trimmed.
                        filter.Content = o[3].DBString("").Trim();
                        // This column has no fallback value. A null gives DateTime.MinValue, while
                        // a DBNull or a value that is not a date throws and aborts the whole load.
                        filter.CreateTime = Convert.ToDateTime(o[4]);
                        filter.JsonOS = o[5].DBString("");
                        filter.JsonProducts = o[6].DBString("");
                        
                        filters.Add(filter);
                    }
                }

                return filters;
            }
        }

        #endregion
    }
}
