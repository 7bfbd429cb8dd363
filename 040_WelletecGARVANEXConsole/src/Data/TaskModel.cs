/*
 * Holds one console job that is being edited, opened or copied: its command type, typed parameter,
 * start time, target host list and per-host validation messages, all mirrored into a gRPC TASK
 * message before saving or sending. The static GetTaskModel factories create the model, add it to
 * the session area's Jobs list and route close and dispose events to JobClose. CreateAutoTask
 * builds a Windows patch job without user input. Validation runs in a fixed order: ValidateOS,
 * ValidateCheckOut and ValidateCommand add messages per host, then UpdateApplicable folds them
 * into each host's text. Send and JustSaveAsync read those results to fill TASK, and
 * OnCommandCallbackNotify finishes a send or save once the monitor calls back with the matching
 * task id.
 */
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.PGSQL;
using Welletec.GARVANEX.WinRepo;
using Google.Protobuf.WellKnownTypes;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Welletec.GARVANEX.LinRepo;
using Welletec.GARVANEX.RepoSettings;
using CONSOLE_COMMAND_TYPE = Welletec.GARVANEX.Common.ConsoleCommandType;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// All constructors are private, so instances come from the three GetTaskModel overloads or
    /// from CreateAutoTask. CreateAutoTask calls the constructor directly, so its job is not added
    /// to the session's Jobs list and gets no close or dispose handlers.
    /// </summary>
    public class TaskModel : IDisposable
    {
        public string Displayname { get; set; } = "";
        public string Comments { get; set; } = string.Empty;

        /// <summary>
        /// Задача только что создана
        /// </summary>
        private bool locked = false;
        /// <summary>
        /// Only the copy-from-model constructor sets this to true; setting Locked to true clears it
        /// again.
        /// </summary>
        public bool NewTask { get; set; } = false; 
        public bool Parsed { get; set; } = false;
        /// <summary>
        /// Read from the wrapped TASK message, so it stays 0 until a load, a save or the monitor
        /// callback assigns an id.
        /// </summary>
        public int TaskId { get { return task.TaskId; } }

        /// <summary>
        /// With no platform chosen this is false, so ValidateOS then treats the job as Windows and
        /// flags every Unix host.
        /// </summary>
        public bool Unix { get { return OS?.Unix ?? false; } }
        /// <summary>
        /// Set to true only by a successful Send with send=true and never reset here; it makes
        /// Close raise CloseNotify instead of disposing, and it makes GetTaskCommandStateAsync
        /// report Sent while the database still says Unknown or Saved.
        /// </summary>
        public bool Sending { get; private set; }

        /// <summary>
        /// Задача еще в работе или отправлена и в работе
        /// <br>Позволяет редактировать поля и список ПК (для неотправленной)</br>
        /// <br>или просматривать информацию по ПК (для отправленной)</br>
        /// </summary>
        public bool Locked 
        { 
            get 
            {
                return locked;
            }
            set
            { 
                // Locking also drops the "new task" mark, while unlocking leaves NewTask
                // unchanged.
                locked = value;
                if (locked) NewTask = false;
            }
        }

        public bool Sample { get; set; } = false;
        public HostList HostList { get; set; }

        /// <summary>
        /// Задача перенесена из списка "Состав выбранных ПК"
        /// </summary>
        public bool FromSource { get; set; } = false;

        /// <summary>
        /// Задана необходимость блокирования ПК до завершения задачи
        /// </summary>
        public bool OccupyHostsRequired { get; set; } = false;

        /// <summary>
        /// Public field updated by GetTaskCommandStateAsync and by Send; Send reads it under locker
        /// when refusing a second send.
        /// </summary>
        public Welletec.GARVANEX.Common.TaskState state = Welletec.GARVANEX.Common.TaskState.Unknown;
        public string FailMessage { get; private set; } = "";
        /// <summary>
        /// Set to true only when the database engine is missing or disabled; a save that returns no
        /// id leaves it unchanged.
        /// </summary>
        public bool FailedSave { get; set; } = false; // Задача не сохранилась
        public System.PlatformID? CommandPlatformID { get; set; } = null;
        /// <summary>
        /// Two-way mapping onto CommandPlatformID: a null id gives a null OS, Unix gives Linux and
        /// any other id gives Windows. The setter stores Unix for an OS whose Unix flag is set and
        /// Win32NT otherwise.
        /// </summary>
        public Welletec.GARVANEX.Console.ConsoleCommon.OSType OS { get => CommandPlatformID == null ? null : CommandPlatformID == System.PlatformID.Unix ? OpSystem.Linux : OpSystem.Windows; set 
            {
                if (value == null) CommandPlatformID = null;
                else if (value.Unix) CommandPlatformID = System.PlatformID.Unix; else CommandPlatformID = System.PlatformID.Win32NT;
            }
        }
        public CommandParameter Parameter { get; set; } = null;
        public ConsoleCommandType? ConsoleCommandType { get; set; } = null;

        /// <summary>
        /// Дата запуска задачи
        /// <br>null - запустить сразу</br>
        /// </summary>
        public DateTime? StartTime { get; set; } = null;
        public bool StartImmediately { get; set; } = true;
        /// <summary>
        /// Starts 300 seconds before construction time; JustSaveAsync replaces it with the current
        /// time after every successful save.
        /// </summary>
        public DateTime SavedTime { get; set; } = DateTime.Now.AddSeconds(-300);
        /// <summary>
        /// Supplies the database engine, the area with its selected hosts, and the user name copied
        /// into Username by every constructor.
        /// </summary>
        public readonly SessionData session;

        public CompositeTask CompositeTask { get; set; }
        public bool Composite { get { return CompositeTask != null; } }

        /// <summary>
        /// Reports Undefined for a job that is not part of a composite chain; otherwise it passes
        /// on the chain's own status.
        /// </summary>
        public TaskRunState CompositeStatus
        {
            get
            {
                if (CompositeTask == null) return TaskRunState.Undefined;
                return CompositeTask.CompositeStatus;
            }
        }

        /// <summary>
        /// Filled by GetComposite only when this job is step 2 or later; 0 means no previous step
        /// has been found.
        /// </summary>
        public int PrevTaskId { get; set; } = 0;

        public int StepNum { get; set; } = 1;
        /// <summary>
        /// Replaced by GetComposite with the current step's conditions, or with a fresh default
        /// when the step or its info is missing.
        /// </summary>
        public CompositeNextStepConditions NextStepStartConditions { get; set; } = new CompositeNextStepConditions();

        /// <summary>
        /// Builds a new, unsaved job for the current user with an immediate start time and an empty
        /// host list, optionally taking over the hosts selected in the session area.
        /// </summary>
        private TaskModel(WorkSpace _workSpace, SessionData _session, bool addSelectedHosts = true)
        {
            workSpace = _workSpace;
            session = _session;
            Username = _session.Username;
            task = new Grpc.TASK();
            task.AdminName = Username;
            StartTime = DateTime.Now;
            StartImmediately = true;
            Parsed = true;
            HostList = new HostList("newTask", false, _workSpace, session.area, Username, true);
            if (addSelectedHosts)
            {
                int num = 0;
                // Each selected licensed host is copied into the job and deselected in the area.
                // Only the first host decides the platform: a Unix first host sets Linux, and any
                // other first host leaves OS null.
                foreach (var host in session.area.hostList.LicensedData.Where(h => h.Value.IsSelected == true))
                {
                    if (num == 0)
                    {
                        if (host.Value.PlatformID == PlatformID.Unix) OS = OpSystem.Linux;
                        num++;
                    }
                    HostList.Add(new HostModel(host.Value));
                    host.Value.IsSelected = false; // Отменить выбор в составе выбранных ПК
                }
            }
        }
        /// <summary>
        /// Loads a stored job (taskCopy null) or copies one. full and unexecuted copies add the
        /// "Копия " prefix to the name unless the source is a sample, and a hostlist copy takes
        /// only the hosts. A copy keeps TaskId 0, so saving it creates a new job.
        /// </summary>
        private TaskModel(Welletec.GARVANEX.Common.TaskInfo tInfo, WorkSpace _workSpace, SessionData _session, TASK_COPY? taskCopy)
        {
            task = new Grpc.TASK();
            Username = _session.Username;
            task.AdminName = Username;
            session = _session;
            workSpace = _workSpace;
            bool copy = taskCopy != null;
            bool unexecuted = taskCopy != null && taskCopy == TASK_COPY.unexecuted;
            if (copy)
            {
                // Any copy mode other than full or unexecuted leaves the name empty.
                if ((taskCopy == TASK_COPY.full) || (taskCopy == TASK_COPY.unexecuted)) Displayname = (tInfo.Sample ? "" : "Копия ") + tInfo.Displayname; else Displayname = "";
            }
            else Displayname = tInfo.Displayname;
            Comments = tInfo.Comments;
            // Command type and, further down, the parameter are copied for every mode except a
            // hostlist copy.
            if (!copy || (copy && (taskCopy != TASK_COPY.hostlist))) 
            {
                ConsoleCommandType = tInfo.CommandType; 
            }
            // Start time, sample flag, task id and stored state are only taken when opening the
            // job itself; a copy keeps the start time of "now" set by the field defaults.
            if (!copy)
            {
                StartTime = tInfo.StartAt;
                Sample = tInfo.Sample;
            }
            
            HideInapplicable = tInfo.HideInapplicable;
            HideGray = tInfo.HideGray;
            StartImmediately = tInfo.StartImmediately;
            HostList = new HostList("LookTask", false, _workSpace, session.area, Username, true);
            CommandPlatformID = tInfo.PlatformID;
            // The connection is shared by the state and host queries below and is disposed in the
            // finally block, even when a query throws.
            var con = session.pgEngine.GetConnection("TaskModel.ctor", null, 60);
            try
            {

                if (!copy)
                {
                    task.TaskId = tInfo.TaskID;
                    GetTaskCommandStateAsync(session.pgEngine, con);
                }
                Dictionary<int, HostModel> hosts = new HostGetter(session.pgEngine).GetTaskHosts(tInfo.TaskID, workSpace, con);
                if (copy)
                {
                    // Unless the licence is unlimited, a copy drops hosts that are not in the
                    // workspace's licensed set. The removals go through a ToList snapshot so that
                    // the dictionary is not changed while it is being enumerated.
                    if (!workSpace.LicenseGARVANEXManager.Unlimited) foreach (var h in hosts.Values.Where(h => !workSpace.LicensedHosts.Contains(h.HostId)).ToList()) hosts.Remove(h.HostId);
                }
                foreach (var host in hosts.Values)
                {
                    // In unexecuted mode only hosts with a recorded state whose BadCompleted() is
                    // true are kept, and hosts with no state are skipped. In every other mode all
                    // hosts are kept. Copied hosts have their state reset to Undefined so the new
                    // job starts clean.
                    if (unexecuted ? unexecuted && host.HostTaskCommandState != null ? host.HostTaskCommandState.Value.BadCompleted() : false : true)
                    {
                        if (copy)
                        {
                            host.HostTaskCommandState = Common.TaskCommandState.Undefined;
                        }
                        HostList.Add(host);
                    }
                }
                if (!copy || (copy && (taskCopy != TASK_COPY.hostlist)))
                {
                    try
                    {
                        // A parameter that cannot be read leaves Parameter null, because
                        // DeserisalizeParameter returns null on failure.
                        Parameter = DeserisalizeParameter(ConsoleCommandType, tInfo.Parameters);
                    }
                    catch (Exception ex)
                    {
                        string msg = ex.Message;
                    }
                }

            }
            finally
            {
              con?.Dispose();
            }
        }

        /// <summary>
        /// Picks the majority platform of the current hosts only when none is set yet. Ties go to
        /// Windows: 2 Unix and 2 Windows hosts give unixCount 2 and winCount 2, so the result is
        /// Win32NT. An empty list leaves the platform null.
        /// </summary>
        private void GetOSByHosts()
        {
            if (CommandPlatformID == null)
            {
                if (this.HostList.Data.Count() > 0)
                {
                    int unixCount = this.HostList.Data.Values.Where(h => h.PlatformID == PlatformID.Unix).Count();
                    int winCount = this.HostList.Count() - unixCount;
                    CommandPlatformID = unixCount > winCount ? PlatformID.Unix : PlatformID.Win32NT;
                }
            }
        }

        public void ClearNotFoundParameters()
        {
            Parameter?.ClearNotFound();
        }

        /// <summary>
        /// Maps each command type to its concrete parameter class and reads the stored text into
        /// it. A null type, a type with no mapping, or any exception while reading gives null.
        /// WinRunScript and LinRunScript share RunScriptParameter.
        /// </summary>
        public static CommandParameter DeserisalizeParameter(ConsoleCommandType? ConsoleCommandType, string parameter)
        {
            if (ConsoleCommandType == null) return null;
            try
            {
                switch (ConsoleCommandType)
                {
                    case CONSOLE_COMMAND_TYPE.WinInstallProduct: return CommandParameter.Deserialize<WinInstallProductParameter>(parameter);
                    case CONSOLE_COMMAND_TYPE.WinRunScript: return CommandParameter.Deserialize<RunScriptParameter>(parameter);
                    case CONSOLE_COMMAND_TYPE.WinRunExe: return CommandParameter.Deserialize<WinRunExeParameter>(parameter);
                    case CONSOLE_COMMAND_TYPE.WinReconfigureProduct: return CommandParameter.Deserialize<WinReconfigureProductParameter>(parameter);
                    case CONSOLE_COMMAND_TYPE.WinReinstallProduct: return CommandParameter.Deserialize<WinReinstallProductParameter>(parameter);
                    case CONSOLE_COMMAND_TYPE.WinUninstallProduct: return CommandParameter.Deserialize<WinUninstallProductParameter>(parameter);
                    case CONSOLE_COMMAND_TYPE.WinCopyFiles: return CommandParameter.Deserialize<WinCopyFilesParameter>(parameter);
                    case CONSOLE_COMMAND_TYPE.WinInstallPatch: return CommandParameter.Deserialize<WinInstallPatchParameter>(parameter);
                    case CONSOLE_COMMAND_TYPE.LinInstallProduct: return CommandParameter.Deserialize<InstallProductParameter>(parameter);
                    case CONSOLE_COMMAND_TYPE.LinUninstallProduct: return CommandParameter.Deserialize<UninstallProductParameter>(parameter);
                    case CONSOLE_COMMAND_TYPE.SetConfig: return CommandParameter.Deserialize<SetConfigParameter>(parameter);
                    case CONSOLE_COMMAND_TYPE.RemoveConfig: return CommandParameter.Deserialize<RemoveConfigParameter>(parameter); 
                    case CONSOLE_COMMAND_TYPE.LinRunScript: return CommandParameter.Deserialize<RunScriptParameter>(parameter);
                    case CONSOLE_COMMAND_TYPE.LinRunExe: return CommandParameter.Deserialize<RunExeParameter>(parameter);
                    case CONSOLE_COMMAND_TYPE.LinCopyFiles: return CommandParameter.Deserialize<CopyFilesParameter>(parameter);
                    default: break;
                }
                return null;
            }
            catch { return null; }
        }

        /// <summary>
        /// Unlike DeserisalizeParameter, this never returns null: a null or unmapped command gets a
        /// plain CommandParameter, and every mapped type gets a fresh, empty instance of its class.
        /// </summary>
        public CommandParameter GetParameter(ConsoleCommandType? cmd)
        {
            CommandParameter dp = new CommandParameter();
            if (cmd != null)
            {
                switch (cmd)
                {
                    case CONSOLE_COMMAND_TYPE.WinInstallProduct: dp = new WinInstallProductParameter(); break;
                    case CONSOLE_COMMAND_TYPE.WinRunScript: dp = new RunScriptParameter(); break;
                    case CONSOLE_COMMAND_TYPE.WinRunExe: dp = new WinRunExeParameter(); break;
                    case CONSOLE_COMMAND_TYPE.WinReconfigureProduct: dp = new WinReconfigureProductParameter(); break;
                    case CONSOLE_COMMAND_TYPE.WinReinstallProduct: dp = new WinReinstallProductParameter(); break;
                    case CONSOLE_COMMAND_TYPE.WinUninstallProduct: dp = new WinUninstallProductParameter(); break;
                    case CONSOLE_COMMAND_TYPE.WinCopyFiles: dp = new WinCopyFilesParameter(); break;
                    case CONSOLE_COMMAND_TYPE.WinInstallPatch: dp = new WinInstallPatchParameter(); break;
                    case CONSOLE_COMMAND_TYPE.LinInstallProduct: dp = new InstallProductParameter(); break;
                    case CONSOLE_COMMAND_TYPE.LinUninstallProduct: dp = new UninstallProductParameter(); break;
                    case CONSOLE_COMMAND_TYPE.SetConfig: dp = new SetConfigParameter(); break;
                    case CONSOLE_COMMAND_TYPE.RemoveConfig: dp = new RemoveConfigParameter(); break;
                    case CONSOLE_COMMAND_TYPE.LinRunScript: dp = new RunScriptParameter(); break;
                    case CONSOLE_COMMAND_TYPE.LinRunExe: dp = new RunExeParameter(); break;
                    case CONSOLE_COMMAND_TYPE.LinCopyFiles: dp = new CopyFilesParameter(); break;
                    default: break;
                }
            }
            return dp;

        }


        /// <summary>
        /// Only WinInstallPatch jobs can be built. Every outcome comes back as a (success, job,
        /// reason) tuple with a Russian reason text, and exceptions inside the patch branch become
        /// a failed tuple. The connection is disposed in the finally block on every path.
        /// </summary>
        public static async Task<(bool success, TaskModel task, string failReason)> CreateAutoTask(AutoTaskData autotask, ConsoleCommandType commandType, WorkSpace workSpace, AutoTaskOptions options)
        {
            // When auto-tasks are turned off in the options, the method returns before it opens a
            // database connection.
            if (options.SendOptions == SendOptions.None)
            {
                return (false, null, "В настройках задано <Не создавать автозадачи>");
            }
            var con = await workSpace.PgEngine.GetConnectionAsync("TaskLauncher.OnHostTaskResultRemoved");
            try
            {
                if (con.IsSuccess)
                {
                    switch (commandType)
                    {
                        case CONSOLE_COMMAND_TYPE.WinInstallPatch:
                            try
                            {
                                // addSelectedHosts is false, so the user's current selection in
                                // the area is left untouched.
                                var job = new TaskModel(workSpace, workSpace.ConsoleSession, false);
                                job.ConsoleCommandType = commandType;
                                job.Parameter = job.GetParameter(commandType);
                                job.OS = OpSystem.Windows;
                                DateTime offerTime = DateTime.Now;
                                // Rounds up to the next ten-minute mark and is always strictly
                                // later: at 14:23 the delta is 10 - 3 = 7, which gives 14:30,
                                // while at 14:30 the delta is 10 - 0 = 10, which gives 14:40. The
                                // seconds are kept.
                                int deltaMinutes = 10 - offerTime.Minute % 10;
                                offerTime = offerTime.AddMinutes(deltaMinutes);
                                // Manual sending is handled like Immediately, except that the
                                // start time is the rounded offer time.
                                if (options.SendOptions == SendOptions.Immediately || options.SendOptions == SendOptions.Manual)
                                {
                                    job.StartImmediately = true;
                                    job.StartTime = offerTime;
                                }
                                else if (options.SendOptions == SendOptions.Shedule)
                                {
                                    job.StartImmediately = false;
                                    // A selected EveryDay item takes priority over all weekday
                                    // items. Its start time is added to today's date, and an item
                                    // with no time falls back to the offer time.
                                    var sheduleItem = options.Shedule.Items.Find(itm => itm.Selected && itm.WeekDay == WeekDay.EveryDay);
                                    if (sheduleItem != null)
                                    {
                                        if (sheduleItem.StartTime == null) job.StartTime = offerTime; else job.StartTime = DateTime.Today.Add(sheduleItem.StartTime.Value);
                                    }
                                    else
                                    {
                                        DayOfWeek curWeekDay = DateTime.Now.DayOfWeek;
                                        DateTime? nearDate = null;
                                        foreach (var sheduleItm in options.Shedule.Items.Where(itm => itm.Selected && itm.WeekDay != WeekDay.EveryDay))
                                        {
                                            DateTime sheduleDate = DateTime.Today;
                                            // This comparison relies on WeekDay and DayOfWeek
                                            // sharing numeric values. For another day the offset
                                            // is 7 - current + target: on Friday (5) with a
                                            // Tuesday (2) item that is 7 - 5 + 2 = 4 days ahead.
                                            if (sheduleItm.WeekDay != (WeekDay)curWeekDay)
                                            {
                                                sheduleDate = DateTime.Today.AddDays(7 - (int)curWeekDay + (int)sheduleItm.WeekDay);
                                            }
                                            if (sheduleItm.StartTime == null)
                                            {
                                                // An item with no fixed time uses the current time
                                                // of day plus the same ten-minute rounding delta on
                                                // its date.
                                                sheduleDate = sheduleDate.Add(DateTime.Now.TimeOfDay);
                                                sheduleDate = sheduleDate.AddMinutes(deltaMinutes);
                                            }
                                            else sheduleDate = sheduleDate.Add(sheduleItm.StartTime.Value);

                                            // Keeps the earliest date among all selected weekday
                                            // items; when none is selected, the offer time is
                                            // used.
                                            if (nearDate == null) nearDate = sheduleDate; else if (sheduleDate < nearDate) nearDate = sheduleDate;
                                        }
                                        if (nearDate != null) job.StartTime = nearDate; else job.StartTime = offerTime;
                                    }
                                }
                                job.Displayname = "Автоустановка обновления " + autotask.Name;
                                // The author name replaces the session user; JustSaveAsync copies
                                // Username into AdminName, so the saved job carries the auto-task
                                // author.
                                job.Username = TaskModel.AutotaskAuthor;
                                job.Parsed = true;
                                // The empty parameter set by GetParameter above is replaced here
                                // by one filled from the auto-task's file path, repository and
                                // package name.
                                WinInstallPatchParameter parameter = new WinInstallPatchParameter();
                                parameter.HotfixFilePath = autotask.ShareFilePath ;
                                parameter.Description = autotask.StorageItem?.MspName() ?? "";
                                parameter.RepoName = autotask.RepoName;
                                parameter.RepoId = autotask.RepoID;
                                job.Parameter = parameter;
                                // Every licensed host that is not Linux is a candidate; the list
                                // is then cut down by validation against the package.
                                foreach (HostBase h in ((IHostMonitoring)workSpace).LicensedHosts.Where(h => !h.Linux))
                                {
                                    job.HostList.Add(new HostModel(h));
                                }
                                int cnt = job.HostList.Count();
                                if (cnt > 0)
                                {
                                    job.ValidateCommand(autotask.StorageItem);
                                    job.UpdateApplicable();
                                    // Inapplicable hosts are removed from the list. Iterating a
                                    // ToList snapshot lets TryRemove change the dictionary during
                                    // the loop.
                                    foreach (HostModel h in job.HostList.Data.Values.ToList())
                                    {
                                        if (!h.IsApplicable){ HostModel x; job.HostList.Data.TryRemove(h.HostId, out x); }
                                    }
                                    int newCnt = job.HostList.Count();
                                    if(newCnt>0)
                                    {
                                        // The save is flagged as an autosave; the job is returned
                                        // even when the save fails, together with the database's
                                        // reason.
                                        var jobResult = await job.JustSaveAsync(true, con, false);
                                        return (jobResult.success, job, jobResult.failReason);
                                    }
                                    else
                                        return (false, null, "Нет ПК, подходящих для выполнения задания");
                                }
                                else
                                    return (false, null, "Список ПК пуст: нет зарегистрированных агентов");
                            }
                            catch(Exception ex)
                            {
                                return (false, null, $"Ошибка создания автозадачи {commandType.ToName()}: " + ex.Message);
                            }
                        default:
                            return (false, null, $"Не предусмотрено создание автозадач типа {commandType.ToName()}");

                    }
                
                }
                else
                {
                    return (false, null, "Не удалось получить подключение к БД");
                }
                
            }
            finally
            {
                con?.Dispose();
            }

        }

        /// <summary>
        /// Copies each host's command state from the database onto the matching host already in the
        /// list. Hosts that the database no longer lists for this task are removed, and hosts only
        /// in the database are not added. HostListChanged is not called, so the host list is not
        /// marked as updated.
        /// </summary>
        public void UpdateTaskResults(ConnectionResult con)
        {
            Dictionary<int, HostModel> hosts = new HostGetter(session.pgEngine).GetTaskHosts(task.TaskId, workSpace, con);
            foreach (var loaded in hosts.Values)
            {
                HostModel host = this.HostList.GetHost(loaded.HostId);
                if (host != null)
                {
                    host.HostTaskCommandState = loaded.HostTaskCommandState;
                }
            }
            foreach (var host in this.HostList.Data.Values.Where(h => !hosts.ContainsKey(h.HostId)).ToList())
            {
                HostModel t;
                this.HostList.Data.TryRemove(host.HostId, out t);
            }
        }

        /// <summary>
        /// Reads the stored task state and start time for the current TaskId.
        /// </summary>
        public async Task GetTaskCommandStateAsync(ConsolePGSQLEngine pgEngine, ConnectionResult con)
        {
            var result = await pgEngine.GetTaskCommandStateAsync(task.TaskId, con);
            state = result.Item1;
            // While this console is sending, a database state of Unknown or Saved is reported as
            // Sent.
            if (Sending && (state == Common.TaskState.Unknown || state == Common.TaskState.Saved)) state = Common.TaskState.Sent;
            // The stored start time is only taken when none is set locally and the state's
            // NoStarted() is false.
            if ((StartTime == null) && !state.NoStarted())
                StartTime = result.Item2 == null ? null : (DateTime?)result.Item2;
        }
        /// <summary>
        /// Returns the Russian display label for the state; a sample always shows the template
        /// label, and Unknown or unmapped states give an empty string.
        /// </summary>
        public string GetTaskState()
        {
            if (Sample) return "Шаблон";
            switch (state)
            {
                case Common.TaskState.Saved: return "Сохранено";
                case Common.TaskState.Sent: return "Отправлено";
                case Common.TaskState.NoCommandConnection: return "Не отвечает";
                case Common.TaskState.Running: return "Выполняется";
                case Common.TaskState.Planned: return "Запланировано";
                case Common.TaskState.Completed: return "Завершено";
                case Common.TaskState.Hopeless: return "Не будет выполнено";
                case Common.TaskState.Unknown: return "";
                case Common.TaskState.Unblocked: return "Разблокировано";
                default: break;
            }
            return "";
        }

        /// <summary>
        /// Checks every step of the chain. A step whose task is missing or unsaved (id 0) and any
        /// parameter error make the chain invalid. Inapplicable hosts only add a message and do not
        /// affect validity.
        /// </summary>
        public (bool valid, List<string> errors) ValidateCompositeTask()
        {
            bool valid = true;
            List<string> errors = new List<string>();
            if (CompositeTask != null)
            {
                foreach (var step in CompositeTask.Steps)
                {
                    if ((step.TaskInfo?.TaskID ?? 0) == 0)
                    {
                        errors.Add($"\nЭтап {step.StepNum}: задача не найдена (не сохранена?)");
                        valid = false;
                        continue;
                    }
                    if (step.TaskInfo != null)
                    {
                        TaskModel job = this;
                        List<string> paramErrors = new List<string>();
                        // For the step that is this job, nothing is re-run and the current
                        // validation results are reused. Any other step is re-validated; when its
                        // step number differs from StepNum it is loaded through GetTaskModel,
                        // which also adds it to the session's Jobs list.
                        if (TaskId != step.TaskInfo.TaskID)
                        {
                            if (StepNum == step.StepNum)
                            {
                                job = this;
                            }
                            else job = GetTaskModel(step.TaskInfo, workSpace, session);
                            // ValidateOS gets no launch data here, so the rpm/deb package check is
                            // skipped for these steps.
                            job.ValidateOS(null);
                            paramErrors = job.ValidateParameter();
                            job.UpdateApplicable();
                        }
                        if (job.InapplicableCount() > 0)
                        {
                            errors.Add($"Этап {step.StepNum}: есть неприменимые объекты");
                        }
                        if (paramErrors.Count > 0)
                        {
                            valid = false;
                            foreach (string s in paramErrors)
                                errors.Add($"\nЭтап {step.StepNum}: {s}");
                        }
                    }
                }

            }
            return (valid, errors);
        }

        /// <summary>
        /// Rebuilds only the System group of messages on every host, so repeated runs replace the
        /// old messages instead of adding to them.
        /// </summary>
        public void ValidateOS(LauncherData launchData)
        {
            if (this.HostList.Data.Count() > 0)
            {
                bool linPackRpm = false;
                bool linPackDeb = false;
                if (launchData != null)
                {
                    // The package-type check applies only when launch data is given, the job is
                    // Unix, the command is LinInstallProduct and a Linux repository is set.
                    if (this.Unix && (this.ConsoleCommandType == CONSOLE_COMMAND_TYPE.LinInstallProduct) && (launchData.Package.linRepo != null))
                    {
                        linPackRpm = ((Welletec.GARVANEX.RepoSettings.Repository)launchData.Package.linRepo).PackageFileType == PackageFileType.Rpm;
                        linPackDeb = ((Welletec.GARVANEX.RepoSettings.Repository)launchData.Package.linRepo).PackageFileType == PackageFileType.Deb;
                    }
                }
                string stepMsg = "";
                if (Composite) stepMsg = $"Этап {StepNum}: ";
                foreach (var host in this.HostList.Data.Values)
                {
                    host.ValidateErrorMessages.RemoveAll(m => m.ValidateGroup == HostValidateGroup.System);
                    // A host is foreign when its platform disagrees with the job's Unix flag; such
                    // hosts get an Error-level message.
                    host.StrangerOS = (Unix && host.PlatformID != PlatformID.Unix) || (!Unix && host.PlatformID == PlatformID.Unix);
                    if (host.StrangerOS)
                    {
                        host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.System, stepMsg + "Несоответствие ОС ПК и задания", HostValidateLevel.Error));
                    }
                    if (linPackRpm)
                    {
                        // Hosts whose package type is Undefined pass both the rpm and the deb
                        // check.
                        if (host.LinuxPacket != Grpc.LinuxPacket.PackageRpm && host.LinuxPacket != LinuxPacket.Undefined)
                        {
                            host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.System, stepMsg + "Невозможна установка пакета типа rpm на этом ПК", HostValidateLevel.Error));
                        }
                    }
                    else if (linPackDeb)
                    {
                        if (host.LinuxPacket != Grpc.LinuxPacket.PackageDeb && host.LinuxPacket != LinuxPacket.Undefined)
                        {
                            host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.System, stepMsg + "Невозможна установка пакета типа deb на этом ПК", HostValidateLevel.Error));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Проверка только установления блокировки
        /// </summary>
        public void ValidateCheckOut()
        {
            // Replaces the CheckOut group of messages; a host for which Stranger(Username) is true
            // gets an error naming who holds it.
            if (this.HostList.Data.Count() > 0)
            {
                foreach (var host in this.HostList.Data.Values)
                {
                    host.ValidateErrorMessages.RemoveAll(m => m.ValidateGroup == HostValidateGroup.CheckOut);
                    if (host.Stranger(Username))
                    {
                        host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.CheckOut, "ПК занят: " + host.Block.BlockedbyInfo, HostValidateLevel.Error));
                    }
                }
            }
        }

        /// <summary>
        /// Set to true for the duration of Validate, with ValidateNotify raised before and after so
        /// that listeners can read it.
        /// </summary>
        public bool ValidateProcess { get; set; } = false;

        /// <summary>
        /// Does nothing when the list is empty or the job is locked. The order matters: the three
        /// Validate steps fill the message groups, then UpdateApplicable builds the text from them.
        /// launchData must not be null here, because its Package is read for ValidateCommand.
        /// </summary>
        public void Validate(LauncherData launchData)
        {
            if ((this.HostList.Data.Count() > 0) && !this.Locked)
            {
                ValidateProcess = true;
                // ValidateNotify is raised with the task id as sender, not with this model.
                ValidateNotify?.Invoke(task.TaskId, EventArgs.Empty);
                ValidateOS(launchData);
                ValidateCheckOut();
                ValidateCommand(launchData.Package.Item);
                UpdateApplicable();
                // The chain is validated at most once per LauncherData; the CompositeValidated
                // flag stops the other steps from repeating it.
                if ((CompositeTask != null) && !launchData.CompositeValidated)
                {
                    var result = ValidateCompositeTask();
                    CompositeTask.ValidateErrors = result.errors;
                    launchData.CompositeErrors = result.errors;
                    launchData.CompositeValidated = true;
                }
                ValidateProcess = false;
                ValidateNotify?.Invoke(this.task.TaskId, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Просмотреть все хосты на предмет возможных рисков выполнения заданной команды
        /// </summary>
        public void ValidateCommand(StorageItem package, HostModel host = null)
        {
            // With no host given, the command state of every host is reset; with one host, only
            // that host's Command group is cleared.
            if (host == null) ValidateCommandReset();
            else host.ValidateErrorMessages.RemoveAll(m => m.ValidateGroup == HostValidateGroup.Command);
            if ((host != null) || (this.HostList.Data.Count() > 0))
            {
                // Nothing is validated when no package or no database engine is available, but the
                // reset above has already happened.
                if ((package != null) && (session.pgEngine != null))
                {
                    if (host == null)
                    {
                        // Issues found in a job that belongs to a chain are recorded as warnings;
                        // in a single job they are errors.
                        Welletec.GARVANEX.Console.Data.CommandValidator.ValidateHostList(this, package, session.pgEngine, Composite ? HostValidateLevel.Warning : HostValidateLevel.Error);
                    }
                    else
                    {
                        Welletec.GARVANEX.Console.Data.CommandValidator.Validate(this, package, host, session.pgEngine, Composite ? HostValidateLevel.Warning : HostValidateLevel.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Сформировать окончательные сообщения о неприменимости для всех ПК
        /// </summary>
        public void UpdateApplicable()
        {
            if (this.HostList.Data.Count() > 0)
            {
                foreach (HostModel host in HostList.Data.Values)
                {
                    UpdateApplicable(host);
                }
            }
        }
        /// <summary>
        /// Сформировать окончательные сообщения о неприменимости для ПК
        /// </summary>
        public void UpdateApplicable(HostModel host)
        {
            // The text is rebuilt from scratch with all errors first, then all warnings, joined by
            // line breaks. One error "A" and one warning "B" give "A\nB". Messages of other levels
            // are left out.
            host.ValidateMessage = string.Empty;
            foreach (var msg in host.ValidateErrorMessages.Where(m => m.Level == HostValidateLevel.Error))
            {
                host.ValidateMessage += (string.IsNullOrEmpty(host.ValidateMessage) ? "" : "\n") + msg.Message;
            }
            foreach (var msg in host.ValidateErrorMessages.Where(m => m.Level == HostValidateLevel.Warning))
            {
                host.ValidateMessage += (string.IsNullOrEmpty(host.ValidateMessage) ? "" : "\n") + msg.Message;
            }
        }
        /// <summary>
        /// Сброс статусов по командам перед новой валидацией
        /// </summary>
        public void ValidateCommandReset()
        {
            foreach (var host in this.HostList.Data.Values)
            {
                host.ValidateCommandReset();
            }
        }

        /// <summary>
        /// Проверить полноту указанных параметров
        /// </summary>
        /// <returns>Список сообщений</returns>
        public List<string> ValidateParameter()
        {
            // A locked job always passes. A missing command type is reported, while a null
            // parameter produces no message and only Empty() is checked.
            List<string> result = new List<string>();
            if (!this.Locked)
            {
                if (this.ConsoleCommandType == null) result.Add("Не выбран тип задания");
                else
                {
                    var type = (CONSOLE_COMMAND_TYPE)this.ConsoleCommandType;
                    if (this.Parameter != null)
                    {
                        if (this.Parameter.Empty())
                        {
                            result.Add("Не все параметры заданы");
                        }
                    }
                }
                
            }
            return result;
        }

        /// <summary>
        /// Количество "применимых" хостов в текущей задаче
        /// </summary>
        public int ApplicableCount()
        {
            // The two counts are exact complements, so every host is counted in exactly one of
            // them: applicable means IsApplicable with a matching OS.
            return this.HostList.Data.Values.Where(h => h.IsApplicable && !h.StrangerOS).Count();
        }

        /// <summary>
        /// Количество "неприменимых" хостов в текущей задаче
        /// <br>не применимых к выполнению этой задачи</br>
        /// </summary>
        public int InapplicableCount()
        {
            return this.HostList.Data.Where(h => (!h.Value.IsApplicable) || h.Value.StrangerOS).Count();
        }

        /// <summary>
        /// Количество "предупреждений"
        /// <br>от валидатора</br>
        /// </summary>
        public int WarningsCount()
        {
            return this.HostList.Data.Where(h => h.Value.HasWarnings).Count();
        }
        public int GrayCount()
        {
            // Among applicable hosts with a matching OS, counts those whose state is Unknown.
            return this.HostList.Data.Where(h => h.Value.State == HostState.Unknown && h.Value.IsApplicable && !h.Value.StrangerOS).Count();
        }
        /// <summary>
        /// Количество выбранных хостов в задаче
        /// </summary>
        public int SelectedCount()
        {
            return (this.HostList.Data.Where(h => h.Value.IsSelected)).Count();
        }
        /// <summary>
        /// Удалить из задачи выбранные хосты
        /// </summary>
        public void DeleteSelected()
        {
            // The removals happen while the dictionary is being enumerated. HostListChanged is
            // called even when nothing was selected.
            foreach (var h in this.HostList.Data.Where(h => h.Value.IsSelected))
            {
                HostModel t;
                this.HostList.Data.TryRemove(h.Value.HostId, out t);
            }  
            HostListChanged();
        }
        /// <summary>
        /// Marks the list as changed even when the host was not in it.
        /// </summary>
        public void DeleteHost(HostModel host)
        {
            HostModel t;
            this.HostList.Data.TryRemove(host.HostId, out t);
            HostListChanged();
        }
        /// <summary>
        /// Senders differ between events: most pass this model, DisposeNotify passes the task id
        /// once the job is saved, ValidateNotify and HostTaskCommandStateChangedNotify pass the
        /// task id, and SaveNotify passes the autosave flag as a bool.
        /// </summary>
        public event EventHandler SendNotify;
        public event EventHandler SaveQueryNotify;
        public event EventHandler SaveNotify;
        public event EventHandler StateChangedNotify;
        public event EventHandler HostTaskCommandStateChangedNotify;
        public event EventHandler HostListChangedNotify;
        public event EventHandler RequiredParameterChangedNotify;
        public event EventHandler CloseNotify;
        public event EventHandler DisposeNotify;
        public event EventHandler MonitorNotRespondingNotify;
        public event EventHandler NoStartedNotify;
        public event EventHandler ValidateNotify;


        private readonly WorkSpace workSpace;
        /// <summary>
        /// Every constructor replaces this initial message with its own new TASK.
        /// </summary>
        public TASK task { get; set; } = new TASK();

        /// <summary>
        /// Static and writable; CreateAutoTask stores it as the job's Username.
        /// </summary>
        public static string AutotaskAuthor = "Автозадача";

        /// <summary>
        /// Отправка задачи на выполнение: 
        /// <br>по кнопке "Выполнить" (рабочая область задачи)</br>
        /// <br>или "Запустить сразу"</br>
        /// </summary>
        /// <param name="save"></param>
        /// <param name="send"></param>
        public (bool result, string message) Send(bool save, bool send, Welletec.GARVANEX.PGSQL.ConnectionResult con)
        {
            // The checks run in order: monitor available, not already sent, hosts present,
            // parameter present. The first failure sets FailMessage and returns it.
            var result = false;
            FailMessage = "";
            if (!(workSpace.MonitorStatus ?? false))
            {
                FailMessage = "Монитор недоступен";
                return (false, FailMessage);

            }
            lock (locker)
            {
                // The state check runs under locker, so it is serialised with the callback's use
                // of _waitSendCallback. Only Unknown or Saved jobs may be sent.
                if (send && (state != Common.TaskState.Unknown) && (state != Common.TaskState.Saved))
                {
                    FailMessage = "Задание уже отправлено";
                    return (false, FailMessage);
                }
            }
            if ((this.HostList.Data.Count() == 0) & send)
            {
                FailMessage = "Не заданы ПК для выполнения задания";
                return (false, FailMessage);
            }

            string parameter = this.Parameter?.Serialize();
            // A missing or empty serialized parameter blocks a save-only call as well as a send.
            if (String.IsNullOrEmpty(parameter))
            {
                FailMessage = "Не заданы параметры задачи";
                return (false, FailMessage);
            }
            task.Type = !this.ConsoleCommandType.HasValue ? default(CommandType) : (CommandType)this.ConsoleCommandType.Value;
            task.Parameters = this.Parameter?.Serialize();
            // An immediate job, or one with no time, gets the current time, so StartAt is always
            // set here. JustSaveAsync instead leaves StartAt null for immediate jobs.
            if ((StartTime == null) || StartImmediately)
            {
                StartTime = System.DateTime.Now;
            }
            task.StartAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(((DateTime)StartTime).ToUniversalTime());
            task.AdminName = this.Username;
            task.Save = save;
            task.Send = send;
            // Busy-host checks and messages are refreshed before the host filter below reads
            // IsApplicable.
            ValidateCheckOut(); // Предупреждения по занятым
            UpdateApplicable();
            task.Hosts.Clear();
            // Unlike JustSaveAsync, which stores every host, only applicable hosts with a matching
            // OS are sent. When HideGray is on, only hosts whose State is Undefined are included.
            foreach (var host in this.HostList.Data.Values.Where(h => h.IsApplicable && !h.StrangerOS && (!HideGray || (HideGray && (h.State == HostState.Undefined)))))
            {
                task.Hosts.Add(host.HostId);
            }
            if ((task.Hosts.Count == 0) & send)
            {
                FailMessage = "Нет ПК для выполнения задания";
                return (false, FailMessage);
            }
            // The waiting flag is set before the callback subscription and the send, so a callback
            // that arrives at once still finds it set. The timer runs NoMonitorCallback, which
            // reports a silent monitor only if the flag is still set.
            _waitSendCallback = true;
            MonitorCallbackTimer = new SimpleTimer("MonitorCallback", 10, NoMonitorCallback);
            MonitorNotificator.CommandCallbackNotify += OnCommandCallbackNotify;
            Communicator.SendTask(task);

            result = true;
            if (send)
            {
                // After a send the job counts as Sent, is locked, and is marked Sending until it
                // is closed.
                state = Common.TaskState.Sent;
                Locked = true;
                Sending = true;
                if (task.TaskId > 0)
                {
                    if (CompositeTask != null)
                    {
                        // A chained job registers every step with the job monitor, not only this
                        // one.
                        foreach (var step in CompositeTask.Steps) workSpace.JobMonitor?.Add(step.TaskId, JobState.Sending);
                    }
                    else workSpace.JobMonitor?.Add(task.TaskId, JobState.Sending);
                }
                CommonData.ConsoleInfo("Задача отправлена", LogLevel.Information);
                SendNotify?.Invoke(this, EventArgs.Empty);
                workSpace?.NotifyPlease(this, new ConsoleCommon.DataEventArgs(INTERNAL_EVENT.TASK_SENDING, this, Username, false, false));
            }
            else if (save)
            {
                CommonData.ConsoleInfo("Задача сохранена", LogLevel.Information);
                SaveQueryNotify?.Invoke(this, EventArgs.Empty);
            }
            return (result, FailMessage);
        }

        /// <summary>
        /// Raises MonitorNotRespondingNotify only when no matching callback has cleared the waiting
        /// flag; the check runs under the same lock as the callback.
        /// </summary>
        private void NoMonitorCallback()
        {
            lock (locker)
            {
                if (_waitSendCallback) MonitorNotRespondingNotify?.Invoke(this, EventArgs.Empty);
            }
        }
        private void NoHostCallback()
        {
            if (waitHostCallback) NoStartedNotify?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Guards _waitSendCallback and the already-sent check in Send.
        /// </summary>
        private object locker = new object();
        private bool _waitSendCallback = false;
        private bool waitHostCallback = false;
        public bool HideGray { get; set; } = false;
        public bool HideInapplicable { get; set; } = false;
        public bool SendProcessed { get; set; } = false;
        public bool AutosaveProcessed { get; set; } = false;
        /// <summary>
        /// Mirrors AutosaveProcessed only; SendProcessed is not taken into account.
        /// </summary>
        public bool Processed { get { return AutosaveProcessed; } }
        public bool BoundedInstalledProducts 
        { 
            // True for the reconfigure and uninstall commands, which act on products already
            // installed on the host.
            get
            {
                if (ConsoleCommandType == CONSOLE_COMMAND_TYPE.WinReconfigureProduct 
                    || ConsoleCommandType == CONSOLE_COMMAND_TYPE.WinUninstallProduct 
                    || ConsoleCommandType == CONSOLE_COMMAND_TYPE.LinUninstallProduct) return true;
                return false;
            }
        }

        /// <summary>
        /// Replaced with a new timer on every Send.
        /// </summary>
        Welletec.GARVANEX.Common.SimpleTimer MonitorCallbackTimer;
        Welletec.GARVANEX.Common.SimpleTimer HostCallbackTimer;
        /// <summary>
        /// Обработка уведомления из функции обработчика
        /// callback-функций агента
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        public async void OnCommandCallbackNotify(object sender, EventArgs eArgs)
        {
            if (sender == null) return;
            if (sender is CONSOLECALLBACK callBack)
            {
                if (callBack.SecondaryId == 0)
                {
                    CommonData.ConsoleInfo($"[TaskModel] CONSOLECALLBACK.SecondaryID(TaskID)  = 0 !!! hostId {callBack.HostId}", LogLevel.Information);
                }
                else
                {
                    // A job with TaskId 0 was first stored by the monitor; its id is resolved
                    // through CheckinTaskIDAsync before the match below.
                    bool savedByMonitor = task.TaskId == 0;
                    if (savedByMonitor)
                    {
                        task.TaskId = await session.pgEngine.CheckinTaskIDAsync(callBack.SecondaryId, Username);
                        CommonData.ConsoleInfo($"[TaskModel] OnCommandCallbackNotify.CheckinTaskID({Username}): TaskID = {task.TaskId}", LogLevel.Information);
                    }
                    CommonData.ConsoleInfo($"[TaskModel] OnCommandCallbackNotify: SecondaryId {callBack.SecondaryId} HostId {callBack.HostId}", LogLevel.Information);
                    // Callbacks for other tasks are ignored. Several hosts can call back for the
                    // same task, but taking and clearing the flag under locker lets only the first
                    // one run the follow-up.
                    if (callBack.SecondaryId == task.TaskId)
                    {
                        bool waitSendCallback = false;
                        lock (locker)
                        {
                            if (_waitSendCallback)
                            {
                                waitSendCallback = true;
                                _waitSendCallback = false;
                            }
                        }
                        if(waitSendCallback)
                        {
                            // Comments are written separately only for a job the monitor saved,
                            // because that path does not go through SaveTaskAsync.
                            if (savedByMonitor && session.pgEngine != null)
                            {
                                await session.pgEngine.SaveTaskCommentsAsync(task.TaskId, this.Comments);
                            }
                            if (!task.Send)
                            {
                                // A save-only request finishes by raising SaveNotify with false as
                                // the autosave flag.
                                SaveNotify?.Invoke(false, EventArgs.Empty);
                            }
                            else
                            {
                                workSpace.JobMonitor?.Add(task.TaskId, JobState.Sending);
                                // Hosts are occupied for the current user only after the monitor
                                // has confirmed the sent task, and the HOST_LOCKED notice carries
                                // the number of hosts sent.
                                if (OccupyHostsRequired)
                                {
                                    await ((IHostMonitoring)workSpace).OccupyTaskHostsAsync(task.TaskId, session.Username);
                                    workSpace.NotifyPlease(this, new ConsoleCommon.DataEventArgs(INTERNAL_EVENT.HOST_LOCKED, task.Hosts.Count, session.Username, false, true));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Time of the last composite load, shared by GetComposite and GetCompositeAsync for the
        /// one-second limit.
        /// </summary>
        private DateTime _getCompositeTime = DateTime.MinValue;

        /// <summary>
        /// Reloads run at most once per second, unless force is set (the chain was just changed).
        /// The time check and the stamp share a lock, so two callers in the same second do not
        /// both fetch. Unsaved jobs (TaskId 0) never load. Returns false when the read was skipped.
        /// </summary>
        public bool GetComposite(ConnectionResult con = null, bool force = false)
        {
            lock (_compositeLock)
            {
                if (TaskId == 0) return false;
                if (!force && _getCompositeTime > DateTime.Now.AddSeconds(-1)) return false;
                _getCompositeTime = DateTime.Now;
            }
            CompositeTask = CompositeInfo.GetCompositeTask(TaskId);
            if (CompositeTask != null)
            {
                // StepNum becomes 0 when the chain does not list this task. PrevTaskId is only
                // updated for step 2 and later, so otherwise it keeps its earlier value.
                StepNum = CompositeTask.Steps?.Find(step => step.TaskId == TaskId)?.StepNum ?? 0;
                var currentStep = CompositeTask.GetStep(TaskId);
                NextStepStartConditions = currentStep?.TaskInfoResult?.TaskInfo.NextStepConditions ?? new CompositeNextStepConditions();
                if (StepNum > 1)
                {
                    var prevStep = CompositeTask.PrevStep(TaskId);
                    PrevTaskId = prevStep?.TaskId ?? 0;
                }
            }
            return true;
        }
        private object _compositeLock = new object();

        private DateTime _reloadTime = DateTime.MinValue;
        /// <summary>
        /// Does the same work as GetComposite without the lock or a force option, and sets the time
        /// stamp after loading instead of before.
        /// </summary>
        public async Task GetCompositeAsync()
        {
            if (TaskId > 0)
            {
                if (_getCompositeTime < DateTime.Now.AddSeconds(-1))
                {
                    CompositeTask = CompositeInfo.GetCompositeTask(TaskId);
                    if (CompositeTask != null)
                    {
                        StepNum = CompositeTask.Steps?.Find(step => step.TaskId == TaskId)?.StepNum ?? 0;
                        var currentStep = CompositeTask.GetStep(TaskId);
                        NextStepStartConditions = currentStep?.TaskInfoResult?.TaskInfo.NextStepConditions ?? new CompositeNextStepConditions();
                        if (StepNum > 1)
                        {
                            var prevStep = CompositeTask.PrevStep(TaskId);
                            PrevTaskId = prevStep?.TaskId ?? 0;
                        }

                    }
                    _getCompositeTime = DateTime.Now;
                }

            }
        }
        /// <summary>
        /// Initial count 1, so only one JustSaveAsync call for this job runs at a time.
        /// </summary>
        SemaphoreSlim _saveSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Returns (true, "") once the database gives the job a positive id. Otherwise it returns
        /// the engine's Postgres message, or a fixed text when the database is unavailable. The
        /// semaphore is released in the finally block even if SaveTaskAsync throws.
        /// </summary>
        public async Task<(bool success, string failReason)> JustSaveAsync(bool autoSave, ConnectionResult con, bool monitorPrimary = true, bool force = false)
        {
            if (session.pgEngine == null || !session.pgEngine.Enabled)
            {
                FailedSave = true;
                return (false, "БД недоступна");
            }
            bool success = false;
            string failReason = String.Empty;
            await _saveSemaphore.WaitAsync();
            try
            {
                task.Type = !this.ConsoleCommandType.HasValue ? default(CommandType) : (CommandType)this.ConsoleCommandType.Value;
                task.Parameters = this.Parameter == null ? "" : this.Parameter.Serialize();
                task.Displayname = this.Displayname;
                // An immediate job or one with no time is stored with no StartAt.
                if (StartImmediately || StartTime == null) task.StartAt = null;
                else
                    task.StartAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(((DateTime)StartTime).ToUniversalTime());
                // An unnamed autosave gets a name made of "Autosave " and the current time in
                // dd.MM.yy HH:mm format.
                if (string.IsNullOrEmpty(task.Displayname) & autoSave)
                {
                    task.Displayname = "Autosave " + DateTime.Now.ToString("dd.MM.yy HH:mm");     
                }
                task.AdminName = this.Username;

                task.Save = true;
                task.Send = false;
                task.Hosts.Clear();
                // All hosts in the list are stored, whether applicable or not.
                foreach (var hostId in this.HostList.Data.Keys)
                {
                    task.Hosts.Add(hostId);
                }

                // HostList.Updated, or force, is passed to SaveTaskAsync and cleared after a
                // successful save.
                int taskId = await session.pgEngine.SaveTaskAsync(con, this, Comments, HostList.Updated | force);
                if (taskId > 0)
                {
                    FailedSave = false;
                    SavedTime = System.DateTime.Now;
                    task.TaskId = taskId;
                    HostList.Updated = false;
                    success = true;
                    SaveNotify?.Invoke(autoSave, EventArgs.Empty);
                    workSpace.NotifyPlease(this, new ConsoleCommon.DataEventArgs(INTERNAL_EVENT.TASK_SAVED, this, Username, false, false));
                }
                else
                {
                    failReason = session.pgEngine.PostgresExceptionMessage;
                }
                return (success, failReason);
            }
            finally
            {
                _saveSemaphore.Release();
            }
        }

        /// <summary>
        /// Set from the session by the constructors and replaced for auto-tasks. It is used as
        /// AdminName, for the busy-host check and for CheckinTaskIDAsync.
        /// </summary>
        private string Username;

        /// <summary>
        /// Lets views react when a required parameter field is edited.
        /// </summary>
        public void RequiredParameterChanged()
        {
            RequiredParameterChangedNotify?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A job still being sent raises CloseNotify; any other job is disposed, which raises
        /// DisposeNotify. The factories route both events to JobClose in the area.
        /// </summary>
        public void Close()
        {
            if (Sending) CloseNotify?.Invoke(this, EventArgs.Empty);
            else Dispose();
        }

        public void HostListChanged()
        {
            // Marks the host list as changed; the next JustSaveAsync passes this flag on.
            HostList.Updated = true;
            HostListChangedNotify?.Invoke(this, EventArgs.Empty);
        }

        public void HostTaskCommandStateChanged(HostModel host)
        {
            HostTaskCommandStateChangedNotify?.Invoke(task.TaskId, new ConsoleCommon.DataEventArgs(INTERNAL_EVENT.HOST_TASK_RESULT_STATUS_CHANGED, host.HostId, "CurrentUser", false, false));
        }

        /// <summary>
        /// Only notifies listeners and writes a line to the console; it releases nothing itself. An
        /// unsaved job passes itself as sender, a saved one passes its TaskId.
        /// </summary>
        public void Dispose()
        {

            if (TaskId == 0)
            {
                DisposeNotify?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                DisposeNotify?.Invoke(TaskId, EventArgs.Empty);
            }
            System.Console.WriteLine($"Job {task.TaskId} {Displayname} are disposed");
        }

        /// <summary>
        /// Creates a new job, wires close and dispose to the area's JobClose and adds the job to
        /// the area's Jobs list.
        /// </summary>
        public static TaskModel GetTaskModel(WorkSpace _workSpace, SessionData _session, bool addSelectedHosts = true)   // Новая задача
        {
            TaskModel t = new TaskModel(_workSpace, _session, addSelectedHosts);
            t.CloseNotify += (sender, eargs) =>
            {
                _session.area?.JobClose(sender);
            };
            t.DisposeNotify += (sender, eargs) =>
            {
                _session.area?.JobClose(sender);
            };
            _session.area?.Jobs?.Add(t);
            return t;
        }
        /// <summary>
        /// Opens or copies a stored job and registers it in the area. Chain data is loaded only
        /// when the result has a task id, which copies do not have.
        /// </summary>
        public static TaskModel GetTaskModel(Welletec.GARVANEX.Common.TaskInfo tInfo, WorkSpace _workSpace, SessionData _session, TASK_COPY? taskCopy = null)
        {
            TaskModel t = _session.area?.Jobs?.Find(t => t.TaskId == tInfo.TaskID);
            t = new TaskModel(tInfo, _workSpace, _session, taskCopy);
            if (t.TaskId > 0)
            {
                t.GetComposite();
            }
            t.CloseNotify += (sender, eargs) =>
            {
                _session.area?.JobClose(sender);
            };
            t.DisposeNotify += (sender, eargs) =>
            {
                _session.area?.JobClose(sender);
            };
            _session.area?.Jobs?.Add(t);
            return t;

        }

        /// <summary>
        /// Copies an open job into a new unsaved one, registers the copy and then closes the
        /// source.
        /// </summary>
        public static TaskModel GetTaskModel(WorkSpace _workSpace, SessionData _session, TaskModel source, bool copyAllHosts = true)
        {
            TaskModel t = new TaskModel(_workSpace, _session, source, copyAllHosts);
            if (t.TaskId > 0)
            {
                t.GetComposite();
            }
            t.CloseNotify += (sender, eargs) =>
            {
                _session.area?.JobClose(sender);
            };
            t.DisposeNotify += (sender, eargs) =>
            {
                _session.area?.JobClose(sender);
            };
            _session.area?.Jobs?.Add(t);
            source.Close();
            return t;

        }
        /// <summary>
        /// Copies settings, hosts and parameter from an open model into a new, unlocked job marked
        /// as new.
        /// </summary>
        private TaskModel(WorkSpace _workSpace, SessionData _session, TaskModel Source, bool CopyAllHosts = true)
        {
            workSpace = _workSpace;
            Username = _session.Username;
            task = new TASK();
            task.AdminName = this.Username;
            session = _session;
            Displayname = (Source.Sample? "" : "Копия ") + Source.Displayname;
            // For a sample the comments become the source comments followed by the source name;
            // otherwise they are just the source name.
            Comments = (Source.Sample ? Source.Comments : "") + Source.Displayname; 
            NewTask = true; 
            Locked = false;
            ConsoleCommandType = Source.ConsoleCommandType;
            HostList = new HostList("newTask", false, _workSpace, session.area, Username, true);
            OS = Source.OS;
            StartTime = Source.StartTime;
            StartImmediately = Source.StartImmediately;
            FromSource = Source.FromSource;
            HideInapplicable = Source.HideInapplicable;
            HideGray = Source.HideGray;
            if (HostList != null && Source.HostList.Data.Count() > 0)
            {
                foreach (var h in Source.HostList.LicensedData)
                {
                    // Only licensed hosts are copied; when CopyAllHosts is false, hosts whose
                    // command state is Completed are left out.
                    if (CopyAllHosts || h.Value.HostTaskCommandState != Common.TaskCommandState.Completed) HostList.Add(new HostModel(h.Value));
                }
            }

            // Cloning the parameter by serializing and reading it back gives the copy its own
            // instance. It is read as the copied command type, and a failed read leaves Parameter
            // null.
            if ((Source.Parameter != null) && (ConsoleCommandType != null)){
                string s = Source.Parameter.Serialize();
                Parameter = DeserisalizeParameter(ConsoleCommandType, s);
            }
        }
    }
}
