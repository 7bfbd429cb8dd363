/*
 * Keeps an in-memory dictionary of group models keyed by id, alongside built-in entries at
 * negative ids: -1 for the common group, -100 for server agents, and -2/-3 for selection
 * pseudo-groups while SelectionGroupsVisible is on. Adding, editing and removing a group first
 * writes through the PostgreSQL engine, then changes the dictionary and broadcasts through
 * workSpace.NotifyPlease. Workspace events come back into OnGroupAdded, OnGroupRemoved and
 * OnGroupChanged, which resync with the database through Update and re-raise the event to
 * subscribers. Reload rebuilds everything from scratch, and per-group selection changes are
 * forwarded as SelectorNotify.
 */
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.PGSQL;
using Microsoft.Extensions.Logging;
using Npgsql;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data
{
    public class GroupList
    {
        /// <summary>
        /// Shared workspace: the source of the group added, removed and changed events, and the
        /// target of NotifyPlease broadcasts.
        /// </summary>
        private readonly WorkSpace workSpace;
        private readonly ILoggerFactory loggerFactory;
        private readonly ILogger? logger;
        private ConsolePGSQLEngine pgEngine;

        private string username { get; set; }

        /// <summary>
        /// Backing field that Reload also reads, so the -2/-3 pseudo-groups are re-created after
        /// the dictionary is cleared.
        /// </summary>
        bool _selectionGroupsVisible = false;
        public GroupModel CurrentGroup;
        public bool SelectionGroupsVisible
        {
            get => _selectionGroupsVisible;
            set
            {
                // Only a real change touches the dictionary, so setting the same value twice never
                // adds or removes the pseudo-groups again.
                if (_selectionGroupsVisible != value)
                {
                    _selectionGroupsVisible = value;
                    if (value)
                    {
                        Data.TryAdd(-2, new GroupModel() { Id = -2, Selection = true, Name = "Все выбранные ПК" });
                        Data.TryAdd(-3, new GroupModel() { Id = -3, Selection = true, Name = "Все невыбранные ПК" });
                    }
                    else
                    {
                        Data.TryRemove(-2, out _);
                        Data.TryRemove(-3, out _);
                    }
                }
            }
        }
        public bool TaskMode { get; set; }

        public ConcurrentDictionary<int, GroupModel> Data { get; set; }
        /// <summary>
        /// The built-in -1 entry, or null when it is absent, for example before the first Reload.
        /// </summary>
        public GroupModel Common
        {
            get
            {
                if (Data.TryGetValue(-1, out var ret))
                    return ret;
                else
                    return null;
            }
        }

        public event EventHandler UpdateNotify;
        public event EventHandler CurrentChangeNotify;
        public event EventHandler ReloadNotify;
        public event EventHandler SelectorNotify;
        public event EventHandler GroupRemovedNotify;
        public event EventHandler GroupAddedNotify;
        public event EventHandler GroupChangedNotify;

        /// <summary>
        /// Set true by SelectAllGroups so the per-group events it triggers do not each raise
        /// SelectorNotify.
        /// </summary>
        bool MassiveSelectChanged { get; set; } = false;

        public GroupList(WorkSpace workSpace, WorkArea area, ConsolePGSQLEngine pgEngine, ILoggerFactory loggerFactory, string username)
        {
            this.pgEngine = pgEngine;
            Data = new ConcurrentDictionary<int, GroupModel>();
            this.username = username;

            this.workSpace = workSpace;
            this.loggerFactory = loggerFactory;
            logger = loggerFactory?.CreateLogger<GroupList>();
            // These subscriptions are how broadcasts sent through NotifyPlease, including this
            // instance's own, come back into the Update resync.
            workSpace.GroupAddedNotify += OnGroupAdded;
            workSpace.GroupRemovedNotify += OnGroupRemoved;
            workSpace.GroupChangedNotify += OnGroupChanged;
            // Task-mode tracking is wired only when the area has a manager; otherwise TaskMode
            // keeps its default of false.
            if (area.manager != null)
            {
                area.manager.TaskModeNotify += OnTaskModeChanged;
            }
        }

        public int Count() => Data.Count;

        /// <summary>
        /// Registers a group that already exists in the database, found during an Update resync,
        /// and announces it without writing to the database.
        /// </summary>
        private void Add(GroupModel group)
        {
            group.Parent = this;
            group.SelectorNotify += OnGroupSelectChanged;
            group.UpdateNotify += (sender, eargs) => { UpdateNotify?.Invoke(sender, eargs); };
            Data.TryAdd(group.Id, group);
            workSpace.NotifyPlease(group.Id, new DataEventArgs(INTERNAL_EVENT.GROUP_ADDED, group.Name, username, false, false));
        }

        /// <summary>
        /// Persists the group first, and only on success registers it locally. A positive first
        /// element of the engine result counts as success and is the id sent with the notification;
        /// the dictionary is keyed by group.Id. On failure it returns null and the engine's
        /// message.
        /// </summary>
        public (GroupModel, string) Add(GroupModel group, bool setCurrent, ConnectionResult con = null)
        {
            var ret = pgEngine.AddNewGroup(group, con);
            if (ret.Item1 > 0)
            {
                group.Parent = this;
                group.SelectorNotify += OnGroupSelectChanged;

                group.UpdateNotify += (sender, eargs) => { UpdateNotify?.Invoke(sender, eargs); };

                Data.TryAdd(group.Id, group);
                if (setCurrent) SetCurrentGroup(group);
                workSpace.NotifyPlease(ret.Item1, new DataEventArgs(INTERNAL_EVENT.GROUP_ADDED, group.Name, username, false, false));
                return (group, string.Empty);
            }
            else
            {
                return (null, ret.Item2);
            }
        }
        /// <summary>
        /// Sets the current group and raises CurrentChangeNotify.
        /// </summary>
        public void SetCurrentGroup(GroupModel group)
        {
            CurrentGroup = group;
            if(group != null && group.Filter != null)
            {
                // Refreshes a filtered group when it has no search model yet or its data is older
                // than 60 minutes. For example, with UpdatedAt 90 minutes ago, 90 > 60 triggers a
                // refresh. CurrentChangeNotify is then raised on a thread-pool thread after the
                // refresh, not before this method returns.
                if ((group.GroupSearchModel == null || ((DateTime.Now - group.UpdatedAt).TotalMinutes > 60)))
                {
                    Task.Run(async () => 
                    {
                        await group.UpdateAsync(workSpace, pgEngine, loggerFactory, username, false);                        
                        CurrentChangeNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.CURRENT, group, username, false, false));
                    });
                }
                else CurrentChangeNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.CURRENT, group, username, false, false));
            }
            else CurrentChangeNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.CURRENT, group, username, false, false));
        }

        /// <summary>
        /// buf holds the edited values. The live group is overwritten only after the database
        /// update succeeds, so a failed save leaves the in-memory model untouched.
        /// </summary>
        public bool UpdateGroup(GroupModel buf, GroupModel group)
        {
            if (pgEngine.UpdateGroup(buf, group))
            {
                group.Name = buf.Name;
                group.Description = buf.Description;
                group.Temp = buf.Temp;

                group.Personal = buf.Personal;

                group.Isolated = buf.Isolated;
                  
                workSpace.NotifyPlease(group, new DataEventArgs(INTERNAL_EVENT.GROUP_CHANGED, group, username, false, false));
                return true;
            }
            else return false;
        }
        public void ChangeGroupNotify(int groupId, string groupName, string username)
        {
            workSpace.NotifyPlease(groupId, new DataEventArgs(INTERNAL_EVENT.GROUP_CHANGED, groupName, username, false, false));
        }
        /// <summary>
        /// Deletes through workSpace.PgEngine rather than the pgEngine field. On failure, the
        /// dictionary is left as is and the engine's PostgresExceptionMessage is returned.
        /// </summary>
        public (bool, string) RemoveGroup(int groupId, string groupName, string username, NpgsqlConnection? conn = null)
        {
            if (workSpace.PgEngine.RemoveGroup(groupId, conn))
            {
                Data.TryRemove(groupId, out _);
                workSpace.NotifyPlease(groupId, new DataEventArgs(INTERNAL_EVENT.GROUP_REMOVED, groupName, username, false, false));
                return (true, string.Empty);
            }
            else return (false, workSpace.PgEngine.PostgresExceptionMessage);
        }
        /// <summary>
        /// Applies one selection state to every entry except the common -1 group, including -100
        /// and any -2/-3 pseudo-groups. A single SELECT_ALL event is raised instead of one per
        /// group, and only if at least one entry was changed.
        /// </summary>
        public void SelectAllGroups(bool allSelect)
        {
            bool needNotification = false;
            MassiveSelectChanged = true;
            foreach (var group in Data)
            {
                if (group.Key == -1)
                {
                    continue;
                }
                group.Value.IsSelected = allSelect;
                needNotification = true;
            }
            MassiveSelectChanged = false;
            if (needNotification)
            {
                SelectorNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.SELECT_ALL, null, username, false, false));
            }
        }
        /// <summary>
        /// Forwards a single group's selection change, keeping the group as sender and wrapping its
        /// original event args.
        /// </summary>
        public void OnGroupSelectChanged(object sender, EventArgs eArgs)
        {
            if (MassiveSelectChanged) return;
            SelectorNotify?.Invoke(sender, new DataEventArgs(INTERNAL_EVENT.SELECT, eArgs, username, false, false));
        }        
        public void OnGroupAdded(object sender, EventArgs eArgs)
        {
            Update(INTERNAL_EVENT.GROUP_ADDED);
            GroupAddedNotify?.Invoke(sender, eArgs);
        }
        /// <summary>
        /// The sender is expected to be the boxed int id of the removed group. If that id is the
        /// current group, it is cleared, which raises CurrentChangeNotify with null.
        /// </summary>
        public void OnGroupRemoved(object sender, EventArgs eArgs)
        {
            Update(INTERNAL_EVENT.GROUP_REMOVED);
            if (CurrentGroup != null)
            {
                if (sender is int groupId)
                {
                    if (CurrentGroup.Id == groupId)
                    {
                        SetCurrentGroup(null);
                    }
                }
            }
            GroupRemovedNotify?.Invoke(sender, eArgs);
        }
        public void OnGroupChanged(object sender, EventArgs eArgs)
        {
            Update(INTERNAL_EVENT.GROUP_CHANGED);
            GroupChangedNotify?.Invoke(sender, eArgs);
        }
        private void OnTaskModeChanged(object sender, EventArgs eArgs)
        {
            if (sender is bool mode)
            {
                TaskMode = mode;
            }
        }
        /// <summary>
        /// Rebuilds the dictionary from the database, dropping all earlier entries and their state,
        /// then makes the -1 group current.
        /// </summary>
        public void Reload()
        {
            var common = new GroupModel(this, -1, "Все компьютеры", string.Empty, string.Empty, false, string.Empty, string.Empty);
            var servers = new GroupModel(this, -100, "Серверные агенты", string.Empty, string.Empty, false, string.Empty, string.Empty);
            Data.Clear();
            Data.TryAdd(-1, common);
            Data.TryAdd(-100, servers);
            if (_selectionGroupsVisible)
            {
                Data.TryAdd(-2, new GroupModel() { Id = -2, Selection = true, Name = "Все выбранные ПК" });
                Data.TryAdd(-3, new GroupModel() { Id = -3, Selection = true, Name = "Все невыбранные ПК" });
            }
            // Reloaded groups get the same wiring as in Add, but with no workspace notification;
            // ReloadNotify below is the single signal for the whole rebuild.
            List<GroupModel> groups = new GroupGetter(pgEngine, username).GetAll();
            foreach(var group in groups)
            {
                group.Parent = this;
                group.SelectorNotify += OnGroupSelectChanged;
                group.UpdateNotify += (sender, eargs) => { UpdateNotify?.Invoke(sender, eargs); };
                Data.TryAdd(group.Id, group);
            }

            ReloadNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.RELOAD, this, username, false, false));
            if (Data.Count() > 0)
            {
                CurrentGroup = common;
                CurrentChangeNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.CURRENT, CurrentGroup, username, false, false));
            }
        }
        /// <summary>
        /// Resyncs the dictionary with a fresh database read plus the two built-in entries. The
        /// read is rebuilt on every call, so built-in entries are matched by id and never replaced.
        /// </summary>
        public void Update(INTERNAL_EVENT reasonEvent)
        {
            List<GroupModel> buf = new List<GroupModel>();
            buf.Add(new GroupModel(this, -1, "Все компьютеры", string.Empty, string.Empty, false, string.Empty, string.Empty));
            buf.Add(new GroupModel(this, -100, "Серверные агенты", string.Empty, string.Empty, false, string.Empty, string.Empty));
            buf.AddRange(new GroupGetter(pgEngine, username).GetAll());
            // Added and changed events only merge Name, Description and Personal into existing
            // entries and register missing ones; nothing is removed on this path.
            if (reasonEvent == INTERNAL_EVENT.GROUP_ADDED || reasonEvent == INTERNAL_EVENT.GROUP_CHANGED)
            {
                foreach (var group in buf)
                {
                    if (Data.TryGetValue(group.Id, out var t))
                    {
                        if (!t.Name.Equals(group.Name))
                        {
                            t.Name = group.Name;
                        }
                        if (!t.Description.Equals(group.Description))
                        {
                            t.Description = group.Description;
                        }
                        if (t.Personal != group.Personal)
                        {
                            t.Personal = group.Personal;
                        }
                    }
                    else
                    {
                        // Registering here broadcasts GROUP_ADDED again through the workspace.
                        Add(group);
                    }
                }
            }
            else
            {
                foreach (var ag in Data)
                {
                    var group = ag.Value;
                    // The selection pseudo-groups are never in the database read, so they are
                    // skipped to keep them from being marked for removal.
                    if (group.Id == -2 || group.Id == -3) continue;
                    GroupModel buf_group = buf.Where((g) => g.Id == group.Id).FirstOrDefault();
                    if (buf_group != null)
                    {
                        if (!group.Name.Equals(buf_group.Name))
                        {
                            group.Name = buf_group.Name;
                        }
                        if (!group.Description.Equals(buf_group.Description))
                        {
                            group.Description = buf_group.Description;
                        }
                        if (group.Personal != buf_group.Personal)
                        {
                            group.Personal = buf_group.Personal;
                        }
                    }
                    else
                    {
                        // An entry missing from the database read is marked first and removed
                        // after the loop, so the dictionary is not altered while it is being
                        // enumerated.
                        group.BlackLabel = true;
                        if (CurrentGroup != null)
                            if (CurrentGroup.Id == group.Id)
                                CurrentGroup = null;
                    }
                }
                // ToList snapshots the marked entries before the removals begin.
                foreach (var p in Data.Where((g) => g.Value.BlackLabel).ToList())
                {
                    Data.TryRemove(p.Key, out _);
                }
                // If the current group was removed, the first dictionary entry becomes current.
                // ConcurrentDictionary does not define an order, so that entry is not necessarily
                // -1. The event is raised even when the dictionary is empty and current stays
                // null.
                if(CurrentGroup == null)
                {
                    if (Data.Count() > 0)
                    {
                        CurrentGroup = Data.First().Value;
                    }
                    CurrentChangeNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.CURRENT, CurrentGroup, username, false, false));
                }
            }
        }
    }
}
