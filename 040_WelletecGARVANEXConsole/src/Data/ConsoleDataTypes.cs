// Small data classes of the console (results, task times, process info, diagram data, waiters) that its pages and services share.
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Console.ConsoleCommon;

namespace Welletec.GARVANEX.Console
{
    /// <summary>One name/value row of the host card tables (adapterNum: the adapter it belongs to, 0 for host rows).</summary>
    public class Infa
    {
        public Infa(string propName, string propValue, int adapterNum = 0)
        {
            PropName = propName; PropValue = propValue; SetNum = adapterNum;
        }
        public string PropName { get; set; }
        public string PropValue { get; set; }
        public int SetNum { get; set; }
    }

    /// <summary>A console process (module) name with the number of its performance records.</summary>
    public class ConsoleProcessApp
    {
        public ConsoleProcessApp(string name, int count) { GARVANEXName = name; Count = count; }
        public string GARVANEXName { get; set; }
        public int Count { get; set; }
    }

    /// <summary>One line of a Pretender run report.</summary>
    public class ShuttleResult
    {
        public ShuttleResult(string text, string name) { Text = text; Name = name; }
        public string Text { get; set; }
        public string Name { get; set; }
        public string Description { get; set; } = string.Empty;
        public List<string> CommandReport { get; } = new();
        public void AddCommandReport(string text) => CommandReport.Add(text);
    }

    /// <summary>Description of a file of the console file repository, kept in the folder's description file.</summary>
    public class FileRepoDesc
    {
        public string FullRelativePath { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
    }

    /// <summary>Timing of a task as the database function task_time() gives it.</summary>
    public class TaskTime
    {
        public DateTime? StartTime { get; set; }
        public DateTime? FirstStepStartTime { get; set; }
        public DateTime? FinishTime { get; set; }
        public DateTime? CommonFinishTime { get; set; }
        public int Seconds { get; set; }
        public double Minutes { get; set; }
        public int TotalSeconds { get; set; }
        public double TotalMinutes { get; set; }
        public bool IsComposite { get; set; }
        public bool IsHead { get; set; }
    }

    /// <summary>A host's result of one task.</summary>
    public class HostResult
    {
        public int HostId { get; set; }
        public int TaskId { get; set; }
        public string HostName { get; set; } = string.Empty;
        public HostState State { get; set; }
        public PlatformID PlatformID { get; set; }
        public bool Busy { get; set; }
        public TaskResult TaskResult { get; set; }
        public int OrderNum { get; set; }
    }

    /// <summary>A text condition on installed products (name contains/equals a text).</summary>
    public class ProductTextCondition
    {
    }

    /// <summary>Outcome of an operation run by the RetryConveyer.</summary>
    public class OperationResult
    {
        public bool IsSuccess { get; init; }
        public bool Retryable { get; init; }
        public string Message { get; init; } = string.Empty;
        public string Error { get; init; } = string.Empty;
        public bool ShouldRetry => !IsSuccess && Retryable;
        public string ErrorMessage => Error;
        public static OperationResult Success(string message = "") => new() { IsSuccess = true, Message = message };
        public static OperationResult FailRetryable(string message, string error) => new() { IsSuccess = false, Retryable = true, Message = message, Error = error };
    }

    /// <summary>Totals of the tasks shown in the work area.</summary>
    public class TaskTotal
    {
        /// <summary>Rows of total_task(): the task summary of the last weeks (all time for 0).</summary>
        public List<object[]> Rows { get; private set; } = new();

        public void Update(int lastWeeks, PGSQL.PGSQLEngine? pgEngine)
        {
            if (pgEngine == null) return;
            Rows = pgEngine.GetTotalTaskInfo(lastWeeks) ?? new();
        }
    }

    /// <summary>Memory use of the GARVANEX processes.</summary>
    public class WelletecGARVANEXProcessInfo
    {
        public event EventHandler? WarningNotify;
        public event EventHandler? DangerousNotify;

        /// <summary>Current rows of the GARVANEX processes' performance records.</summary>
        public List<object[]> Processes { get; private set; } = new();

        public async Task GetProcesses(ConsolePGSQLEngine? pgEngine, Microsoft.Extensions.Logging.ILogger? logger)
        {
            if (pgEngine == null) return;
            try { Processes = await Task.Run(() => pgEngine.GetPerfomanceApp() ?? new()); }
            catch (Exception ex) { logger?.LogWarning("GetProcesses: " + ex.Message); }
        }
    }

    /// <summary>Data of the hosts diagram.</summary>
    public class HostsDiagramData
    {
        private readonly WorkSpace workSpace;
        public HostsDiagramData(WorkSpace workSpace) { this.workSpace = workSpace; }

        public event EventHandler? OnDataUpdate;

        /// <summary>Index 0: hosts online, index 1: the others.</summary>
        public double[] data
        {
            get
            {
                var hosts = ((IHostMonitoring)workSpace).AllHosts.Values;
                int online = hosts.Count(h => h.TurnedOn);
                return new double[] { online, hosts.Count() - online };
            }
        }

