/*
 * Backs a routed page that builds, loads and launches a task against a list of target hosts,
 * including moving between the steps of a composite task. Initialization reads the route parameter
 * to choose between a new task, a new task seeded with pretender hosts, and a copy or view of the
 * task manager's current task, then attaches the page to workspace, session, database and notifier
 * events. Refresh and RefreshAsync redraw the page and pass the redraw on to the core and
 * host-info child components. Long operations bracket their work with SetProcess and NoRefresh so
 * a progress message shows and intermediate redraws are held back. GotoTask swaps in another task
 * and its LauncherData, detaching the old job's events before attaching the new ones, and Dispose
 * saves the pending task and removes the page's handlers.
 */
using System;
using TASK_COPY = Welletec.GARVANEX.Console.Data.TASK_COPY;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Metadata.Ecma335;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using MudBlazor;
using Npgsql;
using NpgsqlTypes;

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.REGULATOR;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.PGSQL;
using static Welletec.GARVANEX.Common.CommonData;
using Microsoft.Extensions.Configuration.UserSecrets;

namespace Welletec.GARVANEX.Console.Components
{
    [Route("/console/computers/tasks/launcher")]
    [Route("/console/computers/tasks/launcher/{param}")]
    public partial class TaskLauncher: ComponentPlus, IDisposable
    {
        #region Data

        private ConsoleCommandType? typo;   ///< тип задания
        private TaskModel job;             ///< текущее задание
        private int requestCount;
        private int timerTicks;
        private SimpleTimer getSysInfoTimer;
        private MudTable<HostModel> HostTable;
        private MudRender HostListRender;
        private MudRender TaskHeader;
        private MudRender TaskCoreRender;
        private MudRender TaskFilterRender;
        private MudDatePicker StartDate;
        private MudTimePicker StartTime;
        private MudMenu TimelineMenu;

        /// <summary>
        /// Sets the flag that makes Refresh and RefreshAsync return at once; callers turn it on
        /// before multi-step job swaps and turn it off in a finally block, so the page redraws only
        /// when the job and selData are consistent again.
        /// </summary>
        private void NoRefresh(bool noRefresh = true)
        {
            _noRefresh = noRefresh;
        }

        /// <summary>
        /// Установка информации о процессе обработки в UI
        /// </summary>
        /// <param name="process">информция о процессе</param>
        /// <param name="force">принудительная установка</param>
        private async Task SetProcess(string process, bool force = false)
        {
            // A new message replaces only an empty one unless force is set, so a nested SetProcess
            // call keeps the outer operation's text while the outer one can still overwrite it.
            if (string.IsNullOrEmpty(ProcessInfo) || force)
            {
                Processing = true;
                ProcessInfo = process;
                // required is true so the progress message gets past the overwhelm check in
                // RefreshAsync and is drawn even under load.
                await RefreshAsync(nameof(SetProcess), true);
            }
        }

        /// <summary>
        /// Очистка информации о процессе обработки в UI
        /// </summary>
        private async Task ResetProcess()
        {
            Processing = false;
            ProcessInfo = "";
            await RefreshAsync(nameof(ResetProcess), true);
        }

        /// <summary>
        /// Synchronous redraw: it returns at once while NoRefresh is on or the component is
        /// overwhelmed, otherwise redraws itself, recomputes whether Start is enabled and passes
        /// the redraw on to the core and host-info children. Unlike RefreshAsync, its overwhelm
        /// check ignores required.
        /// </summary>
        public override void Refresh(string source = "", bool required = false)
        {
            if (_noRefresh)
                return;
            lock (_overlock)
            {
                if (Overwhelmed)
                    return;
            }
            base.Refresh(source, required);
            GetStartEnabled();
            if (core != null)
            {
                // GotoTask sets TaskCoreReload after swapping the job. The flag is cleared first
                // so the reload happens once, then the core is made to take its parameters again
                // and the page redraws a second time instead of a plain core refresh.
                if (TaskCoreReload)
                {
                    TaskCoreReload = false;
                    core.ForceParameters();
                    base.Refresh(source, required);
                }
                else
                    core.Refresh(source, required);
            }
            if (hostInfo != null)
                hostInfo.Refresh(source, required);
        }

