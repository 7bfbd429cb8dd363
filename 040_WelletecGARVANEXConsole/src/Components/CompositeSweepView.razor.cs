/*
 * Code-behind for a Blazor component that shows per-host sweep results of a composite task.
 * Initialization resolves the task id, loads the composite task and the sweeps recorded for its
 * head step on the given host, and selects the first sweep. OpenTaskResult then opens a result
 * dialog for one step of a chosen sweep.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.PGSQL;

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using MudBlazor;

namespace Welletec.GARVANEX.Console.Components
{
	public partial class CompositeSweepView : ComponentPlus
	{
		#region Parameters

		/// <summary>
		/// Шаг, на котором выполнение составной задачи остановлено
		/// </summary>
		[Parameter]
		public int CurrentStepNum { get; set; } = 0;

		[Parameter]
		public TaskInfo? TaskInfo { get; set; } = null;

		[Parameter]
		public HostModel? Host { get; set; } = null;

		[Parameter]
		public int HostId { get; set; } = 0;

		[Parameter]
		public int TaskId { get; set; } = 0;
		#endregion

		#region Inject

		[Inject] private IDialogService? DialogService { get; set; } = null;
		#endregion

		#region Locals

		private List<CompositeSweep> Sweeps = new();
		private CompositeSweep? Sweep = null;
		private CompositeTask? CompositeTask { get; set; } = null;
		#endregion

		#region OnInitialized

		protected override async Task OnInitializedAsync()
		{
			// A supplied TaskInfo overrides the TaskId parameter.
			if (TaskInfo is not null)
				TaskId = TaskInfo.TaskID;
			using (ConnectionResult con = await session.pgEngine.GetConnectionAsync(GetType().Name, null))
			{
				if (!con.IsSuccess)
				{
					Snackbar.Add("Не удалось получить подключение к БД", Severity.Error);
					// Returning here also skips the final Refresh, so the view keeps an empty
					// sweep list.
					return;
				}
				CompositeTask = CompositeInfo.GetCompositeTask(TaskId);
				if (CompositeTask is not null)
				{
					CompositeTaskStep? headStep = CompositeTask.Head;
					if (headStep is not null && headStep.TaskInfo is not null)
					{
						headStep.GetFromDB();
						// Sweeps are looked up by the head step's task id rather than the
						// composite TaskId, and are filtered by HostId.
						Sweeps = new HostGetter(session.pgEngine).GetCompositeSweep(headStep.TaskId, con, HostId);
						if (Sweeps.Count > 0)
							Sweep = Sweeps[0];
					}
				}
			}
			Refresh(string.Empty, false);
		}
		#endregion

		private bool IsCurrentStep(CompositeTaskStep step) => CompositeTask != null && CurrentStepNum == step.StepNum;

		private async Task OpenTaskResult(CompositeSweep? sweep, int stepNum)
		{
			if (sweep is not null)
			{
				var step = sweep.Data.Find(d => d.StepNum == stepNum);
				// Only a matching step with a positive StepNum opens a dialog.
				if (step.StepNum > 0)
				{
					// Steps in the No command state open nothing.
					if (step.TaskState == (int)TaskCommandState.No)
						return;
					string shortInfo = EnumUtil.GetCommandTypeName(step.Command);
					// The dialog's short info is the command type name joined to the host name by
					// an underscore.
					shortInfo = $"{shortInfo}_{sweep.HostName}";
					DialogParameters parameters = new()
					{
						{ "hostID", sweep.HostId },
						{ "taskID", step.TaskId },
						{ "shortInfo", shortInfo }
					};

					DialogOptions options = new()
					{
						CloseButton = true,
						MaxWidth = MaxWidth.ExtraExtraLarge
					};
					// The returned dialog reference is discarded.
					_ = await DialogService.ShowAsync<TaskResultDialog>("Результат выполнения", parameters, options);
				}
			}
		}
	}
}
