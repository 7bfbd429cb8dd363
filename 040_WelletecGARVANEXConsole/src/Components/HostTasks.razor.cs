/*
 * Blazor component logic that lists the tasks run on one host and lets the user select and delete
 * their results, open a result dialog, or load a task and navigate away. Reload queries the host's
 * tasks for the session's date interval and admin filter, keeping only started ones, and each
 * Reload is followed by Refresh. The list reloads when the cascading host changes to a different
 * host id, and when the session host list raises its current-change event. That event is
 * subscribed in OnInitializedAsync and unsubscribed in Dispose. The date interval belongs to the
 * session's task manager, so applying a new one changes shared state and also saves it as a
 * console setting.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.MSILogParser;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.Metrics;
using System.Linq;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Components
{
    public partial class HostTasks : ComponentPlus, IDisposable
    {
        private string filterAdmin { get; set; } = "";
        private HostModel currentHost { get; set; }
        /// <summary>
        /// Replaced as a whole by Reload, and each item's IsSelected flag carries the user's
        /// selection.
        /// </summary>
        private List<TaskCompleteInfo> taskInfo = new List<TaskCompleteInfo>();
        private List<TaskCompleteInfo> GetTaskInfo()
        {
            return taskInfo;
        }

        /// <summary>
        /// Удалить выбранные задания рабочей станции
        /// </summary>
        private async Task DeleteSelected()
        {
            // Counted before the dialog opens, so the confirmation text shows how many rows will
            // be removed.
            int selCnt = SelectedCount();
            DialogParameters parameters = new DialogParameters();
            parameters.Add("ContentText", $"Подтвердите удаление {selCnt} выбранных заданий ПК");
            parameters.Add("CancelButtonText", "Нет");
            parameters.Add("OKButtonText", "Подтверждаю");
            parameters.Add("Color", Color.Info);
            DialogOptions options = new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.ExtraSmall };
            var dialog = await DialogService.ShowAsync<ConfirmDialog>("Внимание, вопрос!", parameters, options);
            var result = await dialog.Result;
            // A null result or a cancelled dialog leaves every row in place.
            if (result != null && !result.Canceled)
            {
                await InvokeAsync(() =>
                {
                    // One DELETE is issued per selected item, keyed on both task id and the
                    // result's host id, so only this host's result for that task is removed.
                    taskInfo?.Where(t => t.IsSelected)?.ToList()?.ForEach(t =>
                    {                        
                        string query = $"DELETE FROM task_result WHERE taskid = {t.TaskInfo.TaskID} AND hostid = {t.Result.HostId};";
                        session.pgEngine?.ExecuteSQL(query);
                    });
                });
                // Reloading afterwards drops the deleted rows from the table.
                Reload();
                Refresh();
            }
        }

        /// <summary>
        /// Read from the session on every access, so this component and the task manager share one
        /// interval object.
        /// </summary>
        private DateInterval interval => session?.area?.taskManager?.hostTasksDateInterval;
        public async Task ApplyDateInterval(DateInterval _interval)
        {
            // Copies values into the shared interval instead of replacing it, then reloads with
            // the new range before saving and redrawing.
            interval.Copy(_interval);
            Reload();                       
            SaveTaskDateRange();
            Refresh();
        }

        public void SaveTaskDateRange()
        {           
            // Reuses the stored parameter when one exists and otherwise creates a new
            // "host_task_interval" entry.
            ConsoleParam param = session.area.ConsoleSettings?.GetParameter("host_task_interval");
            if (param == null)
                param = new ConsoleParam("host_task_interval", typeof(DateInterval), "Период отображения заданий ПК", false, null);

            interval.BeforeSaving();
            param.ValueObject = interval;
            bool res = param.ToDB(session.pgEngine, session.Username, false);
            // A failed save is only logged, and the new interval stays applied in memory.
            if (!res)
            {
                CommonData.LogErrorPlus("Не сохранен в БД период отображения заданий ПК.");
            }
        }
        
        
        /// <summary>
        /// Distinct author names of the loaded tasks, or an empty list when none are loaded.
        /// </summary>
        private IEnumerable<string> GetAuthors() => taskInfo?.Select(t => t.TaskInfo.AdminName)?.Distinct()?.ToList() ?? new List<string>();

        private async Task SelectAll(bool select)
        {
            await InvokeAsync(() =>
            {
                taskInfo?.ForEach(t => t.IsSelected = select);
            });
        }

        private int SelectedCount() => taskInfo?.Where(t => t.IsSelected)?.Count() ?? 0;

        [CascadingParameter] public HostModel host { get; set; }

        private int rowsPerPage { get; set; } = 20;

        private bool fixed_footer = true;

        private bool fixed_header = true;

        private string infoFormat = "{first_item}-{last_item} из {all_items}";

        [Inject]
        private IJSRuntime JsRuntime { get; set; } = null;

        [Inject]
        private IDialogService DialogService { get; set; } = null;

        [Inject]
        private NavigationManager navigator { get; set; } = null;

        protected override async Task OnInitializedAsync()
        {
            logger = loggerFactory?.CreateLogger<HostTasks>();
            // filterAdmin is assigned only here, so later changes to the manager's filter do not
            // affect this component instance.
            filterAdmin = session.area.manager.FilterAdmin;
            session.area.hostList.CurrentChangeNotify += OnCurrentHostChanged;
            await base.OnInitializedAsync();
        }

        protected override async Task OnParametersSetAsync()
        {
            if (host != null)
            {
                // Reloads only on a real host switch: the first host sets currentHost, and a
                // repeat with the same HostId skips the query.
                if (currentHost == null || currentHost != null && currentHost.HostId != host.HostId)
                {
                    currentHost = host;
                    Reload();
                    Refresh();
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Unsubscribes only while the area reports it is running.
            if (session?.area?.IsRunning ?? false)
                session.area.hostList.CurrentChangeNotify -= OnCurrentHostChanged;
        }

        protected override Task OnAfterRenderAsync(bool firstRender)
        {
            return base.OnAfterRenderAsync(firstRender);
        }

        private void Reload()
        {
            if (host != null)
            {
                taskInfo = host.GetHostTasksInfo(session.pgEngine, interval.dateRange, filterAdmin, null);
                // Removes tasks whose run state reports NoStarted.
                taskInfo = taskInfo.Where(t => !t.TaskInfo.RunState.NoStarted()).ToList();
            }
        }


        private void LoadJob(TaskCompleteInfo tInfo)
        {
            if (host != null)
            {
                List<TaskCompleteInfo> taskResults = host.GetHostTaskInfo(session.pgEngine, tInfo.TaskInfo.TaskID);
                if (taskResults != null && taskResults.Count > 0)
                {
                    // The first returned result becomes the current task, and the redirect page
                    // then forwards to the launcher's "/load" address.
                    session.area.taskManager.CurrentTask = taskResults.First();
                    session.area.RedirectAddress = session.Launcher + "/load";
                    navigator.NavigateTo("/console/redirect", false);
                }
            }
        }

        private async Task OpenTaskResult(TaskCompleteInfo task)
        {
            // Opens only when the result belongs to the host currently shown.
            if (host != null && task.Result.HostId == host.HostId)
            {
                string shortInfo = EnumUtil.GetCommandTypeName(task.TaskInfo.CommandType);
                // Keeps the host name up to its first dot, so "pc01.lan" becomes "pc01", and a
                // name without a dot is used whole.
                string shortHostName = host.HostName.IndexOf('.') >= 0 ? host.HostName[..host.HostName.IndexOf('.')] : host.HostName;
                shortInfo += "_" + shortHostName;
                DialogParameters parameters = new DialogParameters();
                parameters.Add("hostID", host.HostId);
                parameters.Add("taskID", task.TaskInfo.TaskID);               
                parameters.Add("shortInfo", shortInfo);

                DialogOptions options = new DialogOptions() { CloseButton = true, MaxWidth = MaxWidth.Large};
                await DialogService.ShowAsync<TaskResultDialog>("Результат выполнения задания", parameters, options);
            }
        }

        /// <summary>
        /// Reloads using the current cascading host parameter, whichever host the event came from.
        /// </summary>
        private void OnCurrentHostChanged(object sender, EventArgs eArgs)
        {
            Reload();
            Refresh();
        }

    }
}
