/*
 * Lets a user edit which outcome states of a step allow the next composite step to proceed, and
 * returns the edited conditions through the dialog. Initialization takes the conditions object
 * from Copy() on the Conditions parameter, or a new one, and sets four checkbox flags from its
 * status list. Status clicks change only the flags, and the validators change only the error flags
 * read by SaveAllow. Submit rebuilds the status list from the flags and closes the dialog with the
 * result.
 */
using Welletec.GARVANEX.Common;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Components;

public partial class CompositeStepConditionsDialog : Data.ComponentPlus, IDisposable
{
    [CascadingParameter]
    IMudDialogInstance MudDialog { get; set; }

    [Inject]
    IDialogService DialogService { get; set; } = null!;

    [Inject]
    NavigationManager navigation { get; set; } = null!;

    [Parameter]
    public CompositeNextStepConditions Conditions { get; set; }

    [Parameter]
    public int StepNum { get; set; }

    [Parameter]
    public int StepCount { get; set; }

    [Parameter]
    public bool EditAllow { get; set; } = false;

    CompositeNextStepConditions conditions;
    int[] Statuses = new int[] { (int)TaskCommandState.Completed, (int)TaskCommandState.CompletedWithWarning };
    bool NextFaulted { get; set; }
    bool NextCompleted { get; set; }
    bool NextCompletedWithWarning { get; set; }
    bool NextCancelled { get; set; }

    bool ValidatePercentoError = false;
    bool ValidateIntervalError = false;

    protected override async Task OnInitializedAsync()
    {
        if (Conditions is not null)
            conditions = Conditions.Copy();
        else
            conditions = new CompositeNextStepConditions();
        // An empty status list defaults to Completed and CompletedWithWarning, so both checkboxes
        // start ticked.
        if (conditions.NextStepEnableStatus.Length == 0)
        {
            conditions.NextStepEnableStatus = new[] { (int)TaskCommandState.Completed, (int)TaskCommandState.CompletedWithWarning };
        }
        // Status codes that match none of the four handled states set no flag and are dropped by
        // the next Submit.
        foreach (var iStatus in conditions.NextStepEnableStatus)
        {
            if (iStatus == (int)TaskCommandState.Completed) NextCompleted = true;
            if (iStatus == (int)TaskCommandState.CompletedWithWarning) NextCompletedWithWarning = true;
            if (iStatus == (int)TaskCommandState.Faulted) NextFaulted = true;
            if (iStatus == (int)TaskCommandState.Cancelled) NextCancelled = true;
        }
        NextCompleted = true;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    /// <summary>
    /// Saving needs edit permission and no error from the last run of either validator.
    /// </summary>
    bool SaveAllow()
    {
        return EditAllow && !ValidatePercentoError && !ValidateIntervalError;
    }

    void OnStatusClick(TaskCommandState status, bool value)
    {
        switch (status)
        {
            case TaskCommandState.Completed: NextCompleted = value; break;
            case TaskCommandState.CompletedWithWarning: NextCompletedWithWarning = value; break;
            case TaskCommandState.Faulted: NextFaulted = value; break;
            case TaskCommandState.Cancelled: NextCancelled = value; break;
        }
        Refresh();
    }

    void Cancel()
    {
        Refresh();
        MudDialog.Cancel();
    }

    /// <summary>
    /// This is an iterator, so the flag reset and checks run only when the caller enumerates the
    /// result, and the error flag then reflects the most recently validated value. Null passes;
    /// values from 0 to 100 inclusive pass.
    /// </summary>
    IEnumerable<string> ValidatePercento(int? percento)
    {
        ValidatePercentoError = false;
        if (percento.HasValue)
        {
            if (percento < 0)
            {
                ValidatePercentoError = true;
                yield return "Недопустимое значение";
            }
            else if (percento > 100)
            {
                ValidatePercentoError = true;
                yield return "Недопустимое значение";
            }
        }
        // Reached only when enumeration runs to the end, after any error message has been yielded.
        Refresh();
    }

    /// <summary>
    /// Same pattern as ValidatePercento, with an accepted range of 0 to 28800 inclusive.
    /// </summary>
    IEnumerable<string> ValidateInterval(int? interval)
    {
        ValidateIntervalError = false;
        if (interval.HasValue)
        {
            if (interval < 0)
            {
                ValidateIntervalError = true;
                yield return "Недопустимое значение";
            }
            else if (interval > 28800)
            {
                ValidateIntervalError = true;
                yield return "Недопустимое значение (> 8ч)";
            }
        }
        Refresh();
    }

    void AddStatus(TaskCommandState status)
    {
        // Builds a new array one element longer each call.
        conditions.NextStepEnableStatus = conditions.NextStepEnableStatus.Append((int)status).ToArray();
    }

    void Submit()
    {
        // The list is rebuilt in a fixed order from the flags, so ticking Faulted and Completed
        // gives [Completed, Faulted].
        conditions.NextStepEnableStatus = new int[0];
        if (NextCompleted)
            AddStatus(TaskCommandState.Completed);
        if (NextCompletedWithWarning)
            AddStatus(TaskCommandState.CompletedWithWarning);
        if (NextFaulted)
            AddStatus(TaskCommandState.Faulted);
        if (NextCancelled)
            AddStatus(TaskCommandState.Cancelled);
        MudDialog.Close(DialogResult.Ok(conditions));
    }
}
