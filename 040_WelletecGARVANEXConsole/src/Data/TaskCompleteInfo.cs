/*
 * Holds the console's view of a task and of one host's result for it. TaskCompleteInfo pairs a
 * TaskInfo with a TaskResult and turns them into sort keys and caption strings. CompositeSweep
 * collects, for one host, the rows of a composite task's steps and picks a colour for the host
 * state. TaskResult is built from a stored result row: its constructor parses the raw result text
 * into Type and Output and then derives CommandState from Status. UpdateHostTaskResult re-reads
 * that row later in the same way.
 */
using Welletec.GARVANEX.Common;
using Npgsql.PostgresTypes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.NetworkInformation;
using static Welletec.GARVANEX.Common.EnumExtensions;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Both properties are filled by the constructor, so TaskId and the caption methods can read
    /// TaskInfo without a null check on a fresh instance.
    /// </summary>
    public class TaskCompleteInfo
    {
        public int TaskId { get { return TaskInfo.TaskID; } }

        public Common.TaskInfo TaskInfo { get; set; }

        /// <summary>
        /// Для 2..n констант изделия может быть результат sweepIter-шага. Вызов метода до его появления вернет состояние статуса задачи.
        /// </summary>
        public TaskResult Result { get; set; } = null;

        public TaskCompleteInfo()
        {
            TaskInfo = new Common.TaskInfo();
            Result = new TaskResult();
        }

        /// <summary>
        /// Sort key that keeps the steps of one composite task together in step order. Composite id
        /// 7 at step 2 gives (7, 2), and plain task 15 gives (15, 0). Composite ids and task ids
        /// share the first slot, so the two kinds interleave by number.
        /// </summary>
        public object SortObjectTaskID()
        {
            if (TaskInfo.CompositeId > 0)
                return (TaskInfo.CompositeId, TaskInfo.CompositeStepNum);
            return (TaskInfo.TaskID, 0);
        }
        /// <summary>
        /// Same key as SortObjectTaskID with StartAt in front, so tasks sort by start time first.
        /// Both branches return a (DateTime, int, int) tuple, so any two keys can be compared.
        /// </summary>
        public object SortObjectStartAt() 
        {
            if (TaskInfo.CompositeId > 0)
                return (TaskInfo.StartAt, TaskInfo.CompositeId, TaskInfo.CompositeStepNum);
            return (TaskInfo.StartAt, TaskInfo.TaskID, 0);
        }

        public string Caption {  get; set; } = "";

        private bool isSelected = false;
        public bool IsSelected
        {
            get { return isSelected; }
            set { if (isSelected != value) { isSelected = value; } }
        }
        /// <summary>
        /// A task with a command type gets "date time(N ПК)command©admin", but a non-empty
        /// Displayname replaces that whole text. A name longer than 25 characters keeps its first
        /// 25 and gets "...". Without a command type, only the date, host count and admin are
        /// shown, and Displayname is ignored.
        /// </summary>
        public string ShortInfo()
        {
            if (TaskInfo.CommandType != null)
            {
                string name = $"{TaskInfo.StartAt.ToString("dd.MM.yy HH:mm")}({TaskInfo.HostCount} ПК){TaskInfo.CommandType!.Value.ToName()}©{TaskInfo.AdminName}";
                if (!string.IsNullOrEmpty(TaskInfo.Displayname))
                {
                    if (TaskInfo.Displayname.Length > 25)
                        name = $"{TaskInfo.Displayname.Substring(0, 25)}...©{TaskInfo.AdminName}";
                    else 
                        name = $"{TaskInfo.Displayname}©{TaskInfo.AdminName}";
                }
                return name;
            }
            return $"{TaskInfo.StartAt.ToString("dd.MM.yy HH:mm")}({TaskInfo.HostCount} ПК)©{TaskInfo.AdminName}";
        }
        /// <summary>
        /// Reads the command type through ConsoleCommandTypeShortInfo and reports the three
        /// hot-update variants under the single word "Hotupdate". Any other type is reported by its
        /// enum name. It returns an empty string when no command type is set.
        /// </summary>
        public string LogInfo()
        {
            if (TaskInfo.CommandType != null)
            {
                ConsoleCommandTypeShortInfo cType = (ConsoleCommandTypeShortInfo)TaskInfo.CommandType!.Value;
                string commType = cType.ToString()!;
                return $"{(commType == "HotUpdate1" || commType == "HotUpdate1Fix" || commType == "HotUpdate2" ? "Hotupdate" : commType)}";
            }
            return "";
        }
        public string Info()
        {
            // The "g" format gives the culture's short date with short time.
            return $" {TaskInfo.Displayname} ©{TaskInfo.AdminName} № {TaskInfo.TaskID}: Старт {TaskInfo.StartAt.ToString("g")}({TaskInfo.HostCount} ПК) {TaskInfo.CommandType.ToName()}";
        }

        /// <summary>
        /// Reads CommandState rather than Status, so it shows whatever UI status was last set
        /// there.
        /// </summary>
        public string  GetStatusString()
        {
            return Result.CommandState.ToName()??"";
        }
    }
    /// <summary>
    /// One host's row in a composite sweep. Data holds one tuple per step that was run on this
    /// host.
    /// </summary>
    public class CompositeSweep
    {
        public string HostName { get; set; } = "";
        public int HostId {  get; set; }
        public PlatformID PlatformID { get; set; }
        public Welletec.GARVANEX.Grpc.HostState State { get; set; }
        public bool Busy { get; set; }
        public List<(int StepNum, int TaskId, ConsoleCommandType Command, int TaskState)> Data = new List<(int StepNum, int TaskId, ConsoleCommandType Command, int TaskState)>();

        /// <summary>
        /// List.Find returns a default tuple when no step matches, so a missing step comes back as
        /// a value whose fields are all zero or default, not as null.
        /// </summary>
        public (int StepNum, int TaskId, ConsoleCommandType Command, int TaskState)? SweepStep(int stepNum)
        {
            return Data.Find(step => step.Item1 == stepNum);
        }

        /// <summary>
        /// Off is checked first, so a host that is off shows Dark even if Busy is set.
        /// </summary>
        public MudBlazor.Color GetStateColor()
        {
            if (State == Welletec.GARVANEX.Grpc.HostState.Off)
                return MudBlazor.Color.Dark;
            if (Busy)
                return MudBlazor.Color.Primary;
            else return MudBlazor.Color.Success;
        }
    }
    /// <summary>
    /// Результат выполнения задачи
    /// </summary>
    public  class TaskResult
    {
        public TaskResult() { }
        /// <summary>
        /// Result is the raw stored text. When it holds JSON for a CommandResult with a Type and a
        /// non-empty Value, Type is taken from it. Types 1 and 2 copy Value into Output, and any
        /// other type leaves Output empty. Non-JSON text, or JSON that fails to parse or has no
        /// Type, is shown as is with Type 0. A typed result with an empty Value changes neither
        /// field.
        /// </summary>
        public TaskResult(int id, int taskId, int hostId, int status, DateTime? statusAt, string result) {
            Id = id;
            TaskId = taskId;
            HostId = hostId;
            Status = status;
            StatusAt = statusAt;
            Result = result;
           if(!string.IsNullOrEmpty(Result))
            {
                Welletec.GARVANEX.Grpc.CommandResult? commandResult = null;
                if (Result.IsJsonString())
                {
                    // A parse failure is swallowed, so commandResult stays null and the raw text
                    // path below is used.
                    try { commandResult = System.Text.Json.JsonSerializer.Deserialize<Welletec.GARVANEX.Grpc.CommandResult>(Result); }
                    catch { }
                }
                if(commandResult != null && commandResult.Type.HasValue)
                {
                    string resVal = commandResult.Value?.ToString() ?? "";
                    if (!string.IsNullOrEmpty(resVal))
                    {
                        Type = commandResult.Type.Value;
                        switch (commandResult.Type)
                        {
                            case 2:
                                Output = resVal;
                                break;
                            case 1:
                                Output = resVal;
                                break;
                            case 3:
                                break;
                        }
                    }
                }
                else
                {
                    Output = Result;
                    Type = 0;
                }
            }
            // Runs on every path, including an empty result, so CommandState always starts from
            // the stored Status.
            SetCommandState();
        }

        /// <summary>
        /// Обновление одной записи
        /// </summary>
        public void UpdateHostTaskResult(ConsolePGSQLEngine pgEngine)
        {
            // The row is found by HostId and TaskId, which this method leaves unchanged. If no row
            // is found, every field keeps its current value.
            HostGetter getter = new(pgEngine);
            TaskResult? newres  = getter.GetHostTaskResult(HostId, TaskId);
            if(newres!=null)
            { 
                Id = newres.Id;
                Type = newres.Type;
                Status = newres.Status; // Перезатирается при наблюдении за активными задачами.
                StatusAt = newres.StatusAt;
                Result = newres.Result;
                Output = newres.Output;
                SetCommandState();
            }
        }
        //Нужно для реального определения статуса, который может перезатираться в TaskModel.UpdateTaskStatus 
        public void SetCommandState()
        {
            //Перезатираемый UI-статус
            try
            {
                CommandState = (TaskCommandState)Status;
            }
            catch
            {
                CommandState = TaskCommandState.Unknown;
            }
        }

        public int Id { get; set; }
        public int TaskId { get; set; }
        public int HostId { get; set; } = 0;
        public int Type { get; set; }
        public int Status { get; set; }
        private DateTime? statusAt = default(DateTime?);
        public DateTime? StatusAt { get => statusAt; set => statusAt = value; }
        public string Result { get; set; } = "";
        public string Output { get; set; } = "";

        public TaskCommandState CommandState { get; set; } = TaskCommandState.NotDefined;
        public DateTime? TaskStart;
        public string GetTaskResultStyle(string commonStyle)
        {
            // Uses the stored Status, not CommandState, so the colour follows the database value
            // even after the UI status has been overwritten. commonStyle comes last, so its CSS
            // declarations win over the colour and text-transform set before it.
            TaskCommandState status = (TaskCommandState)this.Status;
            switch (status)
            {
                case TaskCommandState.InProgress:
                    {
                        return $"text-transform:none; color: {MudBlazor.Colors.Blue.Darken4}; background:{MudBlazor.Colors.Blue.Lighten4}; {commonStyle}";
                    }
                case TaskCommandState.PreparingAgent:
                    {
                        return $"text-transform:none; color: {MudBlazor.Colors.DeepPurple.Darken3}; background:{MudBlazor.Colors.DeepPurple.Lighten5}; {commonStyle}";
                    }
                case TaskCommandState.Error:
                    {
                        return $"text-transform:none; color: {MudBlazor.Colors.Red.Accent4}; background:{MudBlazor.Colors.Red.Lighten2}; {commonStyle}";

                    }
                case TaskCommandState.CompletedSuccessfully:
                    {
                        return $"text-transform:none; color: {MudBlazor.Colors.Green.Darken3}; background: {MudBlazor.Colors.Green.Lighten5}; {commonStyle}";

                    }
                case TaskCommandState.ExitByTimer:
                    {
                        return $"text-transform:none; color: {MudBlazor.Colors.Amber.Darken4}; background:{MudBlazor.Colors.Amber.Lighten5}; {commonStyle}";

                    }
                case TaskCommandState.ReexpectedState:
                    {
                        return $"text-transform:none; color: {MudBlazor.Colors.Gray.Darken4}; background:{MudBlazor.Colors.Gray.Lighten3}; {commonStyle}";

                    }
                default:
                    {
                        return $"text-transform:none; color: {MudBlazor.Colors.BlueGray.Darken3}; background:{MudBlazor.Colors.BlueGray.Lighten4}; {commonStyle}";

                    }
            }
        }

        public DateTime? UnlockDate;
    }
}
