/*
 * Handles two task-editing flows of the TaskLauncher component: turning an incoming product
 * request into a prepared task, and saving the current task. OnNeedTaskForProductNotify receives a
 * ProductTask through DataEventArgs, replaces a locked job with a fresh model, selects OS and
 * command type, adds the requested host and resolves the package or installed product into selData
 * before validating. JustSave copies the job's command type, display name and serialized
 * parameters into job.task and persists it, guarded by a semaphore and throttled to one save per
 * second. Both show a busy state between SetProcess and ResetProcess.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using MudBlazor;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.PGSQL;
using static Welletec.GARVANEX.Common.CommonData;
using Welletec.GARVANEX.Console.ConsoleCommon;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class TaskLauncher : ComponentPlus, IDisposable
    {
        /// <summary>
        /// Declared async void because it is an event handler that the sender cannot await, so
        /// errors inside the try are caught here and shown as snackbar messages.
        /// </summary>
        async void OnNeedTaskForProductNotify(object? sender, EventArgs eargs)
        {
            ProductTask? taskData;
            // Only acts when the event carries a non-null ProductTask; any other argument is
            // ignored without a message.
            if (eargs is ConsoleCommon.DataEventArgs eData && eData.EventData is ProductTask && (taskData = (ProductTask)eData.EventData) != null)
            {
                try
                {
                    await SetProcess("Выполняется обработка", true);
                    var makeTask = taskData.Command;
                    // A locked job is not edited; a new task model for the same workspace and
                    // session is created, given the auto host-occupation setting and hooked to
                    // this component's event handlers before anything is filled in.
                    if (job != null && job.Locked)
                    {
                        job = TaskModel.GetTaskModel(workSpace, session, true);
                        job.OccupyHostsRequired = OccupyHostsAuto;
                        SubscribeOnJobEvents(job);
                    }
                    // OS is chosen before the command type; Unix requests map to Linux, all others
                    // to Windows.
                    await OnSelectOS(taskData.Unix ? OpSystem.Linux : OpSystem.Windows);
                    await OnSelectCommandType(makeTask);
                    if (job != null)
                    {
                        // A HostId of 0 or less means no host was requested; a host already in the
                        // list or unknown to the monitor service is skipped, so no duplicate is
                        // added.
                        if (taskData.HostId > 0)
                        {
                            if (!job.HostList.Contains(taskData.HostId))
                            {
                                HostBase? host;
                                if ((host = hostMonitorService.GetHost(taskData.HostId)) != null)
                                {
                                    job.HostList.Add(new HostModel(host));
                                }
                            }
                        }
                        // Loads the installed-product list when the job depends on it, before the
                        // command-specific lookups below.
                        if (job.BoundedInstalledProducts) await selData.GetInstalledProducts(job, session.pgEngine);
                        if (taskData.Command == ConsoleCommandType.InstallProduct && job.Parameter is InstallProductParameter pip)
                        {
                            // Looks up the package by name and the request's Linux packet type; on
                            // a hit the repository goes to selData and the name to the install
                            // parameter, otherwise the job is left unchanged and an error is
                            // shown.
                            var linSearch = linRepoSrv?.GetRepoItem(taskData.Name, (PackageFileType)taskData.LinuxPacket);
                            if (linSearch?.package != null)
                            {
                                selData.Package.linRepo = linSearch?.repository;
                                pip.PackageName = taskData.Name;
                            }
                            else Snackbar.Add($"Не найден в репозитории продукт {taskData.Name} ", Severity.Error);
                        }
                        else if (taskData.Command == ConsoleCommandType.ReinstallProduct)
                        {
                            // Clears the filter before searching installed products; Item is
                            // assigned even when the search returns null, so an earlier selection
                            // is cleared.
                            selData.filter = string.Empty;
                            StorageItem? s = (await selData.GetInstalledProduct(workSpace, job, taskData.ProductCode, taskData.Name, taskData.OriginalVersion, session.pgEngine));
                            if (s == null)
                            {
                                Snackbar.Add($"Продукт {taskData.Name} не найден в списке установленного ПО.", Severity.Error);
                            }
                            selData.Package.Item = s;
                        }
                        else if (taskData.Command == ConsoleCommandType.WinInstallByLocationShifr)
                        {
                            // Looks up the file path as a file-only item in the Windows
                            // repository; repository and item are set only on a hit.
                            var winSearch = winRepoSrv?.GetRepoItem(taskData.FilePath, StorageItemType.FileOnly);
                            if (winSearch?.item != null)
                            {
                                selData.Package.winRepo = winSearch?.repo;
                                selData.Package.Item = winSearch?.item;
                            }
                            else Snackbar.Add($"Не найден в репозитории продукт {taskData.Name} ", Severity.Error);
                        }
                        else if (taskData.Command == ConsoleCommandType.WinReinstallByLocationShifr)
                        {
                            selData.filter = string.Empty;
                            StorageItem? s = (await selData.GetInstalledProduct(workSpace, job, taskData.ProductCode, taskData.Name, taskData.OriginalVersion, session.pgEngine));
                            if (s == null)
                            {
                                Snackbar.Add($"Продукт {taskData.Name} не найден в списке установленного ПО. Код ПО {taskData.ProductCode}", Severity.Error);
                            }
                            selData.Package.Item = s;
                        }
                        // Validation runs once after the fields above are set, whichever branch
                        // was taken.
                        job.Validate(selData);
                    }
                    await GetItems();
                }
                catch (Exception ex)
                {
                    Snackbar.Add("Ошибка обработки: " + ex.Message, Severity.Error);
                }
                finally
                {
                    // Runs after success and after errors alike, so the busy state is always
                    // cleared and the view refreshed.
                    await ResetProcess();
                    Refresh("OnNeedTaskForProductNotify", true);
                }
            }
        }

        /// <summary>
        /// When the semaphore is not free within one second the call returns doing nothing, so an
        /// overlapping save is dropped rather than queued.
        /// </summary>
        async Task JustSave(string? source = null, bool autoSave = false, bool whenTaskOpening = false, ConnectionResult? con = null)
        {
            if (await _saveLockerSemaphore.WaitAsync(1000))
            {
                await SetProcess("Выполняется обработка", false);
                try
                {
                    try
                    {
                        // A null or locked job is never saved.
                        if (job != null && !job.Locked)
                        {
                            // Throttle: if the job was saved 0.4 seconds ago the elapsed time is
                            // below 1, so this call returns; the finally block still releases the
                            // semaphore.
                            if (!((DateTime.Now - job.SavedTime).TotalSeconds >= 1))
                                return;
                            logger?.LogInfo($"TaskLauncher.JustSave TaskId {job.TaskId} {(string.IsNullOrEmpty(source) ? "" : $"({source})")} autoSave {autoSave} whenTaskOpening {whenTaskOpening}");
                            // A job without an OS is only flagged as a failed save and not
                            // written.
                            if (job.OS == null)
                            {
                                job.FailedSave = true;
                            }
                            else
                            {
                                // AutosaveProcessed stays true during the write and is cleared
                                // only on success; a failed or throwing save leaves it set.
                                job.AutosaveProcessed = true;
                                job.FailedSave = false;
                                await RefreshAsync("JustSave");
                                if (job.StepNum <= 1) GetStartTime();
                                // Validation is skipped while the task is being opened;
                                // ValidateTask runs through InvokeAsync on the component's
                                // dispatcher.
                                if (core != null && !whenTaskOpening) await InvokeAsync(() => ValidateTask());
                                // A null command type is stored as 0.
                                job.task.Type = (CommandType)(job.ConsoleCommandType == null ? 0 : (int)job.ConsoleCommandType.Value);
                                job.task.Displayname = job.Displayname;
                                job.task.Parameters = job.Parameter?.Serialize() ?? "";
                                (bool ok, string? msg) = await job.JustSaveAsync(autoSave, con);
                                if (!ok)
                                {
                                    job.FailedSave = true;
                                    Snackbar.Add("Ошибка сохранения задачи: " + msg, Severity.Error);
                                }
                                else
                                {
                                    job.GetTaskState();
                                    job.AutosaveProcessed = false;
                                    await RefreshAsync("");
                                    // Installed-product changes are collected in the background;
                                    // the save does not wait for them, and their errors are not
                                    // caught by this method.
                                    if (!whenTaskOpening && job.BoundedInstalledProducts) _ = Task.Run(() => selData.GetInstalledProductsChanges(job, session.pgEngine));
                                    if (logger != null) logger.LogInfo($"TaskLauncher: Задача сохранена {job.TaskId} {(Autosave ? "(автоматически)" : "")}");
                                }
                            }
                            Refresh("JustSave");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception marks the job as failed and is reported instead of
                        // rethrown.
                        if (job != null) job.FailedSave = true;
                        Snackbar.Add("Ошибка сохранения задачи: " + ex.Message, Severity.Error);
                    }
                }
                finally
                {
                    // Reached only when WaitAsync succeeded, so each acquire is matched by one
                    // release.
                    _saveLockerSemaphore.Release();
                    await ResetProcess();
                }
            }
        }
    }
}
