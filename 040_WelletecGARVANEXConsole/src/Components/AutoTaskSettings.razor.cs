/*
 * Dialog component that edits auto-task options on a working instance and returns it as the dialog
 * result. On initialization it copies the passed options, or takes those stored under
 * "autotask_options" in the session's console settings, creating defaults when none exist. Change
 * handlers update the working instance and refresh; Submit closes with it, Cancel without.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using System.Threading.Channels;

namespace Welletec.GARVANEX.Console.Components
{
	[Route("/console/settings/autotask")]
	public partial class AutoTaskSettings
	{
		[CascadingParameter]
		private IMudDialogInstance MudDialog { get; set; }

		[Parameter]
		public AutoTaskOptions? AutotaskOptions { get; set; }
		private AutoTaskOptions autoTaskOptions = null;

		[Parameter]
		public bool EditAllow { get; set; } = false;


		[Inject]
		private IDialogService DialogService { get; set; } = null;

		[Inject]
		private NavigationManager navigation { get; set; } = null;


		protected override async Task OnInitializedAsync()
		{
			// Copying the parameter keeps the caller's instance unchanged unless the dialog is
			// submitted.
			if (AutotaskOptions != null)
				autoTaskOptions = new AutoTaskOptions(AutotaskOptions);
			else
			{
				var param = session?.area?.ConsoleSettings?.GetParameter("autotask_options");
				if (param != null)
				{
					if (param.ValueObject is AutoTaskOptions options)
						autoTaskOptions = options;
				}

				if (param == null)
				{
					autoTaskOptions = new AutoTaskOptions();
				}
			}
			
			Refresh();
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		private void OnTimeChanged(SheduleItem sheduleItem, TimeSpan? e)
		{
			sheduleItem.StartTime = e;
			Refresh();
		}

		private void OnAutoTaskSetnOptionsChanged(SendOptions options)
		{
			autoTaskOptions.SendOptions = options;
			Refresh();
		}


		/// <summary>
		/// Saving is allowed exactly when the EditAllow parameter is set.
		/// </summary>
		private bool SaveAllow()
		{
			return EditAllow;
		}

		private void Cancel()
		{
			Refresh();
			MudDialog.Cancel();
		}

		private void Submit()
		{
			// The caller receives the edited working instance as the dialog's data.
			MudDialog.Close(DialogResult.Ok(autoTaskOptions));
		}
	}
}
