/*
 * Opens a dialog for viewing or editing the conditions under which a composite job moves from one
 * step to the next, then applies what the user confirms. It does nothing unless the job is
 * composite and a step is given. A confirmed result is saved for the chosen step, whichever step
 * that is, and the view is refreshed.
 */
using System.Linq;
using System.Threading.Tasks;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components {
    public partial class TaskLauncher {
        private async Task ShowNextStepConditions(Common.CompositeTaskStep? step) {
            if (job != null && job.Composite && step != null) {
                var prm = new DialogParameters();
                prm.Add("Conditions", step.TaskInfoResult?.TaskInfo.NextStepConditions);
                prm.Add("StepNum", step.StepNum);
                // A job with no composite task reports zero steps.
                prm.Add("StepCount", job.CompositeTask?.Steps.Count() ?? 0);
                // The dialog permits editing only while the job is unlocked.
                prm.Add("EditAllow", !job!.Locked);

                var options = new DialogOptions {
                    CloseButton = true,
                    MaxWidth = MaxWidth.ExtraLarge,
                    NoHeader = false
                };
                var dialog = await DialogService.ShowAsync<CompositeStepConditionsDialog>("Условия перехода к выполнению следующего этапа составного задания", prm, options);
                var dialogRes = await dialog.Result;
                // Closing the dialog, or getting back data of another type, leaves the job and its
                // saved conditions unchanged. The job on screen takes only its own step's conditions.
                if (dialogRes is { Canceled: false, Data: Common.CompositeNextStepConditions res }) {
                    if (IsCurrentStep(step)) job.NextStepStartConditions = res;
                    if (res != null) {
                        SaveNextStepStartConditions(step, res);
                    }
                    // The refresh runs only after a confirmed result.
                    Refresh("ShowStepConditions");
                }
            }
        }
    }
}