        public void Update() => OnDataUpdate?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Keeps the state of the jobs being sent or stopped, by task id, until the database shows the task past saved (-1):
    /// its run state, for a step of a composite task the composite's status.
    /// </summary>
    public class JobMonitor
    {
        private readonly System.Collections.Concurrent.ConcurrentDictionary<int, JobState> jobs = new();
        private readonly ConsolePGSQLEngine pgEngine;
        public JobMonitor(ConsolePGSQLEngine pgEngine) { this.pgEngine = pgEngine; }
        public void Add(int taskId, JobState state) => jobs[taskId] = state;
        public bool IsProcessing(int taskId)
        {
            if (!jobs.ContainsKey(taskId)) return false;
            var command = new Npgsql.NpgsqlCommand("SELECT COALESCE(composite_status, runstate) FROM task_runstate WHERE taskid = @id");
            command.Parameters.AddWithValue("id", taskId);
            var (value, ok) = pgEngine.ExecuteScalar(command);
            if (ok && CommonFunc.DBInt(value, -1) != -1) jobs.TryRemove(taskId, out _);
            return jobs.ContainsKey(taskId);
        }
    }

    /// <summary>The task result list of a work area.</summary>
    public class TaskResultList
    {
        private readonly WorkArea area;
        public TaskResultList(WorkArea area) { this.area = area; }
    }

    /// <summary>The computers list of a work area.</summary>
    public class ComputersManager
    {
        private readonly WorkArea area;
        public ComputersManager(WorkArea area) { this.area = area; }

        public event EventHandler? TaskModeNotify;
        public event EventHandler? FilterModeNotify;
        public event EventHandler? ShiftDownNotify;

        /// <summary>The computers list picks hosts for the task being edited.</summary>
        public bool TaskMode { get; private set; }
        public void SetTaskMode(bool taskMode)
        {
            TaskMode = taskMode;
            TaskModeNotify?.Invoke(this, EventArgs.Empty);
        }

        private bool filterMode;
        public bool FilterMode
        {
            get => filterMode;
            set { filterMode = value; FilterModeNotify?.Invoke(this, EventArgs.Empty); }
        }

        private bool isShiftDown;
        public bool IsShiftDown
        {
            get => isShiftDown;
            set { isShiftDown = value; ShiftDownNotify?.Invoke(this, EventArgs.Empty); }
        }

        public string GroupFilter { get; set; } = string.Empty;
        public string FilterAdmin { get; set; } = string.Empty;
        public bool HostFilterLoaded { get; set; }
        public bool SearchOSLoaded { get; set; }

        /// <summary>Hosts picked for the task being launched.</summary>
        public List<AgentPretender> JobPretenders { get; } = new();

        public void NotifyPlease(object? sender, DataEventArgs args) => area.NotifyPlease(sender ?? this, args);
    }

    /// <summary>One argument of a script (name and value).</summary>
    public class Argument
    {
        public string Prefix { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
    }

    /// <summary>A text block of the console log journal.</summary>
    public class TextBlock
    {
        public string ID { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
    }

    /// <summary>A request the host card waits an answer for.</summary>
    public class Waiter
    {
        public DateTime StartTime { get; } = DateTime.Now;
        internal System.Threading.Timer? Timer;
        internal System.Threading.Timer? ShortTimer;
    }

    /// <summary>Requests the host card waits answers for, by host id and subject; a timer calls onTimeout when no answer came in time (seconds).</summary>
    public class Waiters
    {
        private readonly System.Collections.Concurrent.ConcurrentDictionary<(int, WAIT_SUBJECT), Waiter> waiters = new();

        public void WaiterAdd(int hostId, WAIT_SUBJECT subject, int timeoutSec, Action<int, WAIT_SUBJECT> onTimeout, int shortTimeoutSec = 0, Action<int, WAIT_SUBJECT>? onShortTimeout = null)
        {
            WaiterRemove(hostId, subject);
            var w = new Waiter();
            w.Timer = new System.Threading.Timer(_ => onTimeout(hostId, subject), null, timeoutSec * 1000, System.Threading.Timeout.Infinite);
            if (onShortTimeout != null && shortTimeoutSec > 0)
                w.ShortTimer = new System.Threading.Timer(_ => onShortTimeout(hostId, subject), null, shortTimeoutSec * 1000, System.Threading.Timeout.Infinite);
            waiters[(hostId, subject)] = w;
        }

        public bool WaitThis(int hostId, WAIT_SUBJECT subject) => waiters.ContainsKey((hostId, subject));

        public Waiter? Get(int hostId, WAIT_SUBJECT subject) => waiters.TryGetValue((hostId, subject), out var w) ? w : null;

        public void WaiterRemove(int hostId, WAIT_SUBJECT subject)
        {
            if (waiters.TryRemove((hostId, subject), out var w)) { w.Timer?.Dispose(); w.ShortTimer?.Dispose(); }
        }
    }
}
