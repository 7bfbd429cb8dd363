/*
 * Shows the tasks that keep one host busy, and lets a user stop them or open one of them.
 * OnInitialized loads the list once for a nonzero HostId, using the session's database engine.
 * ShadyHost and ResetHostTask change a task's host state in the database and reload that task's
 * result. They then notify the workspace and refresh the view. The two Enabled checks decide
 * whether these actions are offered. LoadJob opens a task by making it the task manager's current
 * task and navigating through the redirect route.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
   public partial class HostBusyDialog : ComponentPlus
	{
		[CascadingParameter]
        IMudDialogInstance MudDialog { get; set; } = null!;

        [Inject]
		private IDialogService DialogService { get; set; } = null!;

		[Inject]
		private NavigationManager navigator { get; set; } = null!;

		[Parameter]public int HostId { get; set; } = 0;

		private List<TaskCompleteInfo> data = new();
		protected override void OnParametersSet()
		{
			Refresh("", false);
		}

		protected override void OnInitialized()
		{
			logger = loggerFactory.CreateLogger<HostBusyDialog>();

			// With HostId left at 0, data stays an empty list, so the dialog shows no rows.
			if (HostId != 0)
			{
				HostGetter getter = new HostGetter(session.pgEngine);
				data = getter.GetHostBusyTasks(HostId, 0);
            }
			base.OnInitialized();
		}

		private async Task LoadJob(TaskCompleteInfo tInfo)
		{
            // Nothing happens unless the task manager, the engine and the host in the area's host
            // list all exist and the lookup returns at least one entry. If several entries return,
            // the first one becomes the current task.
            if ((session?.area?.taskManager != null) && (session.pgEngine != null))
            {
                HostModel? host = session.area?.hostList?.GetHost(HostId);
                if (host != null)
                {
                    var result = host.GetHostTaskInfo(session.pgEngine, tInfo.TaskInfo.TaskID);
                    if (result != null && result.Count > 0)
	                {
		                session.area.taskManager.CurrentTask = result.First();
		                session.area.RedirectAddress = session.Launcher + "/load";
		                navigator.NavigateTo("/console/redirect", false, false);
	                };
                }
            }
		}

       private bool ShadyHostEnabled(TaskCompleteInfo task)
		{
			// A read-only user never gets the action. Otherwise Status 0, 1, 2 or 3 enables it, so
			// Status 4, for example, disables it.
			if (!session.user.ReaderOnly)
			{
				if ((task.Result.Status == 1) || (task.Result.Status == 3) ||
					(task.Result.Status == 2) || (task.Result.Status == 0))
					return true;
			}
			return false;
		}

		private bool ResetTaskEnabled(TaskCompleteInfo task)
		{
			if (!session.user.ReaderOnly)
			{
                // Same rule as ShadyHostEnabled, so both actions are always offered together.
                if ((task.Result.Status == 1) || (task.Result.Status == 3) ||
					(task.Result.Status == 2) || (task.Result.Status == 0))
                    return true;
            }
            return false;
		}

        private void ShadyHost(TaskCompleteInfo task)
		{
			try
			{
                if ((session != null) && (session.pgEngine != null))
				{
					// The state is written first, so that the reload below and the listeners
					// notified after it see the new state.
					session.pgEngine.SetHostState(task.TaskInfo.TaskID, task.Result.HostId,
										7, "", true);
					task.Result.UpdateHostTaskResult(session.pgEngine);
					workSpace.NotifyPlease(task.TaskInfo.TaskID,
						new DataEventArgs(INTERNAL_EVENT.HOST_TASK_RESULT_STATUS_CHANGED, 
						task.Result.HostId, session.Username, false, false));
					Refresh("", false);
                }

			}
			catch (Exception ex)
			{
				CommonData.LogErrorPlus($"Tasks.ShadyHost error: {ex.Message}\r\n{ex.StackTrace}");
			}
		}

        private void ResetHostTask(TaskCompleteInfo task)
		{
			try
			{
                if ((session != null) && (session.pgEngine != null))
				{
					// Only the Working and Prepare states write state 9 with the forced-completion
					// text. For any other state the write is skipped, but the reload, notification
					// and refresh still run.
					if (task.Result.CommandState == TaskCommandState.Working)
					{
						session.pgEngine.SetHostState(task.TaskInfo.TaskID, task.Result.HostId,
						9, "Завершено принудительно", true);
					}
					else if (task.Result.CommandState == TaskCommandState.Prepare)
					{
						session.pgEngine.SetHostState(task.TaskInfo.TaskID, task.Result.HostId,
						9, "Завершено принудительно", true);
					}
					task.Result.UpdateHostTaskResult(session.pgEngine);
					workSpace.NotifyPlease(task.TaskInfo.TaskID,
						new DataEventArgs(INTERNAL_EVENT.HOST_TASK_RESULT_STATUS_CHANGED, 
						task.Result.HostId, session.Username, false, false));
					Refresh("", false);
                }

			}
			catch (Exception ex)
			{
				CommonData.LogErrorPlus($"Tasks.ShadyHost error: {ex.Message}\r\n{ex.StackTrace}");
			}
		}

		private void Cancel()
		{
			Refresh("",false);
			MudDialog.Cancel();
		}

		private string RowStyleFunc(TaskCompleteInfo task, int index)
		{
			string style = "text-transform:none; width: 100%; height: 1.875rem;";

			// A row whose task has no result is drawn fully transparent.
			if (task.Result == null)
			{ return "color: Transparent; background:Transparent; " + style; }
			else
			{
				return task.Result.GetTaskResultStyle(style);

			}
		}
    }
}
