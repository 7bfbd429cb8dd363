/*
 * Groups task command, task and task run state values into categories such as waiting, running,
 * finished and failed, and maps command states to short display labels. These helpers are separate
 * predicates, and their groups overlap, so callers that test several of them should check them in
 * a deliberate order. The console command type helpers turn nullable enum values into their
 * description text.
 */
using System.ComponentModel;

namespace Welletec.GARVANEX.Common;

public static class TaskCommandStateExtension
{
    public static bool Waited(this TaskCommandState state)
    {
        // Sheduled counts as both waiting and running, so a scheduled command passes Waited and
        // Runned.
        return state == TaskCommandState.Empty || state == TaskCommandState.Sheduled || state == TaskCommandState.Saved;
    }

    public static bool Runned(this TaskCommandState state)
    {
        // Shady and Processed count as running but have no label in Short.
        return state == TaskCommandState.Sending || state == TaskCommandState.Started || state == TaskCommandState.Delayed || state == TaskCommandState.Sheduled
            || state == TaskCommandState.Shady || state == TaskCommandState.Processed ;
    }

    public static bool Completed(this TaskCommandState state)
    {
        // Hopeless is not treated as finished here, although BadCompleted counts it as a failure.
        return state == TaskCommandState.Faulted || state == TaskCommandState.Completed || state == TaskCommandState.CompletedWithWarning || state == TaskCommandState.Cancelled;
    }
    public static bool NormCompleted(this TaskCommandState state)
    {
        return state == TaskCommandState.Completed || state == TaskCommandState.CompletedWithWarning;
    }
    public static bool Hopeless(this TaskCommandState state)
    {
        return state == TaskCommandState.Hopeless;
    }

    public static bool BadCompleted(this TaskCommandState state)
    {
        return state == TaskCommandState.Faulted || state == TaskCommandState.Cancelled || state == TaskCommandState.Hopeless;
    }

    /// <summary>
    /// States without a case, such as Empty, Shady and Processed, return an empty string.
    /// </summary>
    public static string Short(this TaskCommandState state)
    {
            string text = "";
            switch (state)
            {
                case TaskCommandState.Saved:
                    text = "Сохранено"; 
                    break;
                case TaskCommandState.Faulted:
                    text = "Ошибка";
                    break;
                case TaskCommandState.Sending:
                    text = "Отправлено";
                    break;
                case TaskCommandState.Delayed:
                    text = "Задерживается";
                    break;

                case TaskCommandState.Started:
                    text = "Выполняется";
                    break;
                case TaskCommandState.Sheduled:
                    text = "Запланировано";
                    break;
                case TaskCommandState.Completed:
                    text = "Выполнено";
                    break;
                case TaskCommandState.CompletedWithWarning:
                    text = "Выполнено*";
                    break;
                case TaskCommandState.Cancelled:
                    text = "Прекращено";
                    break;
                case TaskCommandState.Hopeless: 
                    text = "Не выполнится";
                    break;
            }
            return text;
    }
}

public static class TaskStateExtension
{
    public static bool NoStarted(this TaskState state)
    { 
        return state is TaskState.Empty or TaskState.Saved;
    }
}

public static class TaskRunStateExtension
{
    public static bool NoStarted(this TaskRunState state)
    {
        return state is TaskRunState.Empty or TaskRunState.Blank;
    }
    public static bool Started(this TaskRunState state)
    {
        // This is the negation of NoStarted, so finished states like Completed and Hopeless also
        // count as started.
        return !state.NoStarted();
    }
    public static bool Runned(this TaskRunState state)
    {
        return state is TaskRunState.Runned;
    }

    public static bool Stopped(this TaskRunState state)
    {
        return state is TaskRunState.Stopped;
    }

    public static bool Suspended(this TaskRunState state)
    {
        return state is TaskRunState.Suspended;
    }

    public static bool SuccessCompleted(this TaskRunState state)
    {
        return state is TaskRunState.Completed;
    }    
    
    public static bool Completed(this TaskRunState state)
    {
        // Suspended, Stopped and Hopeless all count as finished here; only Completed passes
        // SuccessCompleted.
        return state is TaskRunState.Completed or TaskRunState.Suspended or TaskRunState.Stopped or TaskRunState.Hopeless;
    }
 
    public static bool Sheduled(this TaskRunState state)
    {
        return state is TaskRunState.Sheduled;
    }  
    public static bool Hopeless(this TaskRunState state)
    {
        return state is TaskRunState.Hopeless;
    }
} 

public static class ConsoleCommandTypeExtension
{
    /// <summary>
    /// A null value gives the fixed "not set" text. A non-null value is boxed to Enum for the
    /// attribute lookup and falls back to the value's name.
    /// </summary>
    public static string Name(this ConsoleCommandType? value)
    {
        if (value == null)
            return "Команда не задана";

        var attribute = value.GetAttribute<DescriptionAttribute>();
        if (attribute != null)
            return attribute.Description ?? "";
        return value.ToString() ?? "";
    }

    public static string Name(this ConsoleCommandTypeShortInfo? value)
    {
        if (value == null)
            return "Команда не задана";

        var attribute = value.GetAttribute<DescriptionAttribute>();
        if (attribute != null)
            return attribute.Description ?? "";
        return value.ToString() ?? "";
    }
}
