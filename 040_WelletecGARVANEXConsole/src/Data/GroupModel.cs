/*
 * Holds one group's data and its UI state: selection, fixing for the current user, and the search
 * results of a dynamic group. IsSelected keeps two flags and picks one by the parent GroupList's
 * TaskMode. UpdateAsync runs a dynamic group's filter under a one-slot semaphore and reports
 * progress through UpdateNotify and UpdateProcessed. FixUser and UnfixUser edit who_fixed in
 * public.group, then reread it to recompute Fix.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data.Model;
using Welletec.GARVANEX.PGSQL;
using Microsoft.Extensions.Logging;
using Npgsql;
using System;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data
{
    public class GroupModel
    {
        public int Id { get; set; } = 0;
        public bool DomainGroup { get; set; } = false;
        public bool Temp { get; set; } = false;
        /// <summary>
        /// A group is dynamic exactly when a parsed Filter is attached.
        /// </summary>
        public bool Dynamic { get => Filter != null; }
        public string SortName
        {
            get
            {
                // Id -1 gives an empty key, which orders before all others. Fixed groups get a
                // leading space so that, compared ordinally, they sort ahead of letter-initial
                // names; e.g. fixed "Ops" gives " ops", unfixed gives "ops".
                return Id == -1 ? "" : (Fix ? " " : "") + Name.ToLower();
            }
        }
        public GroupList Parent { get; set; } = null;

        public event EventHandler? SelectorNotify;
        private bool isSelectedForTask = false;
        private bool isSelected = false;
        public bool IsSelected
        {
            get
            {
                // Without a parent the getter always reports false, though the setter still stores
                // the value in isSelected.
                if (Parent != null)
                {
                    return Parent.TaskMode ? isSelectedForTask : isSelected;
                }
                else return false;
            }
            set
            {
                if (Parent != null && Parent.TaskMode)
                {
                    if (isSelectedForTask != value)
                    {
                        isSelectedForTask = value;
                        // SelectorNotify fires only when the flag for the current mode actually
                        // changes.
                        SelectorNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.SELECT, this, "CurrentUser", false, false));
                    }
                }
                else
                {
                    if (isSelected != value)
                    {
                        isSelected = value;
                        SelectorNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.SELECT, this, "CurrentUser", false, false));
                    }
                }
            }
        }
        public string Name { get; set; } = "";
        public string Domain { get; set; } = "";
        public string Description { get; set; } = "";
        public string Author { get; set; } = "";
        public bool Personal { get; set; } = false;
        public bool BlackLabel { get; set; } = false;
        public bool Fix { get; set; } = false;
        public bool Selection { get; set; } = false;
        public string FilterJson { get; set; } = string.Empty;        
        /// <summary>
        /// Starts one day in the past and becomes the current time after a successful search in
        /// UpdateAsync.
        /// </summary>
        public DateTime UpdatedAt { get; set; } = DateTime.Now.AddDays(-1);        
        public FilterModel? Filter { get; set; } = null;
        public SearchModel? GroupSearchModel { get; set; } = null;
        public bool Isolated { get; set; } = false;
        public bool FilterSuit { get; set; } = false;
        public event EventHandler? UpdateNotify;
        public bool UpdateProcessed { get; set; } = false;
        /// <summary>
        /// A single slot, so only one UpdateAsync per group runs its body at a time.
        /// </summary>
        public SemaphoreSlim UpdateSemaphore = new SemaphoreSlim(1);

        /// <summary>
        /// Copies identity, text fields, Isolated and the same Filter instance; Fix, Temp,
        /// selection, UpdatedAt and search results keep their defaults.
        /// </summary>
        public GroupModel(GroupList? parent, GroupModel source)
        {
            Parent = parent;
            Id = source.Id;
            Name = source.Name;
            Domain = source.Domain;
            Description = source.Description;
            Author = source.Author;
            Personal = source.Personal;
            FilterJson = source.FilterJson;
            Filter = source.Filter;
            DomainGroup = Domain != "";
            Isolated = source.Isolated;
        }        
        public GroupModel() { }

        public GroupModel(GroupList? parent, int id, string name, string description, string author, bool personal, string filterJson = "", string domain = "") 
        {
            Parent = parent;
            Id = id;
            Name = name;
            Domain = domain;
            Description = description;
            Author = author;
            Personal = personal;
            // Filter is not parsed here, so the group stays non-dynamic until Filter is set or
            // UpdateAsync loads it.
            DomainGroup = domain != "";
            FilterJson = filterJson;
        }

        public async Task UpdateAsync(WorkSpace workSpace, ConsolePGSQLEngine pgEngine, ILoggerFactory loggerFactory, string username, bool manual = false)
        {
            // A group without filter JSON is static, and the call does nothing.
            if (!string.IsNullOrEmpty(FilterJson))
            {
                // If another update holds the semaphore for over a second, this call returns
                // without raising any notification.
                if (!await UpdateSemaphore.WaitAsync(1000)) return;
                try
                {
                    UpdateProcessed = true;
                    // Subscribers see UpdateProcessed as true while the work runs.
                    UpdateNotify?.Invoke(this, EventArgs.Empty);

                    if (Filter == null)
                    {
                        // Loads the stored conditions by Id only when no parsed filter is
                        // attached.
                        Filter = pgEngine.GetDynamicGroupSearchConditions(Id);
                    }
                    if (Filter != null)
                    {
                        using (ConnectionResult con = await pgEngine.GetConnectionAsync("GroupModel.Update"))
                        {                            
                            // On a failed connection no search runs, and UpdatedAt is left
                            // unchanged.
                            if (con.IsSuccess)
                            {                                
                                GroupSearchModel = new SearchModel(workSpace, pgEngine, loggerFactory, username, "group filter(update)", false);
                                await GroupSearchModel.LoadFilter(Filter, true, con);                                
                                await GroupSearchModel.Search(Filter, con);
                                if (manual)
                                {
                                    await Task.Delay(500);
                                }
                                UpdatedAt = DateTime.Now;
                                UpdateNotify?.Invoke(this, EventArgs.Empty);
                            }
                        }
                    }
                }
                finally
                {
                    UpdateProcessed = false;
                    UpdateSemaphore.Release();
                }
                // The last notification comes after UpdateProcessed is reset, so listeners see the
                // finished state.
                UpdateNotify?.Invoke(this, EventArgs.Empty);
            }
        }

        private static string SqlText(string? value)
        {
            // Doubles single quotes for use inside a SQL string literal; null becomes empty.
            return (value ?? "").Replace("'", "''");
        }

        public void FixUser(ConsolePGSQLEngine pgEngine, string Username)
        {
            // Escapes backslashes and double quotes for a PostgreSQL array element before SqlText
            // doubles single quotes; e.g. O'Neil ends up as '{"O''Neil"}'.
            string arrayItem = (Username ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
            // Appends a one-element array, so calling this twice stores the user twice.
            string sql = $"UPDATE public.group SET who_fixed = who_fixed || '{{\"{SqlText(arrayItem)}\"}}' WHERE id = {Id}";
            pgEngine.ExecuteSQL(sql);
            // Rereads the array so Fix matches the database; a null result leaves Fix unchanged.
            object o = pgEngine.GetObject($"SELECT who_fixed FROM public.group WHERE id = {Id}");
            if (o != null)
            {
                string[] whoFix4 = CommonFunc.DBStringArray(o);
                Fix = whoFix4 != null ? whoFix4.Contains(Username) : false;
            }
        }

        public void UnfixUser(ConsolePGSQLEngine pgEngine, string Username)
        {
            // ARRAY_REMOVE drops every matching entry, including duplicates left by repeated
            // FixUser calls.
            string sql = $"UPDATE public.group SET who_fixed = ARRAY_REMOVE(who_fixed, '{SqlText(Username)}') WHERE id = {Id}";
            pgEngine.ExecuteSQL(sql);
            object o = pgEngine.GetObject($"SELECT who_fixed FROM public.group WHERE id = {Id}");
            if (o != null)
            {
                string[] whoFix4 = CommonFunc.DBStringArray(o);
                Fix = whoFix4 != null ? whoFix4.Contains(Username) : false;
            }
        }
    }
}