        /// <summary>
        /// Asynchronous counterpart of Refresh, serialized by refreshSemaphore so redraws triggered
        /// by concurrent event handlers run one at a time. The finally block releases the semaphore
        /// even when the overwhelm check returns early.
        /// </summary>
        public override async Task RefreshAsync(string source = "", bool required = false)
        {
            if (_noRefresh)
                return;
            await refreshSemaphore.WaitAsync();
            try
            {
                lock (_overlock)
                {
                    // required lets progress updates from SetProcess and ResetProcess through
                    // while the component is overwhelmed; other refreshes are dropped.
                    if (Overwhelmed && !required)
                        return;
                }
                await base.RefreshAsync(source, required);
                GetStartEnabled();
                if (core != null)
                {
                    if (TaskCoreReload)
                    {
                        TaskCoreReload = false;
                        await core.ForceParameters();
                        base.Refresh(source, required);
                    }
                    else
                        await core.RefreshAsync(source, required);
                }
                if (hostInfo != null)
                    hostInfo.Refresh(source, required);
            }
            finally
            {
                refreshSemaphore.Release();
            }
        }

        /// <summary>
        /// True only when a job exists and is not locked; a locked job has already been saved or
        /// started, so its host list is shown read-only.
        /// </summary>
        private bool EditHostListEnabled
        {
            get
            {
                if 
                  (
                    (job != null) && (!job.Locked) 
                  ) 
                  return true;
                else
                  return false;
            }
        }

        #endregion

        #region Страница

        /// <summary>
        /// Runs once per page instance. Route parameter cases: none, 'empty' or 'pretenders' build
        /// a new task, and the last two pass false as GetTaskModel's last argument. 'copy',
        /// 'unexecuted' and 'hostlist' load the task manager's current task as a TASK_COPY of that
        /// kind. Any other value loads the current task itself. If no task manager or current task
        /// is found, the page falls back to a new task.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // The semaphore pool with 10 slots and the single-slot _getItemsSemaphore are created
            // before GetItems is first called at the end of this method.
            _semaphorePool = new SemaphorePool(10);
            _getItemsSemaphore = new SemaphoreSlim(1);
            base.logger = loggerFactory?.CreateLogger<TaskLauncher>();
            // The per-user console setting task_autolocked decides whether hosts are occupied
            // automatically; a missing value means false, and the result is copied onto each job
            // this page creates or loads.
            OccupyHostsAuto = Convert.ToBoolean(session.area.ConsoleSettings.GetParamValue("task_autolocked", session.Username) ?? false);
            // selData must exist before job.Validate(selData) runs in the load branch below.
            selData = new LauncherData(LimitedProductList, workSpace);
            navigator.LocationChanged += LocationChanged;
            OSTypes.Add(OpSystem.Windows);
            OSTypes.Add(OpSystem.Linux);
            bool emptyHostList = false;
            if (!string.IsNullOrEmpty(param))
            {
                if (param == "empty")
                {
                    emptyHostList = true;
                }
                else if (param == "pretenders")
                {
                    emptyHostList = true;
                }
                else if (session.area.taskManager is not null)
                {
                    var LookJob = session.area.taskManager.CurrentTask;
                    if (LookJob is not null)
                    {
                        SavedJob = true;
                        TASK_COPY? taskCopy = null;
                        // copy marks the three copy modes; it decides below whether the loaded job
                        // is parsed as a task that has already run.
                        bool copy = (param == "copy") || (param == "unexecuted") || (param == "hostlist");
                        if (copy)
                        {
                            if (param == "copy") taskCopy = TASK_COPY.full;
                            if (param == "unexecuted") taskCopy = TASK_COPY.unexecuted;
                            if (param == "hostlist") taskCopy = TASK_COPY.hostlist;
                        }
                        // The forced message replaces any earlier one while the task loads; unlike
                        // GotoTask, refreshes stay enabled during this load.
                        await SetProcess("Загрузка данных", true);
                        job = LoadJob(LookJob, taskCopy);
                        {
                            // ParseJob's first argument is true only when the task is viewed
                            // rather than copied and its run state is not "not started"; a copy is
                            // always parsed as a fresh task.
                            bool blank = LookJob.TaskInfo.RunState.NoStarted();
                            await ParseJob(!copy && !blank, true);
                            job.Validate(selData);
                            SubscribeOnJobEvents(job);
                            job.OccupyHostsRequired = OccupyHostsAuto;
                        }
                        await ResetProcess();
                    }
                }
            }

