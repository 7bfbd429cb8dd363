/*
 * Implements the job actions of the task launcher component: saving a draft or autosaving on
 * navigation, copying jobs and composite chains, saving samples, validating and sending a job, and
 * stopping a composite run. GetStartEnabled turns the current job, selected OS, typo, monitor
 * status and host list into StartEnabled plus the send button's label and description. Each
 * database action opens its own ConnectionResult in a using block and calls NoConnect when the
 * connection fails. A second part broadcasts a set-monitor command to agents, records each call in
 * AgentsCalled, and runs a two-second timer that expires calls older than seven seconds. Job state
 * (job, selData, typo, startTime, SendProcessed) is shared between these methods and the rendering
 * code, so most steps end with Refresh or RefreshAsync.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Data.Common;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.PGSQL;
using Blazored.LocalStorage;
using Grpc.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using MudBlazor;
using Npgsql;
using Proto;
using Swashbuckle.AspNetCore.SwaggerGen;
using Attribute = System.Attribute;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class TaskLauncher : ComponentPlus, IDisposable
    {
        /// <summary>
        /// Does nothing for hosts that are not busy; otherwise opens HostBusyDialog for that HostId
        /// and waits until it closes, ignoring the dialog result.
        /// </summary>
        private async Task ShowBusy(HostModel host)
        {
            if (host.Busy)
            {
                var parameters = new DialogParameters
                {
                    { "HostId", host.HostId } // Имя параметра и его значение
                };
                var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Large };

                var dialog = await DialogService.ShowAsync<HostBusyDialog>("Текущие задачи", parameters, options);
                var result = await dialog.Result;
            }
        }
        /// <summary>
        /// Runs only for an existing, unlocked job when the user is not read-only. With Autosave
        /// on, it saves silently. Otherwise it offers a save only for a new, never-sent job.
        /// LocationChanged calls it with onNavigate true.
        /// </summary>
        public async Task SaveTaskOffer(bool onNavigate, string source)
        {
            string rpt = $"SaveTaskOffer(on navigate: {onNavigate}, {source})";
            if (job != null && !job.Locked && !session.user.ReaderOnly)
            {
                // Skips the save if the job was saved less than a second ago. For example, a
                // navigation 0.4 s after a save returns here without saving again.
                if ((DateTime.Now - job.SavedTime).TotalSeconds < 1) return;
                if (Autosave)
                {
                    // A failed connection silently skips the autosave; no NoConnect message is
                    // shown on this path.
                    using (ConnectionResult con = await session.pgEngine.GetConnectionAsync("SaveTaskOffer"))
                    {
                        if (con.IsSuccess)
                            await JustSaveAsync(true, con, false, rpt);
                    }
                }
                else
                {
                    // Only a draft qualifies: TaskId 0 means it was never stored, and state
                    // Nothing means it was never sent.
                    if (job.task.TaskId == 0 && job.state == TaskState.Nothing)
                    {
                        // Without both an OS and a typo chosen, there is not enough to build a
                        // draft, so nothing is saved.
                        if (SelectedOS != null && typo != null)
                        {
                            var confirmed = false;
                            // Only navigation asks the user; any other caller counts as having
                            // confirmed.
                            if (onNavigate)
                            {
                                var parameters = new DialogParameters
                                {
                                    { "ContentText", "Хотите сохранить черновик задания?" },
                                    { "CancelButtonText", "Нет" },
                                    { "OKButtonText", "Да" },
                                    { "Color", Color.Info }
                                };
                                var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraExtraLarge };

                                var dialog = await DialogService.ShowAsync<ConfirmDialog>("Внимание!", parameters, options);
                                var result = await dialog.Result;
                                // A dialog closed with the close button or a null result counts
                                // the same as "No".
                                confirmed = result != null && !result.Canceled;
                            }
                            else
                            {
                                confirmed = true;
                            }

                            if (confirmed)
                            {
                                rpt += " CONFIRMED => JustSave";
                                // Saves through ValidateAndSend with saveOnly and autoSave both
                                // true, dispatched through InvokeAsync so it runs on the
                                // component's dispatcher.
                                await InvokeAsync(() => ValidateAndSend(true, true));
                            }
                            else
                                rpt += " NOT CONFIRMED!";
                        }
                        else
                        {
                            rpt += " не выполнено условие: (SelectedOS != null && typo != null)";
                        }
                    }
                    else
                    {
                        rpt += "  не выполнено условие: (job.TaskID == 0) && (job.state == TaskState.Nothing)";
                    }
                }
            }
            else
            {
                rpt += " job is null!!";
            }
        }

        /// <summary>
        /// Saving a sample has the same precondition as copying: a job whose OS is set.
        /// </summary>
        private bool SaveSampleEnabled()
        {
            return CopyEnabled();
        }

        private bool CopyEnabled()
        {
            if (job == null) return false;
            else if (job.OS == null) return false;
            else return true;
        }

        /// <summary>
        /// Opens a connection for the copy; on failure it reports NoConnect and returns false,
        /// otherwise it returns CopyJobAsync's result with the full flag passed through.
        /// </summary>
        private async Task<bool> Copy(bool full = false)
        {
            using (ConnectionResult con = await session.pgEngine.GetConnectionAsync("TaskLauncher.Copy"))
            {
                if (!con.IsSuccess)
                {
                    NoConnect();
                    return false;
                }
                return await CopyJobAsync(con, full);
            }
        }

        /// <summary>
        /// Replaces the current job with a fresh TaskModel. The old job is unsubscribed and closed
        /// first, so its events stop reaching this component before the new job is subscribed.
        /// </summary>
        private async Task NewTask()
        {
            UnsubscribeFromJobEvents(job);
            job?.Close();
            job = TaskModel.GetTaskModel(workSpace, session, false);

            // Selections, typo and the host-occupy default are reset so nothing from the previous
            // job leaks into the new one; the item list is then reloaded before the final render.
            selData.Reset();
            SubscribeOnJobEvents(job);
            job.OccupyHostsRequired = OccupyHostsAuto;
            typo = null;
            Start(true);

            await GetItems();
            Refresh("NewTask");
        }

        /// <summary>
        /// Steps cannot be added while the current job is locked.
        /// </summary>
        bool AddNewStepDisabled
        {
            get
            {
                return job.Locked;
            }
        }



        //запуск/блокировка занятости по запуску агента

        void SetOccupy(bool occupy)
        {
            // Without a job this is a no-op; otherwise it stores whether hosts must be occupied
            // for the run and re-renders.
            if (job != null)
            {
                job.OccupyHostsRequired = occupy;
                Refresh();
            }
        }

        async Task OpenTaskResult(HostModel host)
        {
            // A missing job or one that was never sent (state Nothing) has no results to show.
            if (job == null) return;
            if (job.state == TaskState.Nothing) return;

            string shortInfo = EnumUtil.GetCommandTypeName(job.ConsoleCommandType);
            // Keeps the host name up to the first dot; for example "pc01.corp.local" gives "pc01",
            // and a name without a dot is kept whole.
            string shortHostName = host.HostName.IndexOf('.') >= 0 ? host.HostName.Substring(0, host.HostName.IndexOf('.')) : host.HostName;
            // Produces a label like "<command type name>_pc01" that the dialog receives as
            // shortInfo.
            shortInfo = shortInfo + "_" + shortHostName;

            var parameters = new DialogParameters
            {
                { "hostID", host.HostId },
                { "taskID", job.task.TaskId },
                { "shortInfo", shortInfo }
            };
            var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Large };
            var dialog = await DialogService.ShowAsync<TaskResultDialog>("Результат выполнения", parameters, options);
        }

        /// <summary>
        /// Resets the label and description to their defaults, then runs checks in a fixed order.
        /// Each check runs only while StartEnabled is still true, so the first failing check's
        /// message is the one shown.
        /// </summary>
        void GetStartEnabled()
        {
            ButtonSendLabel = "Запустить задание";
            ButtonSendDesc = "Запустить выполнение";

            // A missing or locked job disables the button with an empty description.
            if (job == null || (job != null && (job.Locked)))
            {
                StartEnabled = false;
                ButtonSendDesc = "";
            }
            else if (job != null)
            {
                StartEnabled = true;
                if (SelectedOS != null && typo != null)
                {
                    // SendProcessed is raised by ValidateAndSend for the duration of a send, which
                    // keeps the button from being pressed twice.
                    if (job.SendProcessed)
                    {
                        ButtonSendDesc = "Задача в обработке";
                        StartEnabled = false;
                    }
                    if (StartEnabled)
                    {
                        // The net effect of the nested tests is that any state other than Nothing
                        // or -1 disables the button as "already sent", whether or not the monitor
                        // is on.
                        if (!((job.state == TaskState.Nothing || (int)job.state == -1) && workSpace.MonitorStatus == true))
                        {
                            if (!(job.state == TaskState.Nothing || (int)job.state == -1))
                            {
                                ButtonSendDesc = "Задание уже было отправлено";
                                StartEnabled = false;
                            }
                        }
                    }
                    if (StartEnabled)
                    {
                        // MonitorStatus must be exactly true; false or null both disable the
                        // button.
                        if (!(workSpace.MonitorStatus == true))
                        {
                            ButtonSendDesc = "Монитор отключен";
                            StartEnabled = false;
                        }
                    }
                    if (StartEnabled)
                    {
                        // CommonData.Banned disables starting with a monitor-version-mismatch
                        // message.
                        if (CommonData.Banned)
                        {
                            ButtonSendDesc = "Версия монитора отличается";
                            StartEnabled = false;
                        }
                    }
                    if (StartEnabled)
                    {
                        // A job with no hosts in its list cannot start.
                        if (job.HostList.Data.Count() == 0)
                        {
                            ButtonSendDesc = "Список пк пуст";
                            StartEnabled = false;
                        }
                    }
                    if (StartEnabled)
                    {
                        // Starting needs at least one applicable host and no visible inapplicable
                        // ones. With 3 applicable and 1 inapplicable host, it is disabled unless
                        // HideInapplicable is set; with 0 applicable hosts, it is always disabled.
                        if ((job.InapplicableCount() > 0 && !job.HideInapplicable) || job.ApplicableCount() == 0)
                        {
                            ButtonSendDesc = "Есть неприменимые";
                            StartEnabled = false;
                        }
                    }
                    if (StartEnabled)
                    {
                        // For a composite job, every step must be validated before it can start.
                        if (job.CompositeTask != null)
                        {
                            if (!job.CompositeTask.Validated)
                            {
                                ButtonSendDesc = "Есть этапы, в которых не заданы параметры";
                                StartEnabled = false;
                            }
                        }
                    }
                    if (StartEnabled)
                    {
                        // Applies the per-command required-parameter checks of CheckUpRequired.
                        bool w = CheckUpRequired();
                        if (!w)
                        {
                            ButtonSendDesc = "Не все параметры заданы";
                            StartEnabled = false;
                        }
                    }
                    if (StartEnabled)
                    {
                        // A job that the job monitor is still processing cannot be started again.
                        // When there is no JobMonitor, the job counts as not processing.
                        if (workSpace.JobMonitor?.IsProcessing(job.TaskId) ?? false)
                        {
                            ButtonSendDesc = "Задача в обработке";
                            StartEnabled = false;
                        }
                    }
                }
                else if (SelectedOS == null)
                {
                    // A missing OS and a missing typo both give the same "not all parameters set"
                    // message.
                    ButtonSendDesc = "Не все параметры заданы";
                    StartEnabled = false;
                }
                else if (typo == null)
                {
                    ButtonSendDesc = "Не все параметры заданы";
                    StartEnabled = false;
                }
                if (StartEnabled)
                {
                    // A plain job, or the first step of a composite, needs a start date/time
                    // unless it starts immediately; both job.StartTime and the startTime field
                    // must be set. Later composite steps are exempt.
                    if ((!job.Composite || (job.Composite && job.StepNum == 1)) && !job.StartImmediately && (!job.StartTime.HasValue || startTime == null))
                    {
                        ButtonSendDesc = "Дата/время запуска не заданы";
                        StartEnabled = false;
                    }
                }
                // Composite jobs only change the texts: a paused run relabels the button to
                // "Continue", and a run not yet started keeps the label with a composite-specific
                // description.
                if (StartEnabled && job.Composite)
                {
                    if (job.CompositeStatus == TaskRunState.Paused)
                    {
                        ButtonSendLabel = "Продолжить";
                        ButtonSendDesc = "Продолжить выполнение составного задания";
                    }
                    else if (job.CompositeStatus.NoStarted())
                    {
                        ButtonSendDesc = "Запустить выполнение составного задания";
                    }
                }
            }
        }

        #region составные задания

        async Task StopCompositeTask()
        {
            // Only composite jobs can be stopped, and not while the job monitor is processing
            // them.
            if (job != null && job.CompositeTask != null)
            {
                if (workSpace.JobMonitor?.IsProcessing(job.TaskId) ?? false)
                {
                    Snackbar.Add("Задача в обработке", Severity.Warning);
                    return;
                }
                using (ConnectionResult con = await session.pgEngine.GetConnectionAsync("StopCompositeTask"))
                {
                    if (!con.IsSuccess)
                    {
                        NoConnect();
                        return;
                    }
                    // Reloads the composite information first, so the running/scheduled check uses
                    // the current database state rather than cached values.
                    job.GetComposite(con);
                    if (job.CompositeStatus.Runned() || job.CompositeStatus.Sheduled())
                    {
                        // The status row is keyed by the StartTaskId of the first step, so the
                        // whole chain is updated through its head.
                        int head = job.CompositeTask.StartTaskId;
                        string SQL = $@"UPDATE composite SET composite_status = 14 WHERE composite_id = {head}";

                        session.pgEngine?.ExecuteSQL(SQL, con.Connection);
                        await Task.Delay(1000);

                        // The job is reloaded after the update so it reflects the new status; the
                        // monitor then tracks the task as Stopping.
                        await ReloadJob("StopCompositeTask", con);
                        workSpace.JobMonitor?.Add(job.TaskId, JobState.Stopping);
                    }
                }
            }
        }
        #endregion составные задания

        //проверка всех обязательных параметров для списка ПК
        bool CheckUpRequired()
        {
            // Returns false at the first unmet requirement for the job's command type. Without a
            // job or a Parameter, it returns true.
            bool CanStart = true;
            List<string> listErrors = new List<string>();
            if (job != null && job.Parameter != null)
            {
                // Package-based custom commands need a package item selected in selData.
                if (job.ConsoleCommandType == ConsoleCommandType.CustomUninstall)
                {
                    if (selData.Package?.Item == null) return false;
                }

                if (job.ConsoleCommandType == ConsoleCommandType.CustomRepair)
                {
                    if (selData.Package?.Item == null)
                    {
                        return false;
                    }
                }
                if (job.ConsoleCommandType == ConsoleCommandType.CustomSetConfig)
                {
                    // CustomSetConfig only needs a package, not a package item.
                    if (selData.Package == null) return false;
                }
                if (job.ConsoleCommandType == ConsoleCommandType.CustomModify)
                {
                    if (selData.Package?.Item == null)
                    {
                        return false;
                    }
                    // A modify also needs at least one feature listed to add or to remove.
                    if (job.Parameter is Grpc.WinReconfigureProductParameter p)
                        if (p != null)
                        {
                            if (selData.ADDLOCAL.Count == 0 && selData.REMOVE.Count == 0) return false;
                        }
                }


                if (job.ConsoleCommandType == ConsoleCommandType.LinCustomUpdate)
                {
                    if (selData.Package?.Item == null) return false;
                }

                if (job.ConsoleCommandType == ConsoleCommandType.LinCustomUpdateWithDepends)
                {
                    if (selData.Package?.Item == null) return false;
                }

                if (job.ConsoleCommandType == ConsoleCommandType.LinCustomComponentsUpdate)
                {
                    if (selData.Package?.Item == null) return false;
                }

                // Parameter-based commands need their path, content or name filled in. If
                // Parameter is of a different type than expected, the check passes.
                if (job.ConsoleCommandType == ConsoleCommandType.RunExe)
                {
                    if (job.Parameter is Grpc.RunExeParameter p)
                        if (p != null)
                        {
                            if (String.IsNullOrEmpty(p.ExePath)) return false;
                        }

                }
                if (job.ConsoleCommandType == ConsoleCommandType.SetConfig)
                {
                    if (job.Parameter is Grpc.SetConfigParameter p)
                        if (p != null)
                        {
                            if (String.IsNullOrEmpty(p.ConfigFilePath)) return false;
                            if (String.IsNullOrEmpty(p.ConfigFileContent)) return false;
                        }
                }
                if (job.ConsoleCommandType == ConsoleCommandType.RemoveConfig)
                {
                    if (job.Parameter is Grpc.RemoveConfigParameter p)
                        if (p != null)
                        {
                            if (String.IsNullOrEmpty(p.ConfigFilePath)) return false;
                        }
                }

                if (job.ConsoleCommandType == ConsoleCommandType.InstallProduct)
                {
                    if (job.Parameter is Grpc.InstallProductParameter p)
                        if (p != null)
                        {
                            if (String.IsNullOrEmpty(p.PackageName)) return false;
                        }

                }
                if (job.ConsoleCommandType == ConsoleCommandType.UninstallProduct)
                {
                    if (job.Parameter is Grpc.UninstallProductParameter p)
                        if (p != null)
                        {
                            if (String.IsNullOrEmpty(p.ProductName)) return false;
                        }

                }
                if (job.ConsoleCommandType == ConsoleCommandType.RunScript)
                {
                    if (job.Parameter is Grpc.RunScriptParameter p)
                        if (p != null)
                        {
                            // A run-script parameter that reports itself as Empty blocks starting.
                            if (p.Empty())
                                return false;
                        }
                }
            }
            if (listErrors.Count > 0)
            {
                Dictionary<string, List<string>> d = new Dictionary<string, List<string>>();
                d.Add("Параметры", listErrors);
                CanStart = false;
            }
            return CanStart;
        }

        /// <summary>
        /// Makes a full copy of every step of the current composite and chains the copies by
        /// PrevTaskId. It returns the new head's TaskId, or 0 if nothing could be created.
        /// </summary>
        public async Task<int> CompositeFullCopy(bool sample)
        {
            if (job != null && job.Composite && job.CompositeTask != null)
            {
                // Only the first step carries the start time, so it is read only there.
                if (job.StepNum == 1) GetStartTime();
                using (ConnectionResult con = await session.pgEngine.GetConnectionAsync("CompositeFullCopy"))
                {
                    if (!con.IsSuccess)
                    {
                        NoConnect();
                        return 0;
                    }
                    // The current job is saved and the composite reloaded before copying, so the
                    // copies reflect the latest edits; a failed save returns 0.
                    await job.JustSaveAsync(false, con, false);
                    await RefreshAsync("CompositeFullCopy");
                    if (job.FailedSave) return 0;
                    job.GetComposite(con);
                    int head = 0;
                    int prev = 0;
                    foreach (CompositeTaskStep step in job.CompositeTask.Steps)
                    {
                        if (step.TaskInfo != null)
                        {
                            TaskModel stepCopy = TaskModel.GetTaskModel(step.TaskInfo, workSpace, session, TASK_COPY.full);
                            // Links each copy to the previous one. For steps saved as 101, 102 and
                            // 103, PrevTaskId becomes 0, 101 and 102, and the method returns 101.
                            stepCopy.PrevTaskId = prev;
                            stepCopy.NextStepStartConditions = step.TaskInfo.NextStepConditions;
                            // Copies are set to start now and immediately, and the sample flag is
                            // applied to every step.
                            stepCopy.StartTime = DateTime.Now;
                            stepCopy.StartImmediately = true;
                            stepCopy.Sample = sample;
                            stepCopy.Displayname = step.TaskInfo.Displayname;
                            stepCopy.Comments = step.TaskInfo.Comments;
                            await stepCopy.JustSaveAsync(false, con, false);
                            // A TaskId still 0 after saving means the save failed; the loop stops
                            // and returns the head created so far, so the chain can be partial.
                            if (stepCopy.TaskId == 0)
                            {
                                NoConnect();
                                break;
                            }
                            else
                            {
                                if (head == 0)
                                {
                                    head = stepCopy.TaskId;
                                }
                                prev = stepCopy.TaskId;
                            }
                        }
                        else
                        {
                            // A step without TaskInfo also stops the loop with an error message,
                            // keeping any head already created.
                            Snackbar.Add("Ошибка при создании копии составного задания: TaskInfo is null", Severity.Error);
                            break;
                        }
                    }
                    return head;
                }
            }
            return 0;
        }

        /// <summary>
        /// Wraps JustSaveAsync: on failure it shows the returned error text and reports false.
        /// </summary>
        private async Task<bool> SaveJob(TaskModel saveJob, ConnectionResult con, bool autoSave, bool monitorPrimary)
        {
            (bool, string) saveResult = await saveJob.JustSaveAsync(autoSave, con, monitorPrimary);
            if (!saveResult.Item1)
            {
                Snackbar.Add("Ошибка сохранения задачи: " + saveResult.Item2, Severity.Normal);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the current job first if it is unlocked, refreshing the start time for a plain job
        /// or the first step, and stops if that save fails. It then either copies the whole
        /// composite or makes a single sample copy, and navigates to the result.
        /// </summary>
        public async Task SaveSample(bool full)
        {
            if (job != null && job.CommandPlatformID != null)
            {
                using (ConnectionResult con = await session.pgEngine.GetConnectionAsync("CompositeFullCopy"))
                {
                    if (!con.IsSuccess)
                    {
                        NoConnect();
                        return;
                    }
                    if (!job.Locked)
                    {
                        if ((job.Composite && job.StepNum == 1) || (!job.Composite)) GetStartTime();
                        job.task.Displayname = job.Displayname;
                        if (!await SaveJob(job, con, false, true)) return;
                    }
                    if (job.Composite && full)
                    {
                        // A full composite sample copies every step with Sample set, then opens
                        // the head copy.
                        int head = await CompositeFullCopy(true);
                        if (head > 0)
                        {
                            await GotoTask(head, false, true);
                        }
                    }
                    else if (job.Locked || !job.Sample)
                    {
                        TaskModel copy = TaskModel.GetTaskModel(workSpace, session, job, true);
                        copy.Sample = true;
                        // The copy gets an empty display name and becomes a sample; it is opened
                        // only if it received a positive TaskId.
                        copy.task.Displayname = "";
                        if (await SaveJob(copy, con, false, true))
                        {
                            if (copy.TaskId > 0)
                            {
                                await GotoTask(copy.TaskId, false, true);
                            }
                        }
                    }
                }
            }
        }

        //Отправить задание на выполенение
        public async Task ValidateAndSend(bool saveOnly = false, bool autoSave = false)
        {
            // Sends the job, or only saves it when saveOnly is set. SaveTaskOffer uses the
            // save-only autosave form.
            if (job != null)
            {
                if (!saveOnly)
                {
                    // Raising SendProcessed and rendering before any database work makes
                    // GetStartEnabled disable the button while sending.
                    job.SendProcessed = true;
                    await RefreshAsync();
                }

                using (ConnectionResult con = await session.pgEngine.GetConnectionAsync("SendTask"))
                {
                    if (!con.IsSuccess)
                    {
                        NoConnect();
                        // A failed connection lowers the flag again, so the button becomes usable.
                        job.SendProcessed = false;
                        Refresh();
                        return;
                    }

                    // Resuming a paused composite only writes status code 2 for this task and
                    // reloads the job; it skips validation and SendTask.
                    if (!saveOnly && job.CompositeTask != null && job.CompositeStatus == TaskRunState.Paused && session.pgEngine != null)
                    {
                        string SQL = $@"UPDATE composite SET composite_status = 2 WHERE taskid = {job.TaskId}";

                        await session.pgEngine.ExecuteSQLAsync(SQL, con.Connection, null, "", false, 60);
                        await Task.Delay(1000);

                        await ReloadJob("ValidateAndSend", con);
                    }
                    else
                    {
                        GetStartTime();
                        if (!saveOnly)
                        {
                            if (!job.StartImmediately)
                            {
                                // A scheduled start less than 60 seconds away is rejected. For
                                // example, a start 45 s ahead shows a warning and clears
                                // SendProcessed.
                                double seconds = SecondsForStart();
                                if (seconds < 60)
                                {
                                    job.SendProcessed = false;
                                    Snackbar.Add("Недопустимое время старта", Severity.Warning);
                                    await RefreshAsync();
                                    return;
                                }
                            }
                        }
                        if (core != null)
                        {
                            // When core is null nothing is sent. A failed validation still lets a
                            // save-only call through.
                            bool validateOK = await core.Validate(saveOnly);
                            if (validateOK || saveOnly)
                            {
                                await SendTask(saveOnly, autoSave, con);

                                // Keeps the time picker in step with what was sent, falling back
                                // to the current time of day when the job has no start time.
                                startTime = (job.StartTime ?? DateTime.Now).TimeOfDay;
                            }
                        }
                    }
                    // SendProcessed stays raised only while the job reports that it is still
                    // sending.
                    if (!(job.Sending)) job.SendProcessed = false;
                }
            }
            Refresh("ValidateAndSend");
        }

        private async Task SendTask(bool saveOnly, bool autoSave, ConnectionResult con)
        {
            // Sending needs a command type; saving does not. Sending also needs at least one
            // applicable host whose OS is not foreign.
            if (job != null && (job.ConsoleCommandType != null || saveOnly))
            {
                if (saveOnly || job.HostList.Data.Values.Where(h => h.IsApplicable && !h.StrangerOS).Count() > 0)
                {
                    job.task.Displayname = job.Displayname;
                    (bool, string) result;
                    // The autosave and save-only paths only store the job; the branch below is the
                    // real send.
                    if (autoSave) result = await job.JustSaveAsync(autoSave, con);
                    else if (saveOnly) result = await job.JustSaveAsync(false, con, false, true);
                    else
                    {
                        // A sample is not sent itself: a full copy is made through CopyJobAsync
                        // first, and a failed copy is reported as NoConnect.
                        if (job.Sample)
                        {
                            bool copyResult = await CopyJobAsync(con, true);
                            if (!copyResult)
                            {
                                NoConnect();
                                return;
                            }
                        }
                        else await job.JustSaveAsync(autoSave, con, false, true);

                        // A later composite step is sent through the head step's task, rebuilt
                        // from its TaskInfo. If there is no head, the user is told to send from
                        // the first step.
                        if (job.CompositeTask != null && job.StepNum > 1)
                        {
                            CompositeTaskStep headStep = job.CompositeTask.Head;
                            if (headStep != null && headStep.TaskInfo != null)
                            {
                                TaskModel head = TaskModel.GetTaskModel(headStep.TaskInfo, workSpace, session);
                                result = head.Send(true, !saveOnly, con);
                            }
                            else
                            {
                                Snackbar.Add("Ошибка при отправке составного задания. Попробуйте перейти к первому этапу и отправить задание.", Severity.Error);
                                return;
                            }
                        }
                        else
                        {
                            // saveOnly is always false in this branch, so the second argument is
                            // true. Only Send's result is checked below; the preceding save's
                            // result is not.
                            result = job.Send(true, !saveOnly, con);
                        }
                    }
                    // Shows the failed save or send together with the reason returned with it.
                    if (!result.Item1)
                    {
                        Snackbar.Add("Задание не " + (saveOnly ? "сохранено" : "отправлено") + ":" + result.Item2, Severity.Error);
                    }
                }
                else
                {
                    Snackbar.Add("Нет применимых для данного задания ПК. Задание не отправлено.", Severity.Warning);
                }
            }
        }
        #region Call Agent

        /// <summary>
        /// A host counts as called while its entry is in AgentsCalled; OnAgentCallTimer removes
        /// entries older than seven seconds.
        /// </summary>
        private bool AgentCalled(int hostId)
        {
            return AgentsCalled.ContainsKey(hostId);
        }

        private void SetAgentCallTimer()
        {
            // Under the lock, at most one two-second timer runs. The flag makes further calls
            // return until OnAgentCallTimer clears it.
            lock (_agentCallTimerLock)
            {
                if (_agentCallTimerIsSet) return;
                // Any earlier timer instance is stopped before it is replaced.
                _agentCallTimer?.Stop();
                _agentCallTimer = new SimpleTimer("agentCallTimer");
                _agentCallTimer.SetTimer(2000, OnAgentCallTimer);
                _agentCallTimerIsSet = true;
            }
        }

        /// <summary>
        /// On each tick, drops calls older than seven seconds and re-renders. A call made at t=0
        /// survives the ticks at 2, 4 and 6 s and is removed at 8 s.
        /// </summary>
        private void OnAgentCallTimer()
        {
            //drop old calls:
            var expirationTime = DateTime.Now.AddSeconds(-7);
            // ConcurrentDictionary allows entries to be removed while it is being enumerated, as
            // this loop does.
            foreach (var entry in AgentsCalled)
            {
                if (entry.Value < expirationTime)
                    AgentsCalled.TryRemove(entry.Key, out _);
            }
            Refresh();
            // Once no calls remain, the flag is cleared and the timer stopped under the same lock,
            // so the next call starts a fresh timer.
            if (AgentsCalled.Count() == 0)
            {
                lock (_agentCallTimerLock)
                {
                    _agentCallTimerIsSet = false;
                    _agentCallTimer.Stop();
                }
            }
        }

        private async Task CallAgent(HostModel host = null)
        {
            // Without a host, the command is broadcast to all items. WaitAsync(0) takes the
            // broadcast semaphore without waiting, and CallAgents releases it when done.
            if (host == null)
            {

                if (await _agentsCallSemaphore.WaitAsync(0))
                {
                    var t = Task.Run(() =>
                    {
                        return CallAgents();
                    });
                }
                else
                {
                    // When a broadcast is already running, _noAgentsCalled is raised for about one
                    // second so the view can show that no call was made.
                    _noAgentsCalled = true;
                    await RefreshAsync();
                    await Task.Delay(1000);
                    _noAgentsCalled = false;
                    await RefreshAsync();
                }
            }
            else
            {
                // A host with a call still pending is not called again.
                if (!AgentsCalled.TryGetValue(host.HostId, out DateTime calledTime))
                {
                    string myName = workSpace.MyDNSName;
                    string hostAddress = host.HostFullName;
                    CommonData.LogWarning($"Команда <Перейти к монитору {myName}> отправляется агенту {hostAddress}");
                    // Sends COMMAND_SET_MONITOR carrying this console's DNS name to the agent's
                    // message dispatcher on port 7181 of the host's full name, then records the
                    // call time and starts the expiry timer.
                    Program._console.Send(PID.FromAddress(hostAddress + ":7181", "$1/AgentMessageDispather"), new Grpc.COMMAND_SET_MONITOR()
                    {
                        Monitor = myName
                    });
                    AgentsCalled.TryAdd(host.HostId, DateTime.Now);

                    await RefreshAsync();

                    SetAgentCallTimer();
                }
            }
            Refresh("CallAgent");
            return;
        }

        private async Task CallAgents()
        {
            // Waits up to a second for _getItemsSemaphore, which is also used around Items. It
            // snapshots host ids and addresses into a list first, so Items is not walked while
            // sends and renders are awaited.
            if (await _getItemsSemaphore.WaitAsync(1000))
            {
                try
                {
                    string myName = workSpace.MyDNSName;
                    int idx = 0;
                    int cnt = Items.Count();
                    bool started = false;
                    List<(int, string)> agents = new List<(int, string)>();
                    foreach (HostModel agent in Items)
                    {
                        agents.Add(new(agent.HostId, agent.HostFullName));
                    }

                    CommonData.LogWarning(logger, $"Команда <Перейти к монитору {myName}> отправляется {agents.Count} агентам");
                    foreach ((int hostId, string HostAddress) agent in agents)
                    {
                        cnt--;
                        idx++;
                        // Each agent is marked as called before its command is sent; the expiry
                        // timer is started once, with the first agent.
                        AgentsCalled.TryAdd(agent.hostId, DateTime.Now);
                        Program._console.Send(PID.FromAddress(agent.HostAddress + ":7181", "$1/AgentMessageDispather"), new Grpc.COMMAND_SET_MONITOR()
                        {
                            Monitor = myName
                        });
                        if (!started) SetAgentCallTimer();

                        // Renders after every 10 agents and after the last one, with a 100 ms
                        // pause. For 25 agents, it renders after the 10th, 20th and 25th.
                        if (idx == 10 || cnt == 0)
                        {
                            await Task.Delay(100);
                            await RefreshAsync();
                            idx = 0;
                        }
                        started = true;
                    }

                }
                catch
                {
                }
                finally
                {
                    // Both semaphores are released on every exit, so later broadcasts and item
                    // loads can proceed.
                    _getItemsSemaphore.Release();
                    try
                    {
                        _agentsCallSemaphore.Release();
                    }
                    catch
                    {

                    }
                }
            }
            else
            {
                // If the items semaphore could not be taken, only the broadcast semaphore is
                // released, so a later broadcast is still possible.
                _agentsCallSemaphore.Release();
            }

        }
        #endregion

        #region table row DnD
        void AfterDrop(MudItemDropInfo<HostModel> host)
        {
        }

        /// <summary>
        /// A host may drop into the "TaskLauncher" zone only if it is already in the job's host
        /// list, and into any other zone only if it is not. Without a job, only the other zones
        /// accept.
        /// </summary>
        bool DropSelector(HostModel host, string dropZone)
        {
            bool containsHost = false;
            if (job != null)
            {
                containsHost = job.HostList.Data.ContainsKey(host.HostId);
            }

            if (dropZone == "TaskLauncher") return containsHost;
            else return !containsHost;
        }

        #endregion

        /// <summary>
        /// Navigation handler: SaveTaskOffer is dispatched with onNavigate true and is not awaited
        /// here.
        /// </summary>
        private void LocationChanged(object sender, LocationChangedEventArgs e)
        {
            InvokeAsync(() => SaveTaskOffer(true, "LocationChanged"));
        }
    }
}
