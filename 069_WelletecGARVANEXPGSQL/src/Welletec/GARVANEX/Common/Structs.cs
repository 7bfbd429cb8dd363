/*
 * Holds the data shapes for composite tasks and task summaries, plus one thread-aware helper.
 * CompositeUnit pairs a host with a task and guards an activation flag and a one-shot timer behind
 * a shared lock object. CompositeHost, CompositePath and CompositeHostStep describe a host's
 * progress as passed and waiting steps. TaskInfo is filled from the query text built by
 * GetTaskInfoSelect, and ParseTaskInfo reads that query's columns by position, so the two must
 * change together.
 */
using System;
using System.Collections.Generic;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// State is read through volatile fields without locking, while every change happens under
    /// locker; the lock is public so callers can hold it across several calls.
    /// </summary>
    public class CompositeUnit : IDisposable
    {
        private volatile bool _isActive;
        private volatile bool _timeOff;       
        private System.Timers.Timer _timer; 

        public EventHandler TimerNotify { get; set; }

        public int HostId { get; }
        public int TaskId { get; }
        public CompositeUnit(int hostId, int taskId)
        {
            HostId = hostId;
            TaskId = taskId;
        }
        public override string ToString() => $"TaskId {TaskId} HostId {HostId}";

        public bool TimerIsSet { get { return _timer != null; } }
        public bool TimeOff { get { return _timeOff; } }
        public bool IsActive { get { return _isActive; } }


        public readonly object locker = new object();

        private bool _disposed = false;

        /// <summary>
        /// Atomic test-and-set: among concurrent callers only one gets true until Deactivate clears
        /// the flag again.
        /// </summary>
        public bool TryActivate()
        {
            lock (locker)
            {
                if (_isActive)
                    return false;
                _isActive = true;
                return true;
            }
        }

        public void Deactivate()
        {
            lock(locker)
                _isActive = false;
        }

        /// <summary>
        /// Arms a one-shot countdown at most once per unit: after it fires, _timeOff stays true, so
        /// later calls return at once, as they do while a timer is pending or after Dispose. For
        /// example, 30 gives a 30000 ms interval; a non-positive value makes the Timer constructor
        /// throw, and values above about 2,147,483 overflow the int product.
        /// </summary>
        public void SetTimer(int seconds)
        {
            lock(locker)
            {
               if (_timeOff || TimerIsSet || _disposed) return;

                _timer = new System.Timers.Timer(seconds * 1000);
                _timer.Elapsed += OnTimerElapsed;
                _timer.AutoReset = false;
                _timer.Start();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; _timeOff is set before the notification, so a handler that
        /// calls SetTimer cannot re-arm, and because the handler runs inside the lock, other
        /// threads calling locked members wait until it returns.
        /// </summary>
        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (locker)
            {
                _timeOff = true;
                TimerNotify?.Invoke(this, EventArgs.Empty);
                // Clearing the field makes TimerIsSet false again, so TimeOff is what reports that
                // the countdown ended.
                _timer?.Dispose();
                _timer = null;
            }
        }

        public void Dispose()
        {
            lock (locker)
            {
                // Repeated calls do nothing more; once disposed, SetTimer ignores requests, though
                // TimerNotify stays attached.
                if (_disposed) return;
                _disposed = true;
                _timer?.Dispose();
                _timer = null;
            }
        }

    }

    public class CompositeHost
    {
        public int HostId { get; set; }

        public int StartTaskId { get; set; }

        public override string ToString()
        {
            return $"(Head {StartTaskId} HostId {HostId} Path {Path})";
        }
        public CompositePath Path { get; set; } = new CompositePath();

    }

    public class CompositeHostStep
    {

        public int TaskId { get; set; }
        public int StepNum { get; set; }
        public TaskCommandState Status { get; set; }
        public DateTime? StatusTime { get; set; }
    }

    public class CompositePath
    {
        /// <summary>
        /// Renders passed steps, then waiting ones, as StepNum followed by the bracketed Status.
        /// Each step adds a trailing space, so steps 1 and 2 passed and step 3 waiting give "1[S]
        /// 2[S]  &gt;&gt; 3[S]", with a double space before the marker. Trim only drops the outer
        /// spaces, which leaves "&gt;&gt; 3[S]" when nothing has passed.
        /// </summary>
        public override string ToString()
        {
            string s = "";
            foreach (CompositeHostStep h in Passed)
                s += $"{h.StepNum}[{h.Status}] ";
            s += " >> ";
            foreach (CompositeHostStep h in Waited)
                s += $"{h.StepNum}[{h.Status}] ";
            return s.Trim();
        }

        //списокml пройденных блоков
        public List<CompositeHostStep> Passed { get; set; } = new List<CompositeHostStep>();

        //список mc блоков, ждущих выполнения
        public List<CompositeHostStep> Waited { get; set; } = new List<CompositeHostStep>();

    }


    public class TaskInfoResult
    {
        public int HostId { get; set; }
        public int HostStatus { get; set; }
        public TaskInfo TaskInfo { get; set; } = new TaskInfo();
    }

    public class TaskInfo
    {

        public int TaskID { get; set; }

        public double ExecutionTime { get; set; }

        public bool StartImmediately { get; set; }

        public bool Sample { get; set; }

        public ConsoleCommandType? CommandType { get; set; }

        public DateTime StartAt { get; set; }

        public DateTime? ReallyStartAt { get; set; }

        public double Percento { get; set; }

        public int HostCount { get; set; }

        public int TotalHostCount { get; set; }

        public int SuccessCount { get; set; }

        public int RunnedCount { get; set; }

        public int FaultyCount { get; set; }

        public int WarningsCount { get; set; }

        public int DelayedCount { get; set; }

        public int NoSendCount { get; set; }

        public int CancelledCount { get; set; }

        public int SheduledCount { get; set; }

        public int HopelessCount { get; set; }

        /// <summary>
        /// Finished outcomes are faulty, successful and with warnings; for example 2 + 5 + 1 gives
        /// 8.
        /// </summary>
        public int JustCompletedCount {  get { return FaultyCount + SuccessCount + WarningsCount; } }

        /// <summary>
        /// Runned minus scheduled; for example 10 - 3 gives 7.
        /// </summary>
        public int JustRunnedCount { get { return (RunnedCount - SheduledCount); } }

        public int BadCompletedCount {  get { return FaultyCount + CancelledCount + HopelessCount; } }

        public bool Sheduled { get; set; }

        public System.PlatformID PlatformID { get; set; } = PlatformID.Other;

        public bool HideInapplicable { get; set; }
        public bool HideGray { get; set; }

        /// <summary>
        /// Any positive CompositeId switches the reported state to the composite's status instead
        /// of the task's own RunState.
        /// </summary>
        public TaskRunState JustRunState { get { return (CompositeId > 0) ? CompositeStatus : RunState; } }


        public string Commandid { get; set; } = "";

        public string Parameters { get; set; } = "";

        public string Displayname { get; set; } = "";

        public string Comments { get; set; } = "";

        public string AdminName { get; set; } = "";

        public TaskRunState RunState { get; set; } = TaskRunState.NotUsed100;

        public TaskState CommandState { get; set; } = TaskState.NotUsed100;

        public int CompositeId { get; set; }

        public TaskRunState CompositeStatus {  get; set; } = TaskRunState.NotUsed100;

        public int CompositeStepNum { get; set; }

        public int CompositeStepCount { get; set; }

        public CompositeNextStepConditions NextStepConditions { get; set; } = new CompositeNextStepConditions();

        /// <summary>
        /// Prefixes the step position only for composite steps: step 2 of 5 named Backup gives
        /// "2/5: Backup". An empty or null display name is replaced by a fixed placeholder that
        /// still carries the prefix.
        /// </summary>
        public string GetTaskName()
        {
            string serv = "";
            if (CompositeStepNum > 0)
                serv = $"{CompositeStepNum}/{CompositeStepCount}: ";

            if (string.IsNullOrEmpty(Displayname))
                return serv + "Без имени...";
           
            return serv + Displayname;
        }

        /// <summary>
        /// Builds the shared SELECT whose first 27 columns, indexes 0 to 26, are exactly what
        /// ParseTaskInfo reads. auxFields lands after the host-count subquery, so it must start
        /// with a comma and adds columns past index 26. taskJoin and taskCondition are pasted
        /// verbatim after the LEFT OUTER JOIN, so a condition must carry its own WHERE. The left
        /// join keeps tasks without a task_runstate row, which gives NULLs in columns 20 to 25.
        /// </summary>
        public static string GetTaskInfoSelect(string auxFields = "", string taskCondition = "", string taskJoin = "")
        {

            return
$@"SELECT task.id, task.commandid, task.commandtype, task.immediately, task.sample,
                          task.startat as startTime, task.really_started as reallyStartTime,                                          
                          task.displayname, task.adminname, task.parameters, task.comments, 
                          task.command_state, task.state_count, task.percento, 
                          task.next_step_enable_status, task.next_step_enable_percento, 
                          task.next_step_time_offset, task.next_step_enabled, task.hide_inapplicable, task.hide_gray,
                          task_runstate.composite_id, task_runstate.composite_status, task_runstate.stepnum, task_runstate.stepcount,                         
                          task_runstate.runstate,            
                          task_runstate.platformID, 
                          (SELECT COUNT(id) as hostCount FROM task_result WHERE taskid = task.id) 
                          {auxFields}  
                          FROM task LEFT OUTER JOIN task_runstate ON task.id = task_runstate.taskid                                   
                          {taskJoin} {taskCondition}";
        }

        /// <summary>
        /// Maps one row from GetTaskInfoSelect by position. Any exception, such as a short array or
        /// a failed conversion, is logged and yields null instead of a partial object, so callers
        /// must check for null.
        /// </summary>
        public static TaskInfo ParseTaskInfo(object[] o)
        {
            TaskInfo task = new TaskInfo();

            try
            {

                task.TaskID = CommonFunc.DBInt(o[0], 0);
                task.Commandid = CommonFunc.DBString(o[1], "");

                int ct = CommonFunc.DBInt(o[2], 0);

                // A stored 0 means no command type, so it becomes null rather than a zero-valued
                // enum.
                task.CommandType = (ct != 0) ? (ConsoleCommandType?)ct : null;

                task.StartImmediately = CommonFunc.DBBool(o[3], false);
                task.Sample = CommonFunc.DBBool(o[4], false);
                // Unlike the other columns this one has no fallback, so a DBNull start time makes
                // Convert throw and the whole parse returns null.
                task.StartAt = Convert.ToDateTime(o[5]);
                task.ReallyStartAt = CommonFunc.DBDate(o[6], null);
                task.Displayname = CommonFunc.DBString(o[7], "");
                task.AdminName = CommonFunc.DBString(o[8], "");
                task.Parameters = CommonFunc.DBString(o[9], "");
                task.Comments = CommonFunc.DBString(o[10], "");
                task.CommandState = (TaskState)CommonFunc.DBInt(o[11], 0);

                // state_count is one array column holding per-outcome counters, which are unpacked
                // by position into the fields below.
                int[] i = CommonFunc.DBIntArray(o[12], 10);
                task.HostCount = CommonFunc.DBInt(i[0], 0);
                task.SuccessCount = CommonFunc.DBInt(i[1], 0);
                task.FaultyCount = CommonFunc.DBInt(i[2], 0);
                task.WarningsCount = CommonFunc.DBInt(i[3], 0);
                task.DelayedCount = CommonFunc.DBInt(i[4], 0);
                task.SheduledCount = CommonFunc.DBInt(i[5], 0);
                task.RunnedCount = CommonFunc.DBInt(i[7], 0);
                task.CancelledCount = CommonFunc.DBInt(i[8], 0);
                task.HopelessCount = CommonFunc.DBInt(i[9], 0);

                task.Percento = CommonFunc.DBDouble(o[13], 0);

                task.NextStepConditions.NextStepEnableStatus = CommonFunc.DBIntArray(o[14], 0);
                task.NextStepConditions.NextStepEnablePercento = CommonFunc.DBInt(o[15], 0);
                task.NextStepConditions.NextStepTimeOffset = CommonFunc.DBInt(o[16], 0);
                task.NextStepConditions.NextStepEnabled = CommonFunc.DBBool(o[17], false);

                task.HideInapplicable = CommonFunc.DBBool(o[18], false);
                task.HideGray = CommonFunc.DBBool(o[19], false);

                // With no task_runstate row these come back NULL and fall to 0, so JustRunState
                // then uses RunState.
                task.CompositeId = CommonFunc.DBInt(o[20], 0);
                task.CompositeStatus = (TaskRunState)CommonFunc.DBInt(o[21], 0);
                task.CompositeStepNum = CommonFunc.DBInt(o[22], 0);
                task.CompositeStepCount = CommonFunc.DBInt(o[23], 0);

                task.RunState = (TaskRunState)CommonFunc.DBInt(o[24], 0);
                // A NULL platform falls back to PlatformID.Other, matching the property default.
                task.PlatformID = (PlatformID)CommonFunc.DBInt(o[25], (int)PlatformID.Other);
                task.TotalHostCount = CommonFunc.DBInt(o[26], 0);
                // Column 26 counts all task_result rows for the task; subtracting the first
                // state_count counter gives NoSendCount, for example 12 - 9 = 3.
                task.NoSendCount = task.TotalHostCount - task.HostCount;

                return task;
            }
            catch (Exception ex)
            {
                CommonData.LogError("Welletec.GARVANEX.Common.TaskInfo.ParseTaskInfo", ex);
            }
            return null;
        }

    }
}