            string tasksUrl = "/console/tasks";
            // SavedJob stays false when no current task was loaded, including the case where param
            // names a task mode but the task manager has none.
            if (!SavedJob)
            {
                _items.Add(new BreadcrumbItem("", href: "#", icon: "i-xl i-home-2"));
                _items.Add(new BreadcrumbItem("Задания", href: tasksUrl));
                _items.Add(new BreadcrumbItem("Новое задание", href: null, disabled: true));
                typo = null;
                job = TaskModel.GetTaskModel(workSpace, session, !emptyHostList); // здаиие по умолчанию

                job.OccupyHostsRequired = OccupyHostsAuto;
                SubscribeOnJobEvents(job);

                // специальный случай, особый список ПК-целей для задания
                if (param == "pretenders")
                {
                    // Pretender entries with HostId of zero or less are skipped, and hosts unknown
                    // to the monitor service or not licensed are not added to the new task.
                    if (session?.area?.manager is not null)
                    {
                        var pretenders = session.area.manager.JobPretenders.Where(p => p.HostId > 0);
                        foreach (var pretender in pretenders)
                        {
                            var host = hostMonitorService.GetHost(pretender.HostId);
                            if ((host is not null) && host.Licensed)
                            {
                                job.HostList.Add(new HostModel(host));
                            }
                        }
                    }
                }
                
                // The OS selector starts from the OS that the default task model chose.
                SelectedOS = job.OS;
            }
            else
            {
                _items.Add(new BreadcrumbItem("", href: "#", icon: "i-xl i-home-2"));
                _items.Add(new BreadcrumbItem("Задания", href: tasksUrl));
                _items.Add(new BreadcrumbItem("Описание задания", href: null, disabled: true));
            }

            if (job.Locked) job.StartImmediately = false; // для уже сохраненных заданий
            // For a locked job, Start only resets the immediate/scheduled chip, because it leaves
            // locked jobs unchanged.
            if (job is not null)
                Start(job.StartImmediately);

            workSpace.MonitorStatusChangedNotify += OnMonitorStatusNotify;   // реакция на отключение/включение монитора ПК-цели
            workSpace.HostTaskResultStatusChangedNotify += OnHostTaskResultStatusChanged; // реакция на добавление результата (и статуса задания на ПК-цели)
            workSpace.TaskResultRemovedNotify += OnHostTaskResultRemoved;          // реакция на удаление результата
            workSpace.AutoTaskSendNotify += OnAutoTaskSendNotify; // автоперезапуск
            session.area.NeedTaskForProductNotify += OnNeedTaskForProductNotify;
            selData.Package.RepoSelectNotify += OnRepoSelectNotify;
            selData.GetInstalledProductsStartedNotify += ((_, _) => Refresh(nameof(selData.GetInstalledProductsStartedNotify)));
            selData.GetInstalledProductsFinishedNotify += ((_, _) => Refresh(nameof(selData.GetInstalledProductsFinishedNotify)));
            if (session.pgEngine != null) session.pgEngine.DBNotify += OnDBNotify;
            MonitorNotificator.SomeNotify += OnNotificatorNotify;   // обработка уведомлений о состоянии задач
            MonitorNotificator.CommandCallbackNotify += OnHostStateChangeNotify;   // обработка уведомлений о состоянии задач
            // The host table is filled before the first forced redraw below.
            await GetItems();
            await base.OnInitializedAsync();
            Refresh(nameof(OnInitializedAsync), true);
        }

