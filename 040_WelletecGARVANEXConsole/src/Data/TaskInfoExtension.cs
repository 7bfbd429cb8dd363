// Colours, icons and badges of the steps of a composite task, by the step's run state and its errors/warnings.
using MudBlazor;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.Console.Data
{
    public static class TaskInfoExtension
    {
        public static string GetCompositeStepColor(this CompositeTaskStep step) => step.HasError ? "#f44336" : step.HasWarning ? "#ff9800" : step.RunState switch
        {
            TaskRunState.Completed => "#4caf50",
            TaskRunState.Runned or TaskRunState.Sending or TaskRunState.Sheduled => "#2196f3",
            TaskRunState.Hopeless or TaskRunState.Stopped => "#f44336",
            TaskRunState.Suspended => "#ff9800",
            _ => "#9e9e9e"
        };

        public static string GetCompositeStepIcon(this CompositeTaskStep step) => step.HasError ? Icons.Material.Filled.Error : step.RunState switch
        {
            TaskRunState.Completed => Icons.Material.Filled.CheckCircle,
            TaskRunState.Runned or TaskRunState.Sending or TaskRunState.Sheduled => Icons.Material.Filled.PlayCircle,
            TaskRunState.Suspended => Icons.Material.Filled.PauseCircle,
            TaskRunState.Hopeless or TaskRunState.Stopped => Icons.Material.Filled.Cancel,
            _ => Icons.Material.Filled.RadioButtonUnchecked
        };

        public static string GetCompositeStepIconColor(this CompositeTaskStep step) => step.GetCompositeStepColor();

        public static (Color color, string text) GetCompositeStepBadge(this CompositeTaskStep step)
            => step.HasError ? (Color.Error, "Есть ошибки") : step.HasWarning ? (Color.Warning, "Есть предупреждения") : (Color.Default, "");

        public static bool GetCompositeStepBadgeVisible(this CompositeTaskStep step) => step.HasError || step.HasWarning;
    }
}
