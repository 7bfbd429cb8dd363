/*
 * Turns auto-install patches found in the Windows repositories into tasks. It keeps an in-memory
 * list of auto-task records loaded from PostgreSQL and checks each qualifying patch against that
 * list. It then creates and saves records, builds a TaskModel for each one, and either sends it or
 * holds it according to the stored autotask options. Start does the first pass; after that the
 * work is repeated by a checkup timer and by batches of web-repository notifications gathered by
 * an aggregator, and both repeat paths take the single-slot semaphore so their runs do not
 * overlap. A separate handler marks a record as started when its task is sent and saves that
 * change through the retry conveyor.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.REGULATOR;
using Welletec.GARVANEX.Console.Controllers;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.RepoSettings;
using Welletec.GARVANEX.WinRepo;
using System.Linq;
using static Welletec.GARVANEX.Console.Controllers.webRepoServiceNotifyController;

namespace Welletec.GARVANEX.Console.Data
{
    public class AutoTaskService
    {
        private readonly WorkSpace workSpace;
        private readonly WinRepositoryService winRepoSrv;
        private readonly LinRepositoryService linRepoSrv;
        private readonly RetryConveyer retryConveyer;
        private ILogger logger;

        public AutoTaskService(WorkSpace workSpace, WinRepositoryService winRepoSrv, LinRepositoryService linRepoSrv, RetryConveyer retryConveyer, DBE dbe, ILoggerFactory loggerFactory)
        {
            this.workSpace = workSpace;
            this.winRepoSrv = winRepoSrv;
            this.linRepoSrv = linRepoSrv;
            this.retryConveyer = retryConveyer;
            logger = loggerFactory.CreateLogger<AutoTaskService>();

            linRepoSrv.ReadNotify += OnRepoReadNotify;
            winRepoSrv.ReadNotify += OnRepoReadNotify;
            // Fires when a task is sent; OnTaskSendingNotify uses the TaskModel sender to flag the
            // matching auto-task record as started.
            workSpace.TaskSendingNotify += OnTaskSendingNotify;

            // Repository-service notifications are not handled one at a time here;
            // OnRepoServiceNotify queues them into the aggregator, which hands them over in
            // batches.
            workSpace.RepoServiceNotify += OnRepoServiceNotify;

            // Field initializers run before the constructor body, so MinuteInterval is still 30
            // and the period is 60000 × 30 = 1,800,000 ms, that is 30 minutes; assigning
            // MinuteInterval later does not reschedule this timer.
            CheckupTimer.SetTimer(60000 * MinuteInterval, OnCheckupTimer, true);
        }


        private EventHandler _repoServiceNotifyHandler;
        public Aggregator<WebRepoServiceNotify> RepoServiceNotifyAgregator = null;
        /// <summary>
        /// Creates the aggregator that collects WebRepoServiceNotify items and passes each
        /// accumulated HashSet to OnRepoServiceAgregatorNotify. Until this runs,
        /// RepoServiceNotifyAgregator is null and incoming notifications are dropped. Each call
        /// appends another lambda to _repoServiceNotifyHandler and replaces the aggregator.
        /// </summary>
        private void RunAgregators()
        {
            _repoServiceNotifyHandler += async (sender, e) =>
            {
                // Events whose data is not a HashSet of notifications are ignored, so nothing is
                // processed for them.
                if (e is AggregatorEventArgs aeargs)
                    if (aeargs.EventData is HashSet<WebRepoServiceNotify> accumulatedData)
                    {
                        await OnRepoServiceAgregatorNotify(accumulatedData);
                    }
            };
            RepoServiceNotifyAgregator = new Aggregator<WebRepoServiceNotify>("RepoServiceNotify",
                                                                             _repoServiceNotifyHandler,
                                                                             1000, 10000, "MonitorWorker");
        }



        /// <summary>
        /// Order matters: records are loaded first so ProcessAutoTasks matches existing rows
        /// instead of duplicating them, and the aggregator is created last, so notifications are
        /// only collected after the initial pass has finished.
        /// </summary>
        public async Task Start()
        {
            ReadAutoTasks();
            await ProcessAutoTasks();
            RunAgregators();
        }
        /// <summary>
        /// Replaced by GetAutotaskOptions on each ProcessAutoTasks run that finds patches and gets
        /// a working connection; the default instance applies before the first such run.
        /// </summary>
        private AutoTaskOptions AutotaskOptions { get; set; } = new AutoTaskOptions();
        public int MinuteInterval { get; set; } = 30;

        protected SimpleTimer CheckupTimer = new SimpleTimer("AutoTask.CheckupTimer");

        private void OnRepoReadNotify(object sender, EventArgs eArgs)
        {
            if (eArgs is DataEventArgs e && e.InternalEvent == INTERNAL_EVENT.REPO_READ && e.EventData is Repository repository)
            {
            }

        }

        /// <summary>
        /// Reacts only to senders that are a TaskModel whose TaskId belongs to a cached auto-task
        /// record; other sends are ignored.
        /// </summary>
        private void OnTaskSendingNotify(object sender, EventArgs eArgs)
        {
            if (sender is TaskModel job)
            {
                AutoTaskData autotask = autoTasks.Find(t => t.TaskID == job.TaskId);
                if (autotask != null)
                {
                    // A record already marked started is left unchanged, so repeated send events
                    // for the same task cause no further save.
                    if (autotask.Started == false)
                    {
                        autotask.Started = true;
                        autotask.Cancelled = false;
                        
                        // Only DataEventArgs carries the username; with other event args, the
                        // Notes already on the record are kept.
                        if (eArgs is DataEventArgs e)
                        {
                            autotask.Notes = "Запущена вручную " + e.Username;
                        }

                        // The save goes through the retry conveyor instead of running inline; if
                        // retryConveyer is null, the in-memory flags are still changed but nothing
                        // is saved.
                        retryConveyer?.Enqueue(
                         // Сама операция
                         async () =>
                         {

                             // Просто выполняем операцию и возвращаем OK
                             ConnectionResult con = await workSpace.PgEngine.GetConnectionAsync("ProcessAutoTasks");
                             using (con)
                             {
                                 if (!con.IsSuccess)
                                 {
                                     // A failed connection is returned as a retryable failure
                                     // rather than thrown. The conveyor then decides on retrying,
                                     // using the maxRetries and initialDelay passed below; the
                                     // onFatal callback only logs ex.Message.
                                     return OperationResult.FailRetryable("", "No connect");
                                 }
                                 workSpace.PgEngine.SaveAutoTask(autotask, con);
                                 return OperationResult.Success();
                             }
                         },
                         // onSuccess
                         result =>
                         {
                         },
                         // onFatal
                         ex => CommonData.LogError(logger,
                             $"Ошибка AutoTaskService.OnTaskSendingNotify: {ex.Message}"),
                         operationName: $"SaveAutoTask_{autotask.TaskID}",
                         maxRetries: 10,
                         initialDelay: TimeSpan.FromSeconds(10)
                     );
                    }

                }

            }


        }


        private void OnServiceStart()
        {
        }
        /// <summary>
        /// In-memory mirror of the auto-task rows. ProcessAutoTasks searches and extends it, and
        /// OnTaskSendingNotify updates entries in it without taking the semaphore.
        /// </summary>
        private List<AutoTaskData> autoTasks = new List<AutoTaskData>();
        /// <summary>
        /// Single slot shared by OnCheckupTimer and OnRepoServiceAgregatorNotify, so a timer run
        /// and a notification batch never run ProcessAutoTasks at the same time.
        /// </summary>
        public readonly SemaphoreSlim semaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Rebuilds autoTasks from the GetAutoTaskData rows by reading columns at positions 0–17,
        /// so the column order of that query must match these indexes. When the engine is disabled,
        /// the list is left untouched; a null or empty result leaves it cleared.
        /// </summary>
        private void ReadAutoTasks()
        {
            if (workSpace.PgEngine.Enabled)
            {
                autoTasks.Clear();
                List<object[]> result = workSpace.PgEngine.GetAutoTaskData();
                if (result != null)
                {
                    if (result.Count() > 0)
                    {

                        foreach (object[] values in result)
                        {
                            AutoTaskData d = new AutoTaskData();
                            try
                            {
                                d.ID = CommonFunc.DBInt(values[0], 0);
                                d.Name = CommonFunc.DBString(values[1], "");
                                // new Guid throws FormatException on an empty or malformed string.
                                // A row with a missing product, upgrade, package or patch code is
                                // therefore logged and skipped in the catch below, not loaded with
                                // Guid.Empty.
                                d.ProductCode = new Guid(CommonFunc.DBString(values[2], ""));
                                d.UpgradeCode = new Guid(CommonFunc.DBString(values[3], ""));
                                d.PackageCode = new Guid(CommonFunc.DBString(values[4], ""));
                                d.PatchCode = new Guid(CommonFunc.DBString(values[5], ""));
                                d.ProductName = CommonFunc.DBString(values[6], "");
                                d.ProductVersion = new VersionInfo(CommonFunc.DBString(values[7], ""));
                                // A null detection time becomes DateTime.MinValue, while a null
                                // RegDate below becomes the current time.
                                d.Detected = CommonFunc.DBDate(values[8], null) ?? DateTime.MinValue;
                                d.RepoID = CommonFunc.DBInt(values[9], 0);
                                d.RepoName = CommonFunc.DBString(values[10], "");
                                d.RunAllow = CommonFunc.DBBool(values[11], false);
                                d.Started = CommonFunc.DBBool(values[12], false);
                                d.Cancelled = CommonFunc.DBBool(values[13], false);
                                d.Notes = CommonFunc.DBString(values[14], "");
                                d.TaskID = CommonFunc.DBInt(values[15], 0);
                                d.RegDate = CommonFunc.DBDate(values[16], null) ?? DateTime.Now;
                                d.ShareFilePath = CommonFunc.DBString(values[17], "");
                                // StorageItem, TaskName and Message are not among these columns,
                                // so loaded records lack them until ProcessAutoTasks refreshes
                                // StorageItem on reuse.
                                autoTasks.Add(d);
                            }
                            catch (Exception e)
                            {
                                CommonData.LogError(logger, "AutoTaskService.ReadAutoTasks.Error Ошибка чтения автозадач из БД: " + e.Message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Being async void, it catches every exception itself. Waiting on the semaphore makes a
        /// tick that arrives during an aggregator batch run after that batch.
        /// </summary>
        public async void OnCheckupTimer()
        {
            await semaphore.WaitAsync();
            try
            {
                await ProcessAutoTasks();
            }
            catch (Exception e)
            {
                CommonData.LogError(logger, "AutoTaskService.OnCheckupTimer.Error: " + e.Message);
            }
            finally
            {
                semaphore.Release();
            }
        }
        /// <summary>
        /// Falls back to default AutoTaskOptions when the area or its console settings are null,
        /// the autotask_options parameter is not found, or its value is of another type.
        /// </summary>
        private void GetAutotaskOptions()
        {
            ConsoleParam cp = workSpace.area?.ConsoleSettings?.GetConsoleParam(workSpace.PgEngine, "autotask_options", "");
            if (cp == null) AutotaskOptions = new AutoTaskOptions(); else
            {
                if (cp.ValueObject is AutoTaskOptions a)
                    AutotaskOptions = a; else AutotaskOptions = new AutoTaskOptions();
            }
        }
        public object locker = new object();

        /// <summary>
        /// With a storage item, only the hotfixes derived from that item are examined; without one,
        /// the synchronous overload is called. It first polls every 500 ms until the Windows
        /// repository service is ready, with no timeout. It does not take the semaphore; callers
        /// that need exclusion hold it themselves.
        /// </summary>
        public async Task ProcessAutoTasks(StorageItem storageItem = null)
        {
            while (!winRepoSrv.Ready) await Task.Delay(500);

            IEnumerable<StorageItem> allHotFixes = null;
            // In the else branch, storageItem is null, so storageItem?.SubRepoID?? 0 always passes
            // 0.
            if (storageItem != null) allHotFixes = await winRepoSrv.GetAutoHotFixes(storageItem); else allHotFixes = winRepoSrv.GetAutoHotFixes(storageItem?.SubRepoID??0);
                    
            CommonData.LogInfo($"AutoTaskService.ProcessAutoTasks: {allHotFixes.Count()}");

            // With no hotfixes, the run ends without opening a connection or reloading options.
            if (allHotFixes.Count() > 0)
            {
                // One connection serves every hotfix in the loop; if it cannot be opened, the
                // whole run is skipped without logging.
                using (ConnectionResult con = workSpace.PgEngine.GetConnection("ProcessAutoTasks"))
                {
                    if (con.IsSuccess)
                    {
                        GetAutotaskOptions();
                        // есть новые автопачи
                        int cnt = allHotFixes.Count();
                        foreach (StorageItem hotFix in allHotFixes)
                        {
                            // A hotfix is acted on only when this count is positive; hotfixes with
                            // no matching hosts create no record.
                            int hostCount = workSpace.PgEngine.GetHostsCountForPatchForProduct(hotFix.TargetProductCode, hotFix.PatchCode, con.Connection);
                            {
                                if (hostCount > 0)
                                {
                                    // A record matches when its PatchCode is non-empty, patch and
                                    // product codes are equal, and its RegDate is strictly earlier
                                    // than the hotfix's AutoInstallDate, or than now if that is
                                    // null. For example, a record whose RegDate equals
                                    // AutoInstallDate fails the strict comparison, and a new
                                    // record is created.
                                    AutoTaskData autotask = autoTasks.Find(a => ((a.PatchCode != Guid.Empty) && (a.PatchCode.Equals(hotFix.PatchCode)) && (a.ProductCode.Equals(hotFix.TargetProductCode)) && (a.RegDate < (hotFix.AutoInstallDate ?? DateTime.Now))));
                                    // No match, or a match that already has a task (TaskID > 0),
                                    // leads to a fresh record. A match with TaskID 0, meaning no
                                    // task was created for it in an earlier run, is reused
                                    // instead.
                                    if (autotask == null || autotask.TaskID > 0)
                                    {
                                        autotask = new AutoTaskData();
                                        autotask.StorageItem = hotFix;
                                        autotask.ShareFilePath = hotFix.ShareFilePath;
                                        autotask.Name = hotFix.Name;
                                        autotask.TaskName = hotFix.Name;
                                        autotask.ProductCode = hotFix.TargetProductCode;
                                        autotask.ProductName = hotFix.PackageName;
                                        autotask.PatchCode = hotFix.PatchCode;
                                        autotask.PackageCode = hotFix.PackageCode;
                                        autotask.Detected = DateTime.Now;
                                        autotask.RepoID = hotFix.RepoID;
                                        autotask.RepoName = hotFix.RepoName;
                                        autotask.UpgradeCode = hotFix.UpgradeCode;
                                        autotask.ProductVersion = hotFix.TargetVersion;
                                        autotask.RegDate = hotFix.AutoInstallDate ?? DateTime.Now;
                                        if (workSpace.PgEngine.Enabled)
                                        {
                                            // SaveAutoTask returns the new row id, and only a
                                            // positive id adds the record to autoTasks. A record
                                            // whose save failed still goes on to task creation
                                            // below and is saved again there.
                                            autotask.ID = workSpace.PgEngine.SaveAutoTask(autotask, con);
                                            if (autotask.ID > 0)
                                            {
                                                autoTasks.Add(autotask);
                                            }
                                            else
                                            {
                                                logger?.LogErrorPlus("Не удалось сохранить в БД автозадачу для " + hotFix.Name);
                                            }
                                        }
                                    } 
                                    else if (autotask.TaskID == 0)
                                    {
                                        // A reused record loaded from the database has no
                                        // StorageItem, so it is taken from the current hotfix
                                        // before CreateAutoTask runs.
                                        autotask.StorageItem = hotFix;
                                        autotask.ShareFilePath = hotFix.ShareFilePath;

                                    }

                                    // Without the engine, no task is created and nothing is saved;
                                    // a record created above is then not in autoTasks either.
                                    if (workSpace.PgEngine.Enabled)
                                    {
                                        (bool status, TaskModel job, string message) result =
                                            await TaskModel.CreateAutoTask(autotask, ConsoleCommandType.AutoTask, workSpace, AutotaskOptions);
                                        if (result.status == true && result.job != null)
                                        {
                                            // Storing the task id here makes later runs treat this
                                            // record as having a task, so a later matching hotfix
                                            // gets a new record.
                                            autotask.TaskID = result.job.TaskId;

                                            // Immediately and Shedule both call Send now; they
                                            // differ only in the Notes and Message texts, which
                                            // use job.StartTime or the current time as the start
                                            // time.
                                            if (AutotaskOptions.SendOptions == SendOptions.Immediately || AutotaskOptions.SendOptions == SendOptions.Shedule)
                                            {
                                                // When the monitor is off, the task exists but is
                                                // not sent. Started stays false, so
                                                // OnTaskSendingNotify can still mark it when the
                                                // task is later sent.
                                                if (workSpace.MonitorStatus == true)
                                                {
                                                    (bool status, string message) startResult = result.job.Send(false, true, con);
                                                    if (startResult.status == true)
                                                    {
                                                        autotask.Started = true;
                                                        DateTime startTime = result.job.StartTime ?? DateTime.Now;
                                                        if (AutotaskOptions.SendOptions == SendOptions.Shedule)
                                                            autotask.Message = $"АВТОЗАДАЧА {result.job.Displayname} TaskId {result.job.TaskId} будет запущена {startTime.ToString("yy:MM:dd HH:mm")}";
                                                        else
                                                        {
                                                            autotask.Notes = "Отправлено на выполнение";
                                                            autotask.Message = $"Отправляется на выполнение АВТОЗАДАЧА {result.job.Displayname} TaskId {result.job.TaskId} старт {startTime.ToString("yy:MM:dd HH:mm")}";
                                                        }
                                                        // Every created-task outcome notifies the workspace
                                                        // with the task id and the console session user:
                                                        // AUTO_TASK_SEND only after a successful send, and
                                                        // AUTO_TASK_NO_SEND otherwise.
                                                        workSpace.NotifyPlease(autotask, new DataEventArgs(INTERNAL_EVENT.AUTO_TASK_SEND, autotask.TaskID, workSpace.ConsoleSession.Username));
                                                    }
                                                    else
                                                    {
                                                        autotask.Notes = startResult.message;
                                                        autotask.Message = $"Создана, но не отправлена на выполнение АВТОЗАДАЧА {result.job.Displayname} TaskId {result.job.TaskId}. Причина: {startResult.message}";
                                                        workSpace.NotifyPlease(autotask, new DataEventArgs(INTERNAL_EVENT.AUTO_TASK_NO_SEND, autotask.TaskID, workSpace.ConsoleSession.Username));
                                                    }
                                                }
                                                else
                                                {
                                                    autotask.Notes = "Монитор выключен, не отправлена";
                                                    autotask.Message = $"Создана, но не отправлена на выполнение АВТОЗАДАЧА {result.job.Displayname} TaskId {result.job.TaskId}. Причина: Монитор выключен";
                                                    workSpace.NotifyPlease(autotask, new DataEventArgs(INTERNAL_EVENT.AUTO_TASK_NO_SEND, autotask.TaskID, workSpace.ConsoleSession.Username));
                                                }
                                            }
                                            else
                                            {
                                                autotask.Notes = "Запуск вручную";
                                                autotask.Message = $"Создана, но не отправлена на выполнение АВТОЗАДАЧА {result.job.Displayname} TaskId {result.job.TaskId}. Запуск вручную.";
                                                workSpace.NotifyPlease(autotask, new DataEventArgs(INTERNAL_EVENT.AUTO_TASK_NO_SEND, autotask.TaskID, workSpace.ConsoleSession.Username));
                                            }
                                            autotask.TaskName = result.job.Displayname;
                                        }
                                        else
                                        {
                                            // A failed creation marks the record cancelled and
                                            // leaves TaskID as it was, so a record still at TaskID
                                            // 0 is reused by the next run.
                                            autotask.Cancelled = true;
                                            autotask.Notes = result.message;
                                            autotask.Message = "Не создана автозадача для пакета " + autotask.Name + ": " + result.message;
                                        }
                                        logger?.LogWarning(autotask.Message);
                                        // Saved again after every outcome so TaskID, Started,
                                        // Cancelled and Notes reach the database; the returned id
                                        // is not checked here.
                                        workSpace.PgEngine.SaveAutoTask(autotask, con);
                                        
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Handles one aggregated batch under the semaphore. It first force-refreshes each affected
        /// web repository, then runs ProcessAutoTasks for every patch item from add or read
        /// notifications.
        /// </summary>
        public async Task<bool> OnRepoServiceAgregatorNotify(HashSet<WebRepoServiceNotify> accumulatedData)
        {
            await semaphore.WaitAsync(); // ждем освобождения процесса
            try
            {
                if (accumulatedData.Count > 0)
                {
                    // Distinct works on (subRepoId, key) tuples. For example, five notifications
                    // for sub-repo 3 of repository A and one for sub-repo 4 give two refreshes,
                    // not six.
                    List<(int subRepoId, string key)> subRepos = accumulatedData
                        .Select(notify => (notify.SubRepoID, notify.WebRepoKey))
                        .Distinct()
                        .ToList();

                    foreach (var subRepo in subRepos)
                    {
                        WebRepository repo = winRepoSrv.GetWebRepo(subRepo.key);
                        if (repo != null)
                        {
                            // Every refresh completes before any item in the loop below is
                            // processed.
                            await repo.Update(force: true, subRepoId: subRepo.subRepoId);
                        }
                    }

                    foreach (WebRepoServiceNotify notify in accumulatedData)
                    {
                        // Only add and read notifications that carry a patch item trigger task
                        // processing; other kinds only contributed to the refresh above.
                        if (notify.Notify == WIN_REPO_SERVICE_NOTIFY.add || notify.Notify == WIN_REPO_SERVICE_NOTIFY.read)
                        {
                            WebRepository repo = winRepoSrv.GetWebRepo(notify.WebRepoKey);
                            if (repo != null)
                            {
                                if (notify.StorageItem != null)
                                {
                                    if (notify.StorageItem.Type == StorageItemType.patch)
                                    {
                                        notify.StorageItem.SubRepoID = notify.SubRepoID;
                                        // A null SubRepos, or a sub-repo id missing from it, gives
                                        // the name NOT FOUND.
                                        notify.StorageItem.SubRepoName = (repo.SubRepos?.ToList().Find(subRepo => subRepo.Id == notify.SubRepoID)?.Name) ?? "NOT FOUND";
                                        // Runs while this method still holds the semaphore;
                                        // ProcessAutoTasks does not take it, so there is no
                                        // self-wait.
                                        await ProcessAutoTasks(notify.StorageItem);
                                    }
                                }
                            }
                            else logger?.LogWarning("AutoTaskService: Репозиторий не найден " + notify.WebRepoKey);

                        }
                    }

                    return true;
                }

            }
            finally
            {
                semaphore.Release();
            }

            // Both paths return true, including for an empty batch, and the finally block releases
            // the semaphore either way.
            return true;
        }
        private void OnRepoServiceNotify(object sender, EventArgs eargs)
        {
            if (sender is WebRepoServiceNotify notify)
            {
                // Before Start has created the aggregator, this null check drops the notification.
                RepoServiceNotifyAgregator?.Add(notify);
            }
        }


    }

    /// <summary>
    /// One auto-task record, as stored in the database and cached in AutoTaskService. ID 0 means
    /// the record is not saved yet, and TaskID 0 means no task was created for it, which decides
    /// between reusing and replacing a match. ReadAutoTasks does not restore StorageItem, TaskName
    /// or Message.
    /// </summary>
    public class AutoTaskData
    {
        public StorageItem StorageItem { get; set; }
        public int ID { get; set; } = 0;
        public int TaskID { get; set; } = 0;
        public string Name { get; set; } = string.Empty;
        public string TaskName { get; set; } = string.Empty;
        public Guid PatchCode { get; set; }
        public Guid ProductCode { get; set; }
        public Guid UpgradeCode { get; set; }
        public Guid PackageCode { get; set; }
        public string ProductName { get; set; } = string.Empty;
        public VersionInfo ProductVersion { get; set; }
        public DateTime RegDate { get; set; }
        public DateTime Detected { get; set; }
        public bool RunAllow { get; set; }
        public bool Started { get; set; }
        public bool Cancelled { get; set; }
        public string ShareFilePath { get; set; } = string.Empty;
        public int RepoID { get; set; } = 0;
        public string RepoName { get; set; } = "";
        public string Notes { get; set; } = string.Empty;
        /// <summary>
        /// Text used for the log warning and for notifications; Notes, unlike this field, is read
        /// back by ReadAutoTasks.
        /// </summary>
        public string Message { get; set; } = string.Empty;
        public AutoTaskData()
        {
        }
    }
}