        /// <summary>
        /// Отключение события в конце работы страницы
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Cleanup runs only while the session area is running; otherwise it only logs a
            // warning naming whether the session, its area or the running state was the obstacle.
            if (session?.area?.IsRunning ?? false)
            {
                try
                {
                    // The save is queued through InvokeAsync onto the renderer's dispatcher and is
                    // not awaited, so unsubscribing continues without waiting for it.
                    InvokeAsync(() => SaveTaskOffer(false, "TL Dispose")); // сохранение барахла текущего задания
                    session.area.manager?.SetTaskMode(false);
                    workSpace.MonitorStatusChangedNotify -= OnMonitorStatusNotify;
                    workSpace.HostTaskResultStatusChangedNotify -= OnHostTaskResultStatusChanged;
                    workSpace.TaskResultRemovedNotify -= OnHostTaskResultRemoved;
                    workSpace.AutoTaskSendNotify -= OnAutoTaskSendNotify;
                    session.area.NeedTaskForProductNotify -= OnNeedTaskForProductNotify;
                    navigator.LocationChanged -= LocationChanged;
                    MonitorNotificator.SomeNotify -= OnNotificatorNotify;
                    MonitorNotificator.CommandCallbackNotify -= OnHostStateChangeNotify;
                    selData.Package.RepoSelectNotify -= OnRepoSelectNotify;
                    if (session.pgEngine != null) session.pgEngine.DBNotify -= OnDBNotify;
                    // Job event handlers are removed before job.Close() ends the job's monitoring
                    // subscriptions.
                    UnsubscribeFromJobEvents(job);
                    job?.Close(); // отключаем подписки на мониторинг
                    _agentCallTimer?.Stop(""); // таймер обмена с агентом
                }
                catch(Exception e)
                {
                    logger?.LogError(nameof(TaskLauncher) + "." + nameof(Dispose) + ".Error", e);
                }
            }
            else
            {
                logger?.LogWarning(nameof(TaskLauncher) + "." + nameof(Dispose) + ": не выполнен завершающий код " +
                    (session is null ? "session is null" : session.area is null ? "session.area is null" : "session.area is disposed")
                    );
            }
        }

        /// <summary>
        /// Attaches the page to a job's events and to the notifier's installation-info event, then
        /// records OnJobEventSubscribed. Call UnsubscribeFromJobEvents on the previous job before
        /// calling this for a new one, as GotoTask does, so the shared notifier event holds one
        /// handler from this page.
        /// </summary>
        private void SubscribeOnJobEvents(TaskModel job)
        {
            job.SendNotify += OnJobSend;   // обработка пуска задания
            job.SaveNotify += OnJobSave;   // обработка сохранения задания
            job.HostTaskCommandStateChangedNotify += OnHostTaskResultStatusChanged; // реакция на добавление результата (и статуса задания на ПК-цели)
            job.HostList.HostStateChangeNotify += OnHostStateChangeNotify;
            job.HostList.AutoUnlockedNotify += OnAutoUnlockedNotify;
            job.HostListChangedNotify += OnHostListChanged;
            job.RequiredParameterChangedNotify += OnRequiredParameterChanged;   // обработка выбора нового значения обязательного параметра задания
            job.MonitorNotRespondingNotify += NoMonitorCallback;
            job.NoStartedNotify += NoStarted;
            job.HostList.AnotherUserBlockedByHostChangedNotify += OnAnotherUserHostBlockedByChanged;
            job.ValidateNotify += OnValidateNotify;
            MonitorNotificator.HostGetInstallationInfoChangeNotify += OnNotificatorNotify;   // обработка уведомлений о состоянии задач
            OnJobEventSubscribed = true;
        }
        private void UnsubscribeFromJobEvents(TaskModel job)
        {
            // Does nothing unless a subscription is recorded and the job is non-null. Exceptions
            // during removal are swallowed and the flag is cleared either way, so a second call
            // has no effect.
            if (OnJobEventSubscribed && (job is not null))
            {
                try
                {
                    job.SendNotify -= OnJobSend;
                    job.SaveNotify -= OnJobSave;   // обработка сохранения задания
                    job.HostTaskCommandStateChangedNotify -= OnHostTaskResultStatusChanged; // реакция на добавление результата (и статуса задания на ПК-цели)
                    job.HostList.HostStateChangeNotify -= OnHostStateChangeNotify;
                    job.HostList.AutoUnlockedNotify -= OnAutoUnlockedNotify;
                    job.HostListChangedNotify -= OnHostListChanged;
                    job.RequiredParameterChangedNotify -= OnRequiredParameterChanged;
                    job.MonitorNotRespondingNotify -= NoMonitorCallback;
                    job.NoStartedNotify -= NoStarted;
                    job.HostList.AnotherUserBlockedByHostChangedNotify -= OnAnotherUserHostBlockedByChanged;
                    job.ValidateNotify -= OnValidateNotify;
                    MonitorNotificator.HostGetInstallationInfoChangeNotify -= OnNotificatorNotify;   // обработка уведомлений о состоянии задач
                }
                catch
                { }
                OnJobEventSubscribed = false;
            }
        }
        #endregion

        #region Выбранный ПК-цель

        /// <summary>
        /// Выделенный в данный момент ПК
        /// </summary>
        private HostModel CurrentHost { get; set; }

        /// <summary>
        /// Информация об этом ПК
        /// </summary>
        private HostModel HostInfoHost { get; set; }

        /// <summary>
        /// выбранный тип ОС
        /// </summary>
        private OSType SelectedOS { get; set; }
        private int HighlightID { get; set; }

        /// <summary>
        /// Returns an inline CSS rule that hides the element when there is no job or the job is
        /// locked, and an empty style otherwise.
        /// </summary>
        public string VisibilityStyle()
        {
            if (job == null)
                return "visibility: hidden;";
            else
                return job.Locked ? "visibility: hidden;" : "";
        }

        #endregion

        #region Список ПК-целей
        /// <summary>
        /// Список претендентов, отложенный до загрузки ПК-целей
        /// </summary>
        public AgentPretenders pretenderList { get; set; }

        /// <summary>
        /// Opens the upload dialog with the current job and a pretender list that is created on
        /// first use and kept in pretenderList across calls. The dialog calls
        /// AfterAddUploadedListToTask when it adds hosts, and the host table is reloaded after the
        /// dialog closes whatever its result.
        /// </summary>
        private async Task UploadHostList()
        {
            if (pretenderList == null)
                pretenderList = new AgentPretenders();
            var parameters = new DialogParameters { };
            parameters.Add("job", job);
            parameters.Add("PretenderListParameter", pretenderList);
            EventCallback callback = new EventCallbackFactory().Create(this, AfterAddUploadedListToTask);
            parameters.Add(nameof(HostListUploadDialog.AfterAddToTask), callback);

            var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Medium, NoHeader = false};
            var dialog = await DialogService.ShowAsync<HostListUploadDialog>("Загрузить список ПК", parameters, options);
            var result = await dialog.Result;
            await GetItems();
            
        }

        /// <summary>
        /// Dialog callback: it shows a notice and starts reloading the host table without awaiting
        /// GetItems.
        /// </summary>
        private void AfterAddUploadedListToTask()
        {
            Snackbar.Add("Список изменен", Severity.Info);
            GetItems();
        }

        /// <summary>
        /// генерация и скачивание файла со  списком выбранных хостов
        /// </summary>
        private async Task DownloadHostListTo(string ext)
        {
            // The listed Items are written in the requested format for this user; an empty or null
            // path starts no download.
            string path = await HostList.DownloadHostListTo(Items, ext, session.Username, session.pgEngine);
            if (!string.IsNullOrEmpty(path))
            {
                await Download(path);
            }
        }

        /// <summary>
        /// Начало скачивания файла
        /// </summary>
        private async Task Download(string filePath)
        {
            var filename = System.IO.Path.GetFileName(filePath);
            await RefreshAsync();
            // Streams a server-side file to the browser through the JS function
            // downloadFileFromStream using a DotNetStreamReference; a missing file only shows a
            // notice with its path.
            if (System.IO.File.Exists(filePath))
            {
                try
                {
                    // A failure opening the file and a failure in the JS call are both caught and
                    // shown as error snackbars rather than thrown.
                    using (var fileStream = System.IO.File.OpenRead(filePath))
                    {
                        // Use DotNetStreamReference to pass the stream to JS for download.
                        try
                        {
                            using (var streamRef = new DotNetStreamReference(stream: fileStream))
                            {
                                await this.JsService.JsRuntime.InvokeVoidAsyncIgnoreErrors("downloadFileFromStream", filename, streamRef);
                            }
                        }
                        catch(Exception ex1)
                        {
                            Snackbar.Add("Ошибка: " + ex1.Message, Severity.Error);
                        }
                    }
                }
                catch (Exception ex2)
                {
                    Snackbar.Add("Ошибка: " + ex2.Message, Severity.Error);
                }
            }
            else
            {
                Snackbar.Add("Файл не найден: " + filePath, Severity.Normal);
            }
            Refresh(nameof(Download));
        }

        #endregion

        #region Составные задачи

        private async Task OnStepClick(CompositeTaskStep step)
        {
            // Only another step that already has a task row (TaskId > 0) is opened; clicking the
            // current step does nothing.
            if (!IsCurrentStep(step) && step.TaskId > 0)
            {
                // при переходе к выбранному этапу состставного задания сохраняем текущее значение задания
                await GotoTask(step.TaskId, true, true).ConfigureAwait(false);
            }

        }

        private string GetStyle(string style, string color)
        {
            return style + color;
        }

        /// <summary>
        /// A step is current when the loaded job is composite and has the same step number; steps
        /// are matched by StepNum, not TaskId.
        /// </summary>
        private bool IsCurrentStep(CompositeTaskStep step)
        {
            return (job is not null) && (job.Composite) && (job.StepNum == step.StepNum);
        }

        /// <summary>
        /// Switches the page to another task by id. It can save the current job on the same
        /// connection, then loads the target task and rebuilds selData: fresh when moving to
        /// another step, seeded from the current selData otherwise. It then reloads and validates
        /// the job, resubscribes its events, refills the host table and sets TaskCoreReload. Ids of
        /// zero or less are ignored, and a failed connection only calls NoConnect.
        /// </summary>
        private async Task GotoTask(int taskId, bool saveCurrent = true, bool anotherTask = false)
        {
            if (taskId > 0)
            {
                using (var con = await session.pgEngine.GetConnectionAsync("CompositeFullCopy"))
                {
                    if (con.IsSuccess)
                    {
                        await SetProcess("Переход к этапу составного задания", true);
                        NoRefresh(true);
                        try
                        {
                        if (saveCurrent)
                            await JustSaveAsync(true, con, false, $"GotoTask {taskId}");
                        // The lookup is filtered by taskId and only the first record is used; an
                        // empty result shows an error and leaves the current job and its
                        // subscriptions untouched.
                        List<TaskCompleteInfo> lTasks = await(new TaskGetter(session.pgEngine, logger)).GetAllTasks(con, null, taskId, 0);
                        if (lTasks.Count > 0)
                        {
                            var lTask = lTasks.First();

                            if (job is not null) UnsubscribeFromJobEvents(job);
                            // The repository handler is moved from the old selData to the new
                            // instance so that only the new one notifies this page.
                            selData.Package.RepoSelectNotify -= OnRepoSelectNotify;
                            SavedJob = true;
                            if (anotherTask) // перешли к другой задаче составного задания -> сюда приходим или по StepClick или по GoToNextStep
                                selData = new LauncherData(LimitedProductList, workSpace); // СОЗДАЕМ заново модель данных, для новой задачи ( при создании составного задания тоже необходимо создать новую модel ДАННЫХ)
                            else // приходим при загрузке страницы в задаче в которой состав задачи уже вьібран и какие-то параметры заполнены (выбранный ПК целей мы знаем - Redis и загрузка из БД)  
                                selData = new LauncherData(LimitedProductList, workSpace, source: selData); // ПРИ ЗАГРУЗКЕ СТРАНИЦЫ
                            selData.Package.RepoSelectNotify += OnRepoSelectNotify;
                            selData.GetInstalledProductsStartedNotify += ((_, _) => Refresh(nameof(selData.GetInstalledProductsStartedNotify)));
                            selData.GetInstalledProductsFinishedNotify += ((_, _) => Refresh(nameof(selData.GetInstalledProductsFinishedNotify)));
                            job = LoadJob(lTask);
                            {
                                // ParseJob's first argument reflects whether the loaded task has
                                // already started.
                                await ParseJob(lTask.TaskInfo.RunState.Started(), anotherTask);
                                job.Validate(selData);
                                SubscribeOnJobEvents(job);
                                job.OccupyHostsRequired = OccupyHostsAuto;
                            }
                            if (job.Locked) job.StartImmediately = false; // для уже сохраненных заданий
                            if (job is not null) Start(job.StartImmediately);
                            
                            await GetItems(); // заполнение таблицы ПК,
                            // ResetProcess in the finally block runs RefreshAsync with refreshes
                            // enabled again; that is where this flag makes the core take the new
                            // job's parameters.
                            TaskCoreReload = true;
                        }
                        else
                        {
                            Snackbar.Add("Ойойой! Невозможно перейти к задаче - задача не найдена!", Severity.Error);
                        }
                        }
                        finally
                        {
                            NoRefresh(false);
                            await ResetProcess();
                        }
                    }
                    else
                    { NoConnect(); }
                }
            }
        }

        private CompositeTaskStep CurrentTaskStep { get; set; } // Последний из выполненных

        /// <summary>
        /// имя задания
        /// </summary>
        private string GetStepCommandName(CompositeTaskStep step)
        {
            // A step whose TaskInfoResult is not loaded gets an empty name.
            if (step.TaskInfoResult == null) return "";

            else
                return step.TaskInfoResult.TaskInfo.CommandType.ToName();
        }

        private async Task ShowNextStepStartConditions()
        {
            if (job is not null)
            {
                // The composite is read again before the step for job.TaskId is looked up; if no
                // step matches, no dialog is shown.
                job.GetComposite();
                var currentStep = job?.CompositeTask?.GetStep(job.TaskId);
                if (currentStep is not null)
                {
                    await ShowNextStepConditions(currentStep);
                }
            }
        }

        /// <summary>
        /// Сохранить параметры запуска следующей задачи составного задания
        /// </summary>
        /// <param name="step">Текущая задача составного задания</param>
        /// <param name="conditions">условия запуска</param>
        private async Task SaveNextStepStartConditions(CompositeTaskStep step, CompositeNextStepConditions conditions)
        {
            if (job is not null)
            {
                using (var con = await session.pgEngine.GetConnectionAsync(nameof(SaveNextStepStartConditions)))
                {
                    if (con.IsSuccess)
                    {
                        // A step without loaded result info is fetched first; GetFromDB can leave
                        // it null for the last step, and then nothing is saved but the page still
                        // refreshes.
                        if (step.TaskInfoResult is null)
                        {
                            step.GetFromDB(); // может вернуть null - если это последняя задача составного задания
                        }
                        if (step.TaskInfoResult is not null)
                        {
                            step.TaskInfoResult.TaskInfo.NextStepConditions = conditions;
                            // The conditions are set on the in-memory step first and written to
                            // the database only for a step with a positive TaskId.
                            if (step.TaskId > 0 && (session.pgEngine != null))
                            {
                                await session.pgEngine.SaveNextStepStartConditionAsync(step.TaskId, conditions, con.Connection);
                            }
                        }

                        Refresh(nameof(SaveNextStepStartConditions));
                    }
                    else
                    { NoConnect(); }
                }
            }
        }

        /// <summary>
        /// Returns a fixed style for a 32-pixel grid cell with a white background.
        /// </summary>
        private string TimeLineStyle(CompositeTaskStep step)
        {
            string res = "width:32px;height:32px;display:grid;align-content:center; transition-delay:5s;";
            return  res + "background-color:#fff;";
        }

        private bool SaveEnabled()
        {
            // Saving needs a job that is unlocked and has an OS chosen; NextStepEnabled uses the
            // same rule.
            return (job != null) && (!job.Locked) && (job.OS != null);
        }



        private bool NextStepEnabled
        {
            get
            { return SaveEnabled(); }
        }

        private bool DeleteStepEnabled(CompositeTaskStep step)
        {
            // A step can be deleted only in an unlocked composite job, and only if that step has
            // not started; every other case returns false.
            if ((job != null) && (!job.Locked)) 
            {
                if (job.Composite)
                {
                    return (!step.Started);
                }
            }
            return false;
        }

        /// <summary>
        /// Удаление этапа составного задания из БД
        /// </summary>
        /// <param name="delStep">удаляемый этап</param>
        private async Task DeleteStepAsync(CompositeTaskStep delStep)
        {
            if (job != null && (job.CompositeTask != null))
            {
                using (var con = session.pgEngine.GetConnection(nameof(TaskLauncher) + "." + nameof(DeleteStepAsync)))
                {
                    if (!con.IsSuccess)
                    {
                        NoConnect();
                        return;
                    }
                    await SetProcess("Удаление этапа составного задания", true);
                    NoRefresh(true);
                    try
                    {
                        var taskId = delStep.TaskId;
                        // The step is read again from the database on this connection, so the
                        // Started check uses stored state rather than the copy that was clicked.
                        job.GetComposite(con);
                        CompositeTaskStep step = job.CompositeTask?.GetStep(taskId);
                        if (step is null)
                        {
                            Snackbar.Add("Ойойой! Не найдена в БД информация об этапе составного задания ", Severity.Error);
                        }
                        else if (step.Started)
                        {
                            Snackbar.Add("Невозможно удаление выполняющегося этапа составного задания", Severity.Error);
                        }
                        else
                        {
                            int goTaskId = 0;
                            int nextStepTaskId = job.CompositeTask.NextStep(step.TaskId)?.TaskId ?? 0; // следующая    задача может быть еще и не реализована - 0
                            int prevStepTaskId = job.CompositeTask.PrevStep(step.TaskId)?.TaskId ?? 0; // предыдящая задача может быть еще и не реализована - 0

                            // Example: deleting step 1 while viewing it goes to step 2's task, and
                            // deleting step 3 while viewing it goes to step 2. If a step other
                            // than the viewed one is deleted, or the only step is deleted,
                            // goTaskId stays 0 and only the composite is reloaded.
                            if (job.StepNum == step.StepNum) // удаляем в момент просмотра, уходим к предыдущему этапу, 
                            {                               // если удалили первый, уходим к следующему, если он есть
                                if (step.StepNum == 1) 
                                    goTaskId = nextStepTaskId; 
                                else 
                                    goTaskId = prevStepTaskId;
                            }

                            List<string> SQLs = new List<string>();
                            // The delete and the relink run as one batch on the same connection.
                            SQLs.Add($"DELETE FROM task WHERE id = {taskId}");
                            if (nextStepTaskId > 0)
                            {
                                // Example: removing step 2 of 1→2→3 sets step 3's prev_id to step
                                // 1's task id; removing step 1 sets step 2's prev_id to 0.
                                SQLs.Add($"UPDATE task SET prev_id = {prevStepTaskId} WHERE id = {nextStepTaskId}");
                            }
                            var result = await session.pgEngine.ExecuteBatchAsync(nameof(TaskLauncher) + ".DeleteStep", SQLs, con.Connection);
                            if (result.IsSuccess)
                            {
                                // Forces the composite to be validated again after its chain
                                // changed, and reloads it past the once-a-second limit (the check
                                // above has just read it).
                                selData.CompositeValidated = false;
                                if (goTaskId == 0)
                                    job.GetComposite(con, true);
                                else
                                    await GotoTask(goTaskId, false);
                            }
                            else
                                Snackbar.Add("Ошибка при выполнении операции: " + result.ErrorMessage, Severity.Error);
                        }
                    }
                    finally 
                    {
                        NoRefresh(false);
                        await ResetProcess();
                    }
                }
            }
            // This final refresh runs even when there was no composite job and nothing was
            // deleted.
            Refresh("DeleteStep");
        }

        private bool StopTaskEnabled
        {
            get
            {
                return false;
            }
        }
        private void StopTask(CompositeTaskStep step)
        {
            Snackbar.Add("Task stopped )))", Severity.Normal);
        }

        private void MoveTask()
        {
            Snackbar.Add("Task moved )))", Severity.Normal);
        }

        private async Task ShowCompositeInfo(CompositeTaskStep step)
        {
            if ((job != null) && (job.Composite) && (step is not null)) // доп. проверка необходима за счет спец. случая - переход из состоства Waiting к задаче
            {
                var parameters = new DialogParameters { };
                // The dialog receives the task id of the composite's head and the number of the
                // selected step.
                parameters.Add("TaskId", job.CompositeTask.Head.TaskId);
                parameters.Add("CurrentStepNum", step.StepNum);
                var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Medium, NoHeader = false };
                var dialog = await DialogService.ShowAsync<CompositeTaskDialog>("Информация о составном задании", parameters, options);
                var result = await dialog.Result;
            }
        }

        #endregion

        #region Static event handlers

        private void OnSomeEvent(string eventName)
        {
            // отладочная функция для проверки наличия подписок
            System.Console.WriteLine(nameof(TaskLauncher) + ".Event " + eventName);
            Snackbar.Add(eventName, Severity.Error);
        }

        private void OnReloadApp(string msg)
        {
            // Runs at most once: the first call sets GameOver and later calls return at once. For
            // users who are not read-only, the pending task is saved on the renderer's dispatcher.
            if (GameOver)
                return;
            GameOver = true;
            if (!session.user.ReaderOnly)
            {
                InvokeAsync(() => SaveTaskOffer(false, "OnReloadApp")); // сохранение барахла текущего задания
            }
        }

        #endregion Static Event Handlers
        #region Другие элементы управления

        /// <summary>
        /// Отобразить PC-цели со статусом "Заблокирован"
        /// только при запрещенном вывода недоступных узлов !!
        /// </summary>
        private async Task SetHideGray(bool set)
        {
            // Stores the flag on the job and reloads the host table so the filter applies at once;
            // with no job the call does nothing.
            if (job != null)
            {
                job.HideGray = set;
                await GetItems();
                Refresh(nameof(SetHideGray));
            }
        }

        /// <summary>
        /// Отобразить PC-цели с неподходимыми к заданию ОС
        /// при запрете выбора не подходящих ОС !!
        /// </summary>
        private async Task SetHideInapplicable(bool set)
        {
            // Same flow as SetHideGray, for the filter that hides hosts with an OS that does not
            // suit the task.
            if (job != null)
            {
                job.HideInapplicable = set;
                await GetItems();
                Refresh(nameof(SetHideInapplicable));
            }
        }

        private void OnImmediatelyChanged(bool e)
        {
            // The chip set always holds exactly one value, the chosen immediate or scheduled mode.
            chipSetImmediatelyValues.Clear();
            chipSetImmediatelyValues.Add(e);
        }

        /// <summary>
        /// Applies the immediate or scheduled choice. The chip is always updated, but the job
        /// changes only when it exists and is unlocked. Immediate start clears StartTime and the
        /// time picker value; scheduled start keeps the job's time only if it is at least a minute
        /// ahead.
        /// </summary>
        private void Start(bool immediately)
        {
            OnImmediatelyChanged(immediately);
            if (job != null)
            {
                if (!job.Locked) // если задание заблокировано, значит где то его уже запускали или сохраняли
                {
                    job.StartImmediately = immediately;
                    if (!immediately) // не сейчас
                    {
                        // A scheduled time that is missing or less than one minute from now is
                        // replaced with a rounded future time.
                        if ((job.StartTime is null) || ((job.StartTime != null) && (job.StartTime < DateTime.Now.AddMinutes(1))))
                        {
                            DateTime tmp = DateTime.Now; // планируем на ближайшие 10 минут час 20  час 30 ...час 50 час 50+10+10-53%10 = час 60
                            // Example: at 14:53, 53 % 10 = 3, so 10 + (10 - 3) = 17 minutes are
                            // added, giving 15:10; at 14:50, 20 minutes are added, also giving
                            // 15:10. The new minute is always a multiple of ten, 11 to 20 minutes
                            // ahead, with the current seconds kept.
                            tmp = tmp.AddMinutes(10 + (10 - tmp.Minute % 10));
                            job.StartTime = tmp;
                        }
                        if (job.StartTime != null)
                        {
                            // The time picker holds only the time of day; the date part stays in
                            // job.StartTime.
                            startTime = job.StartTime.Value.TimeOfDay;
                        }
                    }
                    else
                    {
                        job.StartTime = null;
                        startTime = null;
                    }
                }
            }
        }
        #endregion

    }
}
