/*
 * Per-user session state for the console. It holds the user's settings, host, group and task
 * lists, search model and job list, and it passes events from the shared WorkSpace,
 * MonitorNotificator and its own lists on to its subscribers. The constructor records the creating
 * session and needs a WorkSpace whose PgEngine is reachable. OnAuthorization must run next: in
 * normal mode it builds the host, group, search and task managers, and in console mode only a
 * TaskResultList. Dispose removes the workSpace and monitor handlers and clears the host and job
 * lists.
 */
#pragma warning disable CS0067

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Welletec.GARVANEX.Console.Data
{
    public class WorkArea : IDisposable
    {
        #region Events
        public event EventHandler SearchFinishNotify;
        public event EventHandler AnotherUserBlockedByHostChangedNotify;
        public event EventHandler AnotherUserSettingChangedNotify;
        public event EventHandler UpdateTotalTaskInfoNotify;
        public event EventHandler WorkSpacePulseNotify;
        public event EventHandler OUHaveBeenReadNotify; // Пользователь получил сведения об изменениях(Прочитал ру)
        public event EventHandler MainWindowFocusNotify; // Окно приложения получило фокус
        public event EventHandler SettingsUpdatedNotify; // Параметры обновлены
        public event EventHandler NeedTaskForProductNotify; //Нужен новый запрос на получение задач
        #endregion
        /// <summary>
        /// Null until OnAuthorization runs; it is rebuilt whenever another user changes a shared
        /// parameter.
        /// </summary>
        public ConsoleSettings ConsoleSettings;

        public string Username { get; set; }
        /// <summary>
        /// Both current-item properties return null before OnAuthorization creates the lists, and
        /// they stay null in console mode, where those lists are never built.
        /// </summary>
        public HostModel CurrentHost
        {
            get
            {
                return hostList?.CurrentHost;
            }
        }
        public GroupModel CurrentGroup
        {
            get
            {
                return groupList?.CurrentGroup;
            }
        }
        public GroupList groupList
        {
            get; set;
        }
        public HostList hostList
        {
            get; set;
        }
        public TaskResultList taskList
        {
            get; set;
        }

        /// <summary>
        /// Read from workSpace on every access, so any use throws if workSpace is null.
        /// </summary>
        public ConsolePGSQLEngine pgEngine
        {
            get
            {
                return workSpace.PgEngine;
            }
        }
        public readonly WorkSpace workSpace;
        private ILoggerFactory loggerFactory;
        private ILogger logger;

        public string RedirectAddress
        {
            get; set;
        }
        public ComputersManager manager
        {
            get; set;
        }
        public TaskManager taskManager
        {
            get; set;
        }

        public LogData logData
        {
            get; set;
        }

        public SearchModel searchModel
        {
            get; set;
        }

        public bool Console {
            get; set;
        } = false;
        /// <summary>
        /// Joins session ids with commas in the dictionary's enumeration order: sessions 3 and 7
        /// give "3,7" or "7,3", and no sessions give an empty string.
        /// </summary>
        public string SessionsIds {
            get {
                return string.Join(",", Sessions.Keys);
            }
        }


        public TaskTotal TotalTaskInfo { get; set; } = new TaskTotal();
        public List<TaskModel> Jobs = new List<TaskModel>();

        public string Text { get; set; } = string.Empty;

        public bool LookForMetricsOnOff { get; set; } = false;
        public ConcurrentDictionary<int, ConnectionInfo> Sessions { get; set; } = new ConcurrentDictionary<int, ConnectionInfo>();

        /// <summary>
        /// Уничтожен
        /// </summary>
        public bool IsDisposed { get; set; } = false;

        public WorkArea(WorkSpace workSpace, SessionData session, ILoggerFactory _loggerFactory, string username, bool console=false)
        {
            loggerFactory = _loggerFactory;
            logger = loggerFactory?.CreateLogger<WorkArea>();
            this.workSpace = workSpace;
            Username = username;
            Console = console;

            // Sessions is still a fresh dictionary here, so the check always passes and the
            // creating session becomes its first entry; session must not be null.
            int sessId = session.SessionId;
            if (!Sessions.ContainsKey(sessId)) {
                Sessions.TryAdd(sessId, session.ConnectInfo);
            }
            // Reading pgEngine goes through workSpace, so construction fails if workSpace is null.
            logger?.LogInfo("WorkArea " + username + " is created. Подключение: " + pgEngine.ConnectionInfo());
        }

        /// <summary>
        /// The negation of IsDisposed, which Dispose sets and which also has a public setter.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return !IsDisposed;
            }
        }
        #region Dispose
        /// <summary>
        /// Drops the managers, detaches the monitor and workSpace handlers that OnAuthorization
        /// attached, clears and disposes the host list, and clears the job list before nulling it.
        /// After this, JobClose does nothing because of its null-conditional calls.
        /// </summary>
        public void Dispose()
        {
            manager = null;
            taskManager = null;
            MonitorNotificator.CommandCallbackNotify -= OnCommandCallbackNotify;
            if (workSpace != null)
            {
                workSpace.SettingsUpdatedNotify -= OnSettingsUpdated;
                workSpace.UptimeNotify -= OnWorkSpacePulse;
            }
            CommonData.LogInfo("WorkArea Disposed " + Username);
            hostList?.Clear();
            hostList?.Dispose();
            Jobs?.Clear();
            Jobs = null;
            IsDisposed = true;
        }

        #endregion

        public void ShutUp()
        {
            ;
        }
        /// <summary>
        /// Deletes files in the user's folder under CommonData.RootPath that were created at or
        /// before midnight two days back: a file created at that midnight is deleted, and one
        /// created an hour later is kept. A file that cannot be deleted is skipped and the loop
        /// goes on.
        /// </summary>
        public void DeleteOldy()
        {
            string username_path = Path.Combine(CommonData.RootPath, Username);
            if (Directory.Exists(username_path))
            {
                var earlier_bound = DateTime.Today.AddDays(-2);
                var di = new DirectoryInfo(username_path);
                var vers_info_list = di.AllFiles();
                foreach (var file in vers_info_list)
                {
                    if (file.file.CreationTime <= earlier_bound)
                    {
                        try { File.Delete(file.file.FullName); } catch { }
                    }
                }
            }
        }
        /// <summary>
        /// The interval is 0 when there are no settings; otherwise it comes from the
        /// widget_task_interval parameter.
        /// </summary>
        public void UpdateTotalTaskInfo()
        {
            int interval = 0;
            if (this.ConsoleSettings != null)
            {
                interval = this.ConsoleSettings.GetIntParameter("widget_task_interval");
            }
            TotalTaskInfo.Update(interval, pgEngine);
        }
        /// <summary>
        /// Must run after construction and before anything reads the lists or managers. Settings
        /// and the ComputersManager are created in both modes. The host list is built before the
        /// group list, and ReloadNotify is hooked before groupList.Reload(), so a reload raised
        /// during that call already finds a host list. The lists get the workSpace argument, while
        /// pgEngine still reads the stored field.
        /// </summary>
        public void OnAuthorization(WorkSpace workSpace)
        {
            this.ConsoleSettings = new ConsoleSettings(pgEngine, this.Username);
            manager = new ComputersManager(this);
            if (this.Console == false)
            {

                hostList = new HostList("area[" + Username + "].HostList", true, workSpace, this, Username, false);
                groupList = new GroupList(workSpace, this, pgEngine, loggerFactory, Username);
                groupList.ReloadNotify += OnReloadGroups;
                groupList.SelectorNotify += OnSelectedGroupsChanged;
                groupList.Reload();
                taskManager = new TaskManager(workSpace, this, loggerFactory);

                searchModel = new SearchModel(workSpace, pgEngine, loggerFactory, this.Username, "session.area.SearchModel");
                searchModel.ResetFilterNotify += OnResetFilter;

                logData = new LogData();

                searchModel.SearchFinishNotify += OnSearchFinish;

                MonitorNotificator.CommandCallbackNotify += OnCommandCallbackNotify;

            }
            else
            {
                // Console mode skips the host, group, search and task managers and their handlers,
                // so only taskList is available.
                this.taskList = new TaskResultList(this);
            }
            // Both modes add these two subscriptions; Dispose removes them together with the
            // monitor handler.
            workSpace.SettingsUpdatedNotify += OnSettingsUpdated;
            workSpace.UptimeNotify += OnWorkSpacePulse;

        }
        /// <summary>
        /// sender is either a TaskModel or a task id. A task whose Sending flag is set stays in
        /// Jobs, and any other sender type is ignored.
        /// </summary>
        public void JobClose(object sender) {
            if (sender is TaskModel task) {
                if (!task.Sending) {
                    CommonData.LogTrace($"Задача удалена из списка: Id {task.TaskId} Name {task.Displayname}");
                    Jobs?.Remove(task);
                } else {
                    CommonData.LogTrace($"Задача не будет удалена из списка(т.к. отправлена): Id {task.TaskId} Name {task.Displayname}");
                }
            } else if (sender is int taskId) {
                var existTask = Jobs?.Find(t => t.TaskId == taskId);
                if (existTask != null) {
                    if (existTask.Sending) {
                        CommonData.LogTrace($"Задача не будет удалена из списка(т.к. отправлена): Id {existTask.TaskId} Name {existTask.Displayname}");
                    } else {
                        CommonData.LogTrace($"Задача удалена из списка: Id {existTask.TaskId} Name {existTask.Displayname}");
                        Jobs?.Remove(existTask);
                    }
                } else {
                    CommonData.LogTrace($"Задача не найдена в списке Jobs: Id {taskId}");
                }
            }
        }
        public void OUHaveBeenRead()
        {
            OUHaveBeenReadNotify?.Invoke(null, EventArgs.Empty);
        }
        /// <summary>
        /// Handles only DataEventArgs that carry a ConsoleParam. When another user changes a
        /// non-personal parameter, this user's settings are reloaded and
        /// AnotherUserSettingChangedNotify is raised first. SettingsUpdatedNotify then follows for
        /// every such parameter, including this user's own changes.
        /// </summary>
        public void OnSettingsUpdated(object sender, EventArgs args)
        {
            if(args is ConsoleCommon.DataEventArgs eArgs)
            {
                if (eArgs != null)
                {
                    if (eArgs.EventData is ConsoleParam)
                    {
                        ConsoleParam eData = (ConsoleParam)(eArgs.EventData);
                        if (eArgs.Username != this.Username)
                        {
                            if (eData.Personal == false)
                            {
                                this.ConsoleSettings = new ConsoleSettings(pgEngine, this.Username);
                                AnotherUserSettingChangedNotify?.Invoke(sender, args);
                            }
                        }
                        SettingsUpdatedNotify?.Invoke(sender, args);
                    }
                }
            }
        }
        /// <summary>
        /// Maps MAIN_WINDOW_FOCUS and NEED_TASK to their events and passes the same arguments on;
        /// any other internal event is dropped.
        /// </summary>
        public void NotifyPlease(object sender, ConsoleCommon.DataEventArgs eArgs)
        {
            var X = ConsoleCommon.INTERNAL_EVENT.NOTHING;
            switch (X = eArgs.InternalEvent)
            {
                case ConsoleCommon.INTERNAL_EVENT.MAIN_WINDOW_FOCUS:
                    MainWindowFocusNotify?.Invoke(sender, eArgs);
                    break;
                case ConsoleCommon.INTERNAL_EVENT.NEED_TASK:
                    NeedTaskForProductNotify?.Invoke(sender, eArgs);
                    break;
            }
        }
        /// <summary>
        /// Forwards the pulse only in console mode and only once settings exist, with the settings
        /// object as sender instead of the original sender.
        /// </summary>
        public void OnWorkSpacePulse(object sender, EventArgs args)
        {
            if (this.ConsoleSettings != null && this.Console)
            {
                 WorkSpacePulseNotify?.Invoke(this.ConsoleSettings, args);
            }
        }

        /// <summary>
        /// Drops the extra source argument and forwards to the two-argument handler.
        /// </summary>
        public void OnCommandCallbackNotify(object sender, EventArgs eArgs, string source) => OnCommandCallbackNotify(sender, eArgs);
        /// <summary>
        /// Raises UpdateTotalTaskInfoNotify only for a CONSOLECALLBACK sender with a non-zero
        /// SecondaryId.
        /// </summary>
        public void OnCommandCallbackNotify(object sender, EventArgs eArgs)
        {
            if (sender != null)
            {
                var conCallBack = sender as Welletec.GARVANEX.Grpc.CONSOLECALLBACK;
                if (conCallBack != null)
                {
                    if(conCallBack.SecondaryId!=0)
                    {
                        UpdateTotalTaskInfoNotify?.Invoke(sender, eArgs);
                    }
                }
            }
        }
        /// <summary>
        /// Passes a blocker change on only when the sender is a HostModel and the event data is a
        /// username other than this user's, so changes made under this user's name are not passed
        /// on.
        /// </summary>
        public void OnWorkSpaceHostBlockedByChanged(object sender, EventArgs eArgs)
        {
            if (sender != null)
            {
                var host = sender as HostModel;
                if (host != null)
                {
                    var tArgs = eArgs as ConsoleCommon.DataEventArgs;
                    if (tArgs != null)
                    {
                        var username = tArgs.EventData as string;
                        if (username != null)
                        {
                            if (this.Username != username)
                            {
                                AnotherUserBlockedByHostChangedNotify?.Invoke(sender, eArgs);
                            }
                        }
                    }
                }
            }
        }
        #region eventsHandlers
        /// <summary>
        /// Recomputes InSelectedGroup for every host: the flag is cleared first, then set if the
        /// host is in any selected group. A host in no selected group ends false, and so does every
        /// host when groupList is null.
        /// </summary>
        private void OnSelectedGroupsChanged(object sender, EventArgs eArgs)
        {
            if (hostList != null)
            {
                foreach (var host in hostList.Data)
                {
                    var h = host.Value;
                    h.InSelectedGroup = false;
                    if (groupList != null)
                    {
                        foreach (var group in groupList.Data.Where(g => g.Value.IsSelected))
                        {
                            if (h.InGroup(group.Value)) h.InSelectedGroup = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reloads the host list whenever the group list reports a reload; nothing happens before
        /// the host list exists.
        /// </summary>
        private void OnReloadGroups(object sender, EventArgs eArgs)
        {
            if (hostList != null)
            {
                hostList.Reload();
            }
        }
        public void OnResetFilter(object sender, EventArgs eArgs)
        {
            if (hostList != null)
            {
                foreach (var host in hostList.Data.Values)
                {
                    host.FilterSuit = true;
                }
            }
        }
        /// <summary>
        /// Sets FilterSuit true only for hosts whose HostId is in searchModel.Results, so Results
        /// [2, 5] marks hosts 2 and 5 and clears the rest; null Results clear every host.
        /// SearchFinishNotify is raised in every case, with this work area as sender, even when the
        /// search model or host list is missing.
        /// </summary>
        public void OnSearchFinish(object sender, EventArgs eArgs)
        {
            if (searchModel != null && hostList != null)
            {
                if (searchModel.Results != null)
                {
                    foreach (var h in hostList.Data.Values)
                    {
                        h.FilterSuit = searchModel.Results.Any(r => r == h.HostId);
                    }
                }
                else
                {
                    foreach (var h in hostList.Data.Values)
                    {
                        h.FilterSuit = false;
                    }
                }
            }
            SearchFinishNotify?.Invoke(this, new ConsoleCommon.DataEventArgs(ConsoleCommon.INTERNAL_EVENT.SEARCH_FINISH, null, this.Username));
        }
        #endregion

        public static object locker = new object();
    }
}
