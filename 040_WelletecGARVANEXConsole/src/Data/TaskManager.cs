/*
 * Keeps the task-list state for one console work area: the task filter, the loaded tasks, the
 * current task and host, and per-user display settings. GetSettings reads one named setting, or
 * all of them, from the area's ConsoleSettings, writing missing ones to the database first, and
 * the Save methods write changes back. Both UpdateTasks overloads refresh AllTasks while holding a
 * single shared semaphore, either reloading everything or merging in fresh status for chosen
 * tasks. The private handlers at the end either forward events under this class's own events or
 * trigger a settings reload.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data
{
    public class TaskManager : IDisposable
    {
        private ILogger logger;

        public event EventHandler FilterOnOffNotify;
        public event EventHandler CurrentTaskChangedNotify;
        public event EventHandler AutotaskOnlyNotify;
        public event EventHandler MineOnlyNotify;
        public event EventHandler DelayedTasksOnlyNotify;
        public event EventHandler ArchiveNotify;

        public bool ShowHosts { get; set; } = false;

        public bool DeleteNoQuestion { get; set; }

        public bool Autosave { get; set; } = false;

        public bool LimitedProductList { get; set; } = false;

        public AutoTaskOptions AutotaskOptions { get; set; }
        public bool?[] RunnedSort { get; set; }

        public bool?[] BlankedSort { get; set; }

        public bool?[] CompletedSort { get; set; }

        /// <summary>
        /// Passes straight through to taskFilter and raises no event.
        /// </summary>
        public bool? Archive
        {
            get { return taskFilter.Archive;}
            set { taskFilter.Archive = value;}
        }

        /// <summary>
        /// Set by UpdateTasks(0, …) to the number of archived tasks whose command_state is not -1.
        /// A null result counts as 0.
        /// </summary>
        public int ArchiveTaskCount { get; set; }

        private readonly WorkArea area;
        private readonly WorkSpace workSpace;

        /// <summary>
        /// The filter is keyed by the area's username, and an empty name is used when area is null.
        /// Settings are not loaded here.
        /// </summary>
        public TaskManager(WorkSpace workSpace, WorkArea area, ILoggerFactory loggerFactory)
        {
            this.workSpace = workSpace;
            this.area = area;
            logger = loggerFactory?.CreateLogger<TaskManager>();
            taskFilter = new TaskFilterModel("area[" + area?.Username + "].TaskFilter", area?.Username ?? "", logger);
        }

        private bool filterOn;
        /// <summary>
        /// Raises FilterOnOffNotify on every assignment, even when the value does not change.
        /// </summary>
        public bool FilterOn
        {
            get { return filterOn; }
            set { filterOn = value; FilterOnOffNotify?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>
        /// Null when there is no area. Both UpdateTasks overloads then do nothing.
        /// </summary>
        public ConsolePGSQLEngine pgEngine
        {
            get
            {
                return area?.pgEngine;
            }
        }

        public int CurrentTaskGroup { get; set; }
        public bool Runned { get; set; }
        public bool Blanked { get; set; }
        public bool Completed { get; set; }
        /// <summary>
        /// 0 when no task is selected. The same holds for CurrentTaskId.
        /// </summary>
        public int CurrentCompositeID
        {
            get
            {
                if (currentTask == null)
                    return 0;
                else
                    return currentTask.TaskInfo.CompositeId;
            }
        }
        public int CurrentTaskId
        {
            get
            {
                        if (currentTask == null)
                            return 0;
                        else
                            return currentTask.TaskInfo.TaskID;
            }
        }
        public string DownloadFilePath { get; set; } = string.Empty;

        public int MonthInterval { get; set; } = 3;

        private TaskCompleteInfo currentTask;
        /// <summary>
        /// When either the old or the new value is null, the setter assigns, clears CurrentHost and
        /// always raises the event, even for null over null. Otherwise it always replaces the
        /// object and clears CurrentHost, but raises the event only when TaskID differs. For
        /// example, a refreshed object for the same task 7 clears the host silently.
        /// </summary>
        public TaskCompleteInfo CurrentTask
        {
            get
            {
                return currentTask;
            }
            set
            {
                if (value == null || currentTask == null)
                {
                    currentTask = value;
                    CurrentHost = null;
                    CurrentTaskChangedNotify?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    var isChengedTask = currentTask.TaskInfo.TaskID != value.TaskInfo.TaskID;
                    currentTask = value;
                    CurrentHost = null;
                    if (isChengedTask)
                    {
                        CurrentTaskChangedNotify?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        public HostModel CurrentHost { get; set; }


        public List<TaskCompleteInfo> AllTasks { get; set; }
        public TaskFilterModel taskFilter { get; set; }

        /// <summary>
        /// Static, so every TaskManager shares one action, and the last SetTaskOfferAction call
        /// wins.
        /// </summary>
        private static Action<bool> SaveTaskOfferAction;

        /// <summary>
        /// These defaults are replaced by GetSettings when a stored DateInterval is found.
        /// </summary>
        public DateInterval hostTasksDateInterval = new DateInterval();
        public DateInterval hostEventsDateInterval = new DateInterval();

       //-------------------------------------- НАСТРОЙКИ 
        private void GetSettings(string paramName = "")
             {

            // An empty paramName loads every setting. Otherwise only the block whose name matches
            // runs, apart from the LimitedProductList rule below, which runs on every call. The
            // connection is disposed when the method ends.
            using (var con = workSpace.PgEngine.GetConnection("TaskManager.GetSettings"))
            {

                var settings = area.ConsoleSettings;
                var username = area.Username ?? "";
                ConsoleParam? param = null;

                if ((paramName.Empty()) || (paramName == "task_interval"))
                {
                    param = settings?.GetParameter("task_interval");
                    if (param != null)
                    {
                        // task_interval is not created when missing. Its value is passed to the
                        // filter after AfterReading, and only when it is a DateInterval.
                        if (param.ValueObject is DateInterval d1)
                        {
                            d1?.AfterReading();
                            taskFilter.SetDateInterval(d1, "TaskManager.Constructor");
                        }
                    }
                }


                if ((paramName.Empty()) || (paramName == "task_autosave"))
                {
                    param = settings?.GetParameter("task_autosave");
                    // A missing setting is created in the database and read again only when the
                    // connection opened. The flag itself comes from GetBoolParameter and falls
                    // back to false.
                    if ((param is null) && (con.IsSuccess))
                    {
                        ConsoleSettings.AddTaskAutoSaveParam(pgEngine, username, con.Connection);
                        param = settings?.GetConsoleParam(pgEngine, "task_autosave", username);
                    }
                    Autosave = settings?.GetBoolParameter("task_autosave") ?? false;
                }

                // Autotask options are read only in a development workspace. A missing value, or
                // one of the wrong type, gives a new default AutoTaskOptions.
                if (area.workSpace.IsDevelopment)
                {
                    if ((paramName.Empty()) || (paramName == "autotask_options"))
                    {
                        param = settings?.GetParameter("autotask_options");
                        if ((param is null) && (con.IsSuccess))
                        {
                            ConsoleSettings.AddAutoTaskOptionsParam(pgEngine, username, con.Connection);
                            param = settings?.GetConsoleParam(pgEngine, "autotask_options", username);
                        }
                        
                        var z = settings?.GetParamValue("autotask_options", username);
                        AutoTaskOptions opt; 
                        if ((z is not null) && ((opt = z as AutoTaskOptions) is not null))
                            AutotaskOptions = opt;
                        else 
                            AutotaskOptions = new AutoTaskOptions();

                    }
                }
                
                if ((paramName.Empty()) || (paramName == "limited_product_list"))
                {
                    param = settings?.GetParameter("limited_product_list");
                    if ((param is null) && (con.IsSuccess))
                    {
                        ConsoleSettings.AddLimitedProductListParam(pgEngine, username, con.Connection);
                        param = settings?.GetConsoleParam(pgEngine, "limited_product_list", username);
                    }
                    
                    LimitedProductList = settings?.GetBoolParameter("limited_product_list") ?? false;
                }

                // LimitedProductList may only be on while Autosave is on. This check runs on every
                // call. Reloading just "task_autosave" can switch the list off, but turning
                // autosave back on does not switch it on again until "limited_product_list" is
                // reloaded.
                if ((LimitedProductList) && (Autosave == false))
                {
                    LimitedProductList = false;
                }

                if ((paramName.Empty()) || (paramName == "host_task_interval"))
                {
                    param = settings?.GetParameter("host_task_interval");
                    // Unlike the settings above, a missing host interval is written through ToDB
                    // without checking the connection, then read back. Only a DateInterval value
                    // is applied.
                    if(param is null)
                    {
                        param = new ConsoleParam("host_task_interval", typeof(DateInterval),
                        "Период отображения заданий ПК", false, null);
                        param.ToDB(pgEngine, username);
                        param = settings?.GetConsoleParam(pgEngine, "host_task_interval", username);
                    }
                    
                    if (param is not null)
                    {
                        var d1 = param.ValueObject as DateInterval;
                        if(d1 is not null)
                        {
                            d1.AfterReading();
                            hostTasksDateInterval = d1;
                        }
                    }
                    
                }

                if ((paramName.Empty()) || (paramName == "host_event_interval"))
                {
                    param = settings?.GetParameter("host_event_interval");
                    if(param is null)
                    {
                        param = new ConsoleParam("host_event_interval", typeof(DateInterval),
                        "Период отображения событий ПК", false, null);
                        param.ToDB(pgEngine, username);
                        param = settings?.GetConsoleParam(pgEngine, "host_event_interval", username);
                    }
                    
                    if (param is not null)
                    {
                        var d1 = param.ValueObject as DateInterval;
                        if(d1 is not null)
                        {
                            d1.AfterReading();
                            hostEventsDateInterval = d1;
                        }
                    }

                }              



                if ((paramName.Empty()) || (paramName == "month_interval"))
                {
                    param = settings?.GetParameter("month_interval");
                    if(param is null)
                    {
                        param = new ConsoleParam("month_interval", typeof(int),
                        "Месяцев в компоненте выбора периода", false, null);
                        param.ToDB(pgEngine, username);
                        param = settings?.GetConsoleParam(pgEngine, "month_interval", username);
                    }
                    
                    if (param is not null)
                    {
                        var obj = param.ValueObject;
                        // Only values from 1 to 12 are applied. A stored 0 or 13, or a non-int
                        // value, leaves MonthInterval at its previous value, which starts as 3.
                        if(obj is int iObj)
                        {
                            if ((iObj > 0) && (iObj <= 12))
                                MonthInterval = iObj;
                        }
                    }

                }

                 // Sorts the settings after any parameters were added.
                 settings?.Sort();

            }        
       
        }

        public void Dispose()
        {
        }
 
//--------- ИЗМЕНЕНИЯ НАСТРОЕК



 

        public void SaveTaskDateRange(ConsoleSettings settings, string username)
        {            
            // Reuses the stored parameter or creates a new one. BeforeSaving is called on the
            // filter's own interval object before it is stored. A failed write is only logged.
            var param = settings?.GetParameter("task_interval");
            if (param == null)
            {
                param = new ConsoleParam("task_interval", typeof(DateInterval), "Период отображения заданий", false, null);
            }
            taskFilter.dateInterval.BeforeSaving();
            param.ValueObject = taskFilter.dateInterval;
            bool isSuccess = param.ToDB(pgEngine, username);
                if (!isSuccess)
                {
                    CommonData.LogErrorPlus("Не сохранен в БД период отображения заданий.");
                }
        }



        public void SaveMonthInterval(ConsoleSettings settings, string username, int monthInterval)
        {
            // Updated before the write and kept even if the write fails. No 1 to 12 range check is
            // made here, unlike when reading.
            MonthInterval = monthInterval;
            var param = settings?.GetParameter("month_interval");
            if (param == null)
            {
                param = new ConsoleParam("month_interval", typeof(int), "Месяцев в компоненте выбора периода", false, null);
            }
            param.ValueObject = monthInterval;
            bool isSuccess = param.ToDB(pgEngine, username);
                if (!isSuccess)
                {
                    CommonData.LogErrorPlus("Не сохранено в БД кол-во месяцев в компоненте выбора периода.");
                }
        }

 //------------------------------------------ ЗАДАНИЯ   ------------------------


    
        public void SetTaskOfferAction(Action<bool> action)
        {
            SaveTaskOfferAction = action;
        }
        /// <summary>
        /// Does nothing when no action was set. The action runs synchronously inside this method.
        /// </summary>
        public async Task SaveTaskOffer(bool onNavigation)
        {
            if (SaveTaskOfferAction != null)
                SaveTaskOfferAction.Invoke(onNavigation);
        }





//-----------------------
// Обновление задания при выполнении команд.
// Если задание 0 - обновить все задания
// Если задание получено - обновить, если его нет в списке - добавить

        public async Task UpdateTasks(int TaskId, ConnectionResult con)
        {

            // Waits up to 5 seconds for the shared semaphore and returns without refreshing if it
            // cannot get it. TaskId 0 reloads AllTasks, the archive count and the filter's users.
            // Any other id fetches that one task and merges it in. Exceptions are swallowed, and
            // the semaphore is released after the try block.
            if (pgEngine != null)
            {

                if (await _updateTasksSemaphore.WaitAsync(5000))
	            {
                    try
                    {
                        TaskGetter getter = new TaskGetter(pgEngine, logger);

                        if (TaskId == 0)
                        {
                            AllTasks = await getter.GetAllTasks(con, taskFilter, 0, 0);

                            var count1 = await pgEngine.GetIntAsync("SELECT count(id) FROM task WHERE (archive = true) AND (command_state <> -1)", 0, con.Connection);
                            ArchiveTaskCount = count1 ?? 0;

                            taskFilter.FillUsers(pgEngine);
                        } 
                        else 
                        {
                            List<TaskCompleteInfo> TaskInfoList = await getter.GetAllTasks(con, taskFilter, TaskId, 0);

                            if (TaskInfoList.Count() > 0)
                            {
                                var newTask = TaskInfoList[0];
                                // An existing task is updated field by field instead of being
                                // replaced. Anything holding that object, such as CurrentTask if
                                // it points to it, sees the new counts. Fields not listed here
                                // keep their old values.
                                var task = AllTasks.Find(t => t.TaskInfo.TaskID == TaskId);
                                if (task == null)
                                    AllTasks.Add(newTask);
                                else
                                {
                                    task.TaskInfo.HostCount = newTask.TaskInfo.HostCount;
                                    task.TaskInfo.CommandState = newTask.TaskInfo.CommandState;
                                    task.TaskInfo.RunState = newTask.TaskInfo.RunState;
                                    task.TaskInfo.Percento = newTask.TaskInfo.Percento;
                                    task.TaskInfo.Comments = newTask.TaskInfo.Comments;
                                    task.TaskInfo.CompositeId = newTask.TaskInfo.CompositeId;
                                    task.TaskInfo.CompositeStatus = newTask.TaskInfo.CompositeStatus;
                                    task.TaskInfo.SuccessCount = newTask.TaskInfo.SuccessCount;
                                    task.TaskInfo.FaultyCount = newTask.TaskInfo.FaultyCount;
                                    task.TaskInfo.WarningsCount = newTask.TaskInfo.WarningsCount;
                                    task.TaskInfo.DelayedCount = newTask.TaskInfo.DelayedCount;
                                    task.TaskInfo.SheduledCount = newTask.TaskInfo.SheduledCount;
                                    task.TaskInfo.CancelledCount = newTask.TaskInfo.CancelledCount;
                                    task.TaskInfo.NoSendCount = newTask.TaskInfo.NoSendCount;
                                    task.TaskInfo.TotalHostCount = newTask.TaskInfo.TotalHostCount;
                                }
                            }
                    }
                    }
                    catch
                    {};

                _updateTasksSemaphore.Release();
                }



            }

        }

        public async Task UpdateTasks(List<int> tasks, Welletec.GARVANEX.PGSQL.ConnectionResult? sourceConnResult = null)
        {

            if (pgEngine != null)
            {
                // Waits up to 30 seconds for the same semaphore, then opens its own connection,
                // reusing sourceConnResult when given. If the connection fails, nothing is
                // refreshed. Each fetched task is added or merged field by field as in the other
                // overload. Errors in the merge are swallowed, and finally always releases the
                // semaphore.
                if (await _updateTasksSemaphore.WaitAsync(30_000))
	            {
                    try
                    {
                        using(var connResult = await pgEngine.GetConnectionAsync("UpdateTasks", sourceConnResult, 300, "task"))
                            if (connResult.IsSuccess)    {
                                try
                                {
                                    TaskGetter getter = new TaskGetter(pgEngine, logger);

                                    List<TaskCompleteInfo> TaskInfoList = await getter.GetAllTasks(connResult, taskFilter, tasks);

                                    if (TaskInfoList.Count() > 0)
                                    {
                                        foreach (TaskCompleteInfo taskInfo in TaskInfoList)
                                        {
                                            var task = AllTasks.Find(t => t.TaskInfo.TaskID == taskInfo.TaskInfo.TaskID);

                                            if (task == null)
                                                AllTasks.Add(taskInfo);
                                            else
                                            {
                                                task.TaskInfo.HostCount = taskInfo.TaskInfo.HostCount;
                                                task.TaskInfo.CommandState = taskInfo.TaskInfo.CommandState;
                                                task.TaskInfo.RunState = taskInfo.TaskInfo.RunState;
                                                task.TaskInfo.Percento = taskInfo.TaskInfo.Percento;
                                                task.TaskInfo.Comments = taskInfo.TaskInfo.Comments;
                                                task.TaskInfo.CompositeId = taskInfo.TaskInfo.CompositeId;
                                                task.TaskInfo.CompositeStatus = taskInfo.TaskInfo.CompositeStatus;
                                                task.TaskInfo.SuccessCount = taskInfo.TaskInfo.SuccessCount;
                                                task.TaskInfo.FaultyCount = taskInfo.TaskInfo.FaultyCount;
                                                task.TaskInfo.WarningsCount = taskInfo.TaskInfo.WarningsCount;
                                                task.TaskInfo.DelayedCount = taskInfo.TaskInfo.DelayedCount;
                                                task.TaskInfo.SheduledCount = taskInfo.TaskInfo.SheduledCount;
                                                task.TaskInfo.CancelledCount = taskInfo.TaskInfo.CancelledCount;
                                                task.TaskInfo.NoSendCount = taskInfo.TaskInfo.NoSendCount;
                                                task.TaskInfo.TotalHostCount = taskInfo.TaskInfo.TotalHostCount;
                                            }
                                        }
                                    }


                                }
                                catch
                                {};
                            }
                    }
                    finally
                    {
                        _updateTasksSemaphore.Release();
                    }
                }



            }

        }

        /// <summary>
        /// One slot shared by both UpdateTasks overloads, so no two refreshes change AllTasks at
        /// the same time.
        /// </summary>
        private System.Threading.SemaphoreSlim _updateTasksSemaphore = new System.Threading.SemaphoreSlim(1,1);
//---------------

        private void TaskManager_SettingsChangedNotify(object? sender, EventArgs e)
        {
            // The sender carries the name of the setting that changed. Any sender that is not a
            // string reloads all settings.
            var paramName = sender as string;
            if (paramName is not null)
                GetSettings(paramName);
            else
                GetSettings("");            
        }

        // --------- ПРОКСИ ---------

        private void TaskManager_MineOnlyNotify(object? sender, EventArgs eArgs)
        {

            // Forwards the original sender and arguments unchanged to subscribers of this class's
            // event. The next three handlers do the same.
            MineOnlyNotify?.Invoke(sender, eArgs);

        }

        private void TaskManager_AutotaskOnlyNotify(object? sender, EventArgs eArgs)
        {

            AutotaskOnlyNotify?.Invoke(sender, eArgs);

        }

        private void TaskManager_ArchiveNotify(object? sender, EventArgs eArgs)
        {

            ArchiveNotify?.Invoke(sender, eArgs);

        }

        private void TaskManager_DelayedTasksOnlyNotify(object? sender, EventArgs eArgs)
        {

            DelayedTasksOnlyNotify?.Invoke(sender, eArgs);

        }


    }
}
