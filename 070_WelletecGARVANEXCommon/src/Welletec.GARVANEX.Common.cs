/*
 * Reads composite (multi-step) task chains and per-host progress from a database through a query
 * delegate, and maps the rows into step, task and host objects. SetDBDataMethod must be called
 * first, because every CompositeInfo query checks the delegate and throws when it is unset.
 * GetCompositeTasks finds a chain's head, groups its steps, and loads each step's TaskInfoResult
 * through GetTaskInfoResult. That method builds its SQL with TaskInfo.GetTaskInfoSelect and maps
 * the row with TaskInfo.ParseTaskInfo by column position. CompositeUnit is a separate lock-guarded
 * helper that holds an activation flag and a one-shot timeout timer for one host and task pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Welletec.GARVANEX.Common
{
  public static class CompositeInfo
  {
    /// <summary>
    /// Shared query delegate for every method of this class; it stays null until SetDBDataMethod is
    /// called, and each query method checks it before use.
    /// </summary>
    private static GetDBData DBDataMethod;
    /// <summary>
    /// Only stores the delegate; the catch logs rather than rethrows, so callers never see an
    /// exception from this method.
    /// </summary>
    public static void SetDBDataMethod(GetDBData method)
    {
      try
      {
        DBDataMethod = method;
      }
      catch (Exception ex)
      {
        CommonData.LogError($"SetDBDataMethod error: {ex.Message}\n{ex.StackTrace}");
      }
    }
    /// <summary>
    /// Guard called at the start of each query method. When the delegate is unset it logs the
    /// current call stack with the caller's name, then throws, so no query runs without a data
    /// source. The true return value is never used by the callers.
    /// </summary>
    private static bool CheckupDataMethod(string method)
    {
      if (DBDataMethod == null)
      {
        var st = new System.Diagnostics.StackTrace(true);
        string stSt = "Стек трассировки:";
        foreach (System.Diagnostics.StackFrame sf in st.GetFrames())
          if (sf != null)
            stSt += $"Метод {sf.GetMethod()?.Name ?? "???"}, файл {sf.GetFileName()}:строка {sf.GetFileLineNumber()}";

        CommonData.LogErrorPlus($"!!! CompositeInfo.{method}: Не инициализирован DBDataMethod \n{stSt}");
        throw new Exception($"CompositeInfo.{method}: Не инициализирован DBDataMethod");
      }

      return true;
    }
    /// <summary>
    /// Returns the task ids of the chain that contains taskId, ordered by the database step column.
    /// If the query yields no rows it returns null, not an empty list; a null id cell becomes 0.
    /// </summary>
    public static List<int> GetCompositeChain(int taskId)
    {
      CheckupDataMethod("GetCompositeChain");

      string sel = $"SELECT id FROM composite_chain({taskId}) ORDER BY step";
      var data = DBDataMethod.Invoke(sel);
      if (data != null && data.Count() > 0)
      {
        var chain = new List<int>();
        foreach (var o in data)
          chain.Add(CommonFunc.DBInt(o[0], 0));
        return chain;
      }

      return null;
    }
    /// <summary>
    /// Only the first row of the ordered result is read, and the loop returns on its first pass.
    /// The result is null when the delegate returns null or no rows.
    /// </summary>
    public static int? GetCompositeHead(int taskId)
    {
      CheckupDataMethod("GetCompositeHead");

      string sel = $"SELECT head FROM composite_chain({taskId}) ORDER BY step";
      var data = DBDataMethod.Invoke(sel);
      if (data != null && data.Count() > 0)
        foreach (var o in data)
          return CommonFunc.DBInt(o[0], 0);

      return null;
    }
    /// <summary>
    /// Returns the first task built by GetCompositeTasks, which for a positive taskId holds at most
    /// the one chain whose head was found.
    /// </summary>
    public static CompositeTask GetCompositeTask(int taskId)
    {
      // Получить головную задачу
      var tasks = GetCompositeTasks(taskId);
      if (tasks != null && tasks.Count > 0)
        return tasks[0];
      return null;
    }
    /// <summary>
    /// With a positive taskId the query is limited to that task's chain, found through
    /// GetCompositeHead; if no head is found the method returns null before querying. With the
    /// default 0, it loads every chain whose composite_status is 2 or 3. Each result row is one
    /// composite_id holding an array of [taskid, status] pairs ordered by stepnum.
    /// </summary>
    public static List<CompositeTask> GetCompositeTasks(int taskId = 0)
    {
      CheckupDataMethod("GetCompositeTasks");

      string select = "";
      if (taskId > 0)
      {
        var headId = GetCompositeHead(taskId);
        if (headId == null)
          return null;

        // headId is a nullable int; interpolation writes its value, and the null case has already
        // returned.
        select = $"WHERE composite_id = {headId} ";
      }
      else
        select = $"WHERE (composite_status in (2, 3))";

      string sql = @"SELECT composite_id, array_agg(arr)
                            FROM
                               (SELECT composite_id, ARRAY[taskid, coalesce(composite_status,0)] as arr 
                                FROM composite " + select + @" ORDER BY composite_id, stepnum)  as data
                            GROUP BY composite_id";
      var data = DBDataMethod.Invoke(sql);
      if (data != null && data.Count() > 0)
      {
        var tasks = new List<CompositeTask>();
        foreach (var o in data)
        {
          var task = new CompositeTask();
          task.StartTaskId = CommonFunc.DBInt(o[0], 0);

          // Step numbers are assigned by position starting at 1, not read from the stepnum column.
          // Pairs of any length other than 2 are skipped. Example: pairs [[10,2],[11,0]] give
          // steps (10, 1) and (11, 2).
          var steps = CommonFunc.DBIntIntArray(o[1]);
          int stepNum = 0;
          // Заполним повременно, ибо если сервер временно не доступен, то весь метод плохо заполняется, лучше хоть что-то...
          foreach (var s in steps)
            if (s.Length == 2)
            {
              // The stored composite status is passed as the step's fallback RunState; it is used
              // only if GetTaskInfoResult below returns null.
              var taskStep = new CompositeTaskStep(s[0], ++stepNum, s[1]);
              taskStep.TaskInfoResult = GetTaskInfoResult(taskStep.TaskId, 0);
              task.Steps.Add(taskStep);
            }

          // A chain with no usable steps is dropped, so the method can return an empty list when
          // rows came back but none produced steps.
          if (task.Steps.Count > 0)
            tasks.Add(task);
        }
        return tasks;
      }

      return null;
    }
    /// <summary>
    /// Loads one task row. When hostId is positive, the query also joins task_result and filters to
    /// that host, adding host id and status as two extra trailing columns. Returns null when no row
    /// is found or when ParseTaskInfo fails.
    /// </summary>
    public static TaskInfoResult GetTaskInfoResult(int taskId, int hostId = 0)
    {
      CheckupDataMethod("GetTaskInfoResult");

      string auxFields = "";
      string taskCondition = $" WHERE task.id = {taskId} ";
      string taskJoin = "";
      if (hostId > 0)
      {
        auxFields = ", task_result.hostid, task_result.status ";
        taskCondition += $" AND task_result.hostid = {hostId} ";
        taskJoin = " LEFT OUTER JOIN task_result ON task.id = task_result.taskid ";
      }
      string select = TaskInfo.GetTaskInfoSelect(auxFields, taskCondition, taskJoin);
      var data = DBDataMethod.Invoke(select);
      if (data != null && data.Count > 0)
      {
        var o = data[0];
        var res = new TaskInfoResult();
        var info = TaskInfo.ParseTaskInfo(o);
        if (info != null)
        {
          res.TaskInfo = info;
          // ParseTaskInfo reads columns 0 to 25, so the two host columns sit at 26 and 27. A
          // length above 27 therefore means the host variant of the query was used.
          if (o.Length > 27)
          {
            res.HostId = CommonFunc.DBInt(o[26], 0);
            res.HostStatus = CommonFunc.DBInt(o[27], 0);
          }
          return res;
        }
      }
      return null;
    }
    /// <summary>
    /// Reads the task_result row for one host and task and returns only the first row. Returns null
    /// when there is none, and a null requestat cell is passed to DBDate with a null default.
    /// </summary>
    public static CompositeHostStep GetCompositeHostStep(int hostId, int taskId)
    {
      CheckupDataMethod("GetCompositeHostStep");

      string sql = $"SELECT taskid, status, requestat FROM task_result WHERE taskid = {taskId} AND hostid = {hostId}";
      var data = DBDataMethod.Invoke(sql);
      if (data != null && data.Count() > 0)
        foreach (var o in data)
          return new CompositeHostStep() { TaskId = CommonFunc.DBInt(o[0], 0), Status = (TaskCommandState)CommonFunc.DBInt(o[1], 0), StatusTime = CommonFunc.DBDate(o[2], null) };

      return null;
    }
    /// <summary>
    /// Builds the SQL for GetCompositeHost. Each result row is keyed by [hostid, composite_id] and
    /// carries two aggregated arrays of [taskid, stepnum, status, epoch seconds], split by status
    /// code. The first array holds statuses 0, 1, 2, 4, 5, 6, 7 and 9, plus the head task whatever
    /// its status. The second holds statuses -1, 100 and 3, excluding the head. A hostId of 0 drops
    /// the host filter, and a taskId of 0 leaves the composite table unfiltered.
    /// </summary>
    private static string GetCompositeHostSQL(int hostId = 0, int taskId = 0)
    {
      string addWhere = hostId == 0 ? "" : $"task_result.hostid = {hostId} AND ";

      // If the task is not part of any chain, whereChain matches no row and the query covers no
      // composite chain.
      string whereChain = "";
      if (taskId != 0)
      {
        var headId = GetCompositeHead(taskId);
        if (headId != null)
          whereChain = $"WHERE composite_id = {headId} ";
        else
          whereChain = "WHERE false ";
      }

      string sql = @$"WITH task_chain as (SELECT * FROM composite {whereChain}) 
                    
                     SELECT passed.composite_host, passed.passed, waited.waited
                     FROM 
                           (SELECT composite_host, array_agg(passed_arr) as passed 
                            FROM  
                              (SELECT ARRAY[task_result.hostid, task_chain.composite_id] composite_host, ARRAY[task_result.taskid, task_chain.stepnum, coalesce(task_result.status,0), coalesce(extract(epoch from requestat)::integer,0)] as passed_arr
                               FROM task_result INNER JOIN task_chain ON task_result.taskid = task_chain.taskid " +
                           $"WHERE {addWhere} (task_result.status in (0,1,2,4,5,6,7,9) OR task_result.taskid = task_chain.composite_id) " +
                           $"ORDER BY hostid, composite_id, task_chain.stepnum) as passed_data\n" +
                           @"GROUP BY passed_data.composite_host) as passed  
                                LEFT OUTER JOIN
                           (SELECT composite_host, array_agg(waited_arr) as waited
                            FROM
	                           (SELECT ARRAY[task_result.hostid, task_chain.composite_id] composite_host, ARRAY[task_result.taskid, task_chain.stepnum, coalesce(task_result.status,0), coalesce(extract(epoch from requestat)::integer,0)] as waited_arr
                                FROM task_result INNER JOIN task_chain ON task_result.taskid = task_chain.taskid " +
                           $"WHERE {addWhere} (task_result.status in (-1, 100, 3) AND task_result.taskid <> task_chain.composite_id) " +
                           @$"ORDER BY hostid, composite_id, task_chain.stepnum) as waited_data   
                            GROUP BY waited_data.composite_host) as waited  
                            ON passed.composite_host = waited.composite_host;";
      return sql;
    }
    /// <summary>
    /// Unlike the other queries, this returns an empty list, never null, when nothing matches. Each
    /// row becomes one CompositeHost with its passed and waited steps.
    /// </summary>
    public static List<CompositeHost> GetCompositeHost(int hostId = 0, int taskId = 0)
    {
      CheckupDataMethod("GetCompositeHost");

      var hosts = new List<CompositeHost>();
      string sql = GetCompositeHostSQL(hostId, taskId);
      var data = DBDataMethod.Invoke(sql);
      if (data != null && data.Count() > 0)
      {
        foreach (var o in data)
        {
          // The key array holds the host id first and the chain's composite_id second; the
          // composite_id is stored as StartTaskId.
          var h = CommonFunc.DBIntArray(o[0], 0);
          var host = new CompositeHost() { HostId = h[0], StartTaskId = h[1] };
          // The passed side comes from the outer side of the left join. The waited side can be
          // null when a host has no waiting steps, which is why both arrays are checked before the
          // loop.
          var passed = CommonFunc.DBIntIntArray(o[1]);
          if (passed is not null)
            foreach (var p in passed)
              if (p.Length == 4)
                host.Path.Passed.Add(new CompositeHostStep()
                {
                  TaskId = p[0],
                  StepNum = p[1],
                  Status = (TaskCommandState)p[2],
                  StatusTime = new DateTime(1970, 1, 1) + TimeSpan.FromSeconds(CommonFunc.DBInt(p[3], 0))
                });
          // The epoch-second values are added to an unspecified-kind base time, so 3600 becomes
          // the base plus one hour; 0, the SQL default for a null requestat, gives the base time
          // itself.
          var waited = CommonFunc.DBIntIntArray(o[2]);
          if (waited is not null)
            foreach (var w in waited)
              if (w.Length == 4)
                host.Path.Waited.Add(new CompositeHostStep()
                {
                  TaskId = w[0],
                  StepNum = w[1],
                  Status = (TaskCommandState)w[2],
                  StatusTime = new DateTime(1970, 1, 1) + TimeSpan.FromSeconds(CommonFunc.DBInt(w[3], 0))
                });
          hosts.Add(host);
        }
      }
      return hosts;
    }
  }
  /// <summary>
  /// One step of a chain. Most state flags read the attached TaskInfoResult and are false while it
  /// is null.
  /// </summary>
  public class CompositeTaskStep // Этап сложного задания
  {
    public TaskInfoResult TaskInfoResult { get; set; }
    public TaskInfo TaskInfo { get => TaskInfoResult?.TaskInfo; }
    /// <summary>
    /// Reloads the step's task row without a host filter, replacing TaskInfoResult; a failed load
    /// sets it to null, which sends RunState back to the stored fallback value.
    /// </summary>
    public void GetFromDB()
    {
      TaskInfoResult = CompositeInfo.GetTaskInfoResult(this.TaskId, 0);
    }
    public int TaskId { get; set; }
    public int StepNum { get; set; }
    /// <summary>
    /// Fallback state, returned by RunState only while no TaskInfoResult is attached.
    /// </summary>
    private TaskRunState runState = TaskRunState.Empty;
    /// <summary>
    /// Starts with the run-state name, and appends the percentage only for running or completed
    /// steps that are not hopeless. Errors take precedence over warnings in the suffix. Returns an
    /// empty string when there is no task info.
    /// </summary>
    public string RunInfo
    {
      get
      {

        if (TaskInfo != null)
        {
          string ss = TaskInfo.RunState.ToName();
          if (Runned || Completed)
          {
            if (!Hopeless)
            {
              ss += $"{TaskInfo.Percento} %";
              if (HasError)
                ss += " Есть ошибки!";
              else
              if (HasWarning)
                ss += " Есть предупреждения";
            }
          }
          return ss;
        }
        else
          return "";
      }
    }
    public string NextStepInfo 
    { get => $"Task {TaskId} № {StepNum}).Next_step_enabled: {TaskInfoResult?.TaskInfo.NextStepConditions.NextStepEnabled}"; }
    public bool HasError
    {
      get => TaskInfoResult != null && (TaskInfoResult.TaskInfo.FaultyCount > 0 || TaskInfoResult.TaskInfo.CancelledCount > 0);
    }
    public bool HasWarning
    {
      get => TaskInfoResult != null && TaskInfoResult.TaskInfo.WarningsCount > 0;
    }
    /// <summary>
    /// True when faulty plus cancelled hosts make up at least percento percent of HostCount, using
    /// integer division. Example: 2 faulty + 1 cancelled of 10 hosts gives 3*100/10 = 30, so
    /// percento 30 gives true and 31 gives false. The HostCount check keeps the division from ever
    /// seeing zero.
    /// </summary>
    public bool ManyError(int percento)
    {
      return TaskInfoResult !=null &&
        (TaskInfoResult.TaskInfo.FaultyCount + TaskInfoResult.TaskInfo.CancelledCount) > 0 &&
         TaskInfoResult.TaskInfo.HostCount > 0 &&
        !(((TaskInfoResult.TaskInfo.FaultyCount + TaskInfoResult.TaskInfo.CancelledCount) * 100 / TaskInfoResult.TaskInfo.HostCount) < percento);
    }
    public bool Runned { get => TaskInfoResult != null && TaskInfoResult.TaskInfo.RunState.Runned(); }
    public bool Stopped { get => TaskInfoResult != null && TaskInfoResult.TaskInfo.RunState.Stopped(); }
    public bool Suspended { get => TaskInfoResult != null && TaskInfoResult.TaskInfo.RunState.Suspended(); }
    public bool Completed { get => TaskInfoResult != null && TaskInfoResult.TaskInfo.RunState.Completed(); }
    public bool Sheduled { get => TaskInfoResult != null && TaskInfoResult.TaskInfo.RunState.Sheduled(); }
    public bool SuccessCompleted { get => TaskInfoResult != null && (TaskInfoResult.TaskInfo.RunState.Completed() && (TaskInfoResult.TaskInfo.FaultyCount == 0 && TaskInfoResult.TaskInfo.CancelledCount == 0)); }
    public bool NoStarted { get => TaskInfoResult != null && TaskInfoResult.TaskInfo.RunState.NoStarted(); }
    /// <summary>
    /// Started is the negation of NoStarted only when a result is attached; with none, both Started
    /// and NoStarted are false.
    /// </summary>
    public bool Started { get => TaskInfoResult != null && !TaskInfoResult.TaskInfo.RunState.NoStarted(); }
    public bool Hopeless { get => TaskInfoResult != null && TaskInfoResult.TaskInfo.RunState.Hopeless(); }

    /// <summary>
    /// The getter prefers the loaded task's RunState, while the setter always writes the fallback
    /// field, so a set value is hidden once a result is attached.
    /// </summary>
    public TaskRunState RunState
    { get => TaskInfoResult == null ? runState : TaskInfoResult.TaskInfo.RunState; set => this.runState = value; }

    public CompositeTaskStep() { }
    public CompositeTaskStep(int taskId, int stepNum)
    {
      TaskId = taskId;
      StepNum = stepNum;
    }
    public CompositeTaskStep(int taskId, int stepNum, int runState)
    {
      TaskId = taskId;
      StepNum = stepNum;
      RunState = (TaskRunState)runState;
    }
  }
  /// <summary>
  /// Settings that gate the next step of a chain, loaded from columns 13 to 16 of the task query.
  /// </summary>
  public class CompositeNextStepConditions // Условие старта следующего задания
  {
    public int[] NextStepEnableStatus { get; set; } = new int[] { };
    public int NextStepEnablePercento { get; set; }
    public int NextStepTimeOffset { get; set; }
    public bool NextStepEnabled { get; set; }
    /// <summary>
    /// The status array goes through CommonFunc.Copy rather than being assigned, while the scalar
    /// fields are copied directly.
    /// </summary>
    public CompositeNextStepConditions Copy()
    {
      var res = new CompositeNextStepConditions();
      res.NextStepEnabled = NextStepEnabled;
      res.NextStepEnablePercento = NextStepEnablePercento;
      res.NextStepTimeOffset = NextStepTimeOffset;
      res.NextStepEnableStatus = CommonFunc.Copy<int>(this.NextStepEnableStatus);

      return res;
    }
  }
  /// <summary>
  /// A chain of steps whose first element is treated as the head. The chain-wide status is read
  /// from the head's task info.
  /// </summary>
  public class CompositeTask // Сложное задание
  {
    public static int MaxStepCount => 20;
    /// <summary>
    /// Steps can be added only while the chain's status is not started and it has fewer than 20
    /// steps.
    /// </summary>
    public bool AddEnabled { get => CompositeStatus.NoStarted() && Steps.Count < MaxStepCount; }
    public int StartTaskId { get; set; }
    public List<CompositeTaskStep> Steps { get; set; } = new List<CompositeTaskStep>();
    public List<string> ValidateErrors { get; set; } = new List<string> { };
    public bool Validated { get => ValidateErrors.Count == 0; }
    public string ValidateMessage { get => string.Join('\n', ValidateErrors); }
    public TaskRunState CompositeStatus { get => Head?.TaskInfoResult?.TaskInfo.CompositeStatus ?? TaskRunState.Empty; }
    public CompositeTaskStep Head
    {
      get => Steps == null ? null : (Steps.Count == 0 ? null : Steps.ElementAt(0));
    }
    /// <summary>
    /// Builds a multi-line summary. The start time, admin and host count come from the step
    /// numbered 1, and steps without loaded task info are left out of the lines but still counted.
    /// </summary>
    public string Info()
    {
      string ss = $"{Steps.Count()} этапов, ";
      foreach (var st in Steps)
        if (st.TaskInfo != null)
        {
          if (st.StepNum == 1)
            ss += $" cтарт {st.TaskInfo.StartAt:g} ©{st.TaskInfo.AdminName} ({st.TaskInfo.HostCount} ПК)";
          ss += $"\nЭтап {st.StepNum}: TaskId {st.TaskId} {st.TaskInfo.CommandType.ToName()} {CommonFunc.Left(st.TaskInfo.Displayname, 15, true)} ";
        }
      return ss;
    }
    /// <summary>
    /// Returns the step after the first one matching taskId; null when taskId is absent or matches
    /// the last step.
    /// </summary>
    public CompositeTaskStep NextStep(int taskId)
    {
      var prev = false;
      foreach (var td in Steps)
      {
        if (prev)
          return td;
        if (td.TaskId == taskId)
          prev = true;
      }
      return null;
    }
    public CompositeTaskStep GetStepByNum(int stepNum)
    {
      return Steps.Find(step => step.StepNum == stepNum);
    }
    public CompositeTaskStep GetStep(int taskId)
    {
      return Steps.Find(step => step.TaskId == taskId);
    }
    /// <summary>
    /// Returns the step before the first one matching taskId; null both for the first step and when
    /// taskId is absent.
    /// </summary>
    public CompositeTaskStep PrevStep(int taskId)
    {
      CompositeTaskStep prevStep = null;
      foreach (var td in Steps)
      {
        if (td.TaskId == taskId)
          return prevStep;
        prevStep = td;
      }
      return null;
    }
  }
  // Maintaining of composite task runstate and it's status 
  public class CompositeUnit : IDisposable // Блок управления задания логикой работы сложного задания
  {
    private Timer _timer;
    private volatile bool _isActive;
    private volatile bool _timeOff;
    private bool _disposed = false;

    public EventHandler TimerNotify { get; set; }
    public int HostId { get; }
    public int TaskId { get; }

    public bool TimerIsSet { get => _timer != null; }
    public bool TimeOff { get => _timeOff; }
    public bool IsActive { get => _isActive; }

    public readonly object locker = new object();

    public CompositeUnit(int hostId, int taskId)
    {
      HostId = hostId; TaskId = taskId;
    }
    public override string ToString()
    {
      return $"TaskId {TaskId} HostId {HostId}";
    }
    /// <summary>
    /// Only the caller that finds the unit inactive gets true; later callers get false until
    /// Deactivate clears the flag.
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
      lock (locker)
      {
        _isActive = false;
      }
    }
    /// <summary>
    /// Starts a one-shot timer of seconds*1000 milliseconds. The call does nothing if the timeout
    /// has already fired, a timer is running, or the unit is disposed. Because _timeOff is never
    /// reset, a unit can time out only once.
    /// </summary>
    public void SetTimer(int seconds)
    {
      lock (locker)
      {
        if (_timeOff || TimerIsSet || _disposed)
          return;

        _timer = new Timer(seconds * 1000);
        _timer.Elapsed += OnTimerElapsed;
        // AutoReset false makes the timer fire a single time.
        _timer.AutoReset = false;
        _timer.Start();
      }
    }
    /// <summary>
    /// Runs on a timer thread. TimeOff is set before TimerNotify is raised, so the handler sees the
    /// timeout state. The handler runs while locker is held, so it can re-enter the unit's locked
    /// methods on the same thread. Clearing _timer afterwards makes TimerIsSet false again.
    /// </summary>
    private void OnTimerElapsed(object sender, ElapsedEventArgs e)
    {
      lock (locker)
      {
        _timeOff = true;
        TimerNotify?.Invoke(this, EventArgs.Empty);
        _timer?.Dispose();
        _timer = null;
      }
    }
    /// <summary>
    /// Marks the unit disposed so SetTimer ignores later calls, and releases any pending timer;
    /// repeated calls return at once.
    /// </summary>
    public void Dispose()
    {
      lock (locker)
      {
        if (_disposed)
          return;

        _disposed = true;

        _timer?.Dispose();
        _timer = null;
      }
    }
  }
  /// <summary>
  /// One host's progress through one chain: StartTaskId holds the chain's composite_id, and Path
  /// splits its steps into passed and waited.
  /// </summary>
  public class CompositeHost
  {
    public override string ToString()
    {
      return $"(Head {StartTaskId} HostId {HostId} Path {Path})";
    }
    public int HostId { get; set; }
    public int StartTaskId { get; set; }
    public CompositePath Path { get; set; } = new CompositePath();
    public CompositeHost() { }
  }
  public class CompositeHostStep
  {
    public int TaskId { get; set; }
    public int StepNum { get; set; }
    public TaskCommandState Status { get; set; }
    public DateTime? StatusTime { get; set; }
    public CompositeHostStep() { }
  }
  /// <summary>
  /// ToString prints passed steps, then " &gt;&gt; ", then waited steps, each as stepnum[status];
  /// Trim removes the trailing space.
  /// </summary>
  public class CompositePath
  {
    public override string ToString()
    {
      string ss = "";
      foreach (var ph in Passed)
        ss += $"{ph.StepNum}[{ph.Status}] ";
      ss += " >> ";
      foreach (var ph in Waited)
        ss += $"{ph.StepNum}[{ph.Status}] ";
      return ss.Trim();
    }
    public List<CompositeHostStep> Passed { get; set; } = new List<CompositeHostStep>();
    public List<CompositeHostStep> Waited { get; set; } = new List<CompositeHostStep>();
    public CompositePath() { }
  }
  /// <summary>
  /// A task row, plus host id and host status, which are filled only when the query was made for a
  /// specific host.
  /// </summary>
  public class TaskInfoResult
  {
    public int HostId { get; set; }
    public int HostStatus { get; set; }
    public TaskInfo TaskInfo { get; set; } = new TaskInfo();
    public TaskInfoResult() { }
  }
  public class TaskInfo // Основная информация о задании
  {
    public PlatformID PlatformID { get; set; } = PlatformID.Other;
    public string Commandid { get; set; } = "";
    public string Parameters { get; set; } = "";
    public string Displayname { get; set; } = "";
    public string Comments { get; set; } = "";
    public string AdminName { get; set; } = "";
    public int TaskID { get; set; }
    public double ExecutionTime { get; set; }
    public bool StartImmediately { get; set; }
    public bool Sample { get; set; }
    public ConsoleCommandType? CommandType { get; set; }
    public TaskState CommandState { get; set; } = TaskState.Empty;
    public TaskRunState RunState { get; set; } = TaskRunState.Empty;
    public TaskRunState CompositeStatus { get; set; } = TaskRunState.Empty;
    public DateTime StartAt { get; set; }
    public DateTime? ReallyStartAt { get; set; }
    public double Percento { get; set; }
    public CompositeNextStepConditions NextStepConditions { get; set; } = new CompositeNextStepConditions();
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
    /// Derived counts. For example, 3 faulty, 5 success and 2 warnings give JustCompletedCount 10,
    /// and 8 runned with 3 scheduled give JustRunnedCount 5.
    /// </summary>
    public int JustCompletedCount { get => FaultyCount + SuccessCount + WarningsCount; }
    public int JustRunnedCount { get => RunnedCount - SheduledCount; }
    public int BadCompletedCount { get => FaultyCount + CancelledCount + HopelessCount; }
    public bool Sheduled { get; set; }
    public bool HideInapplicable { get; set; }
    public bool HideGray { get; set; }
    /// <summary>
    /// Tasks that belong to a chain report the chain's status instead of their own run state.
    /// </summary>
    public TaskRunState JustRunState { get { return CompositeId > 0 ? CompositeStatus : RunState; } }
    public int CompositeId { get; set; }
    public int CompositeStepNum { get; set; }
    public int CompositeStepCount { get; set; }
    /// <summary>
    /// Prefixes the step position for chain members. For example, step 2 of 5 with an empty display
    /// name returns "2/5: " followed by the unnamed placeholder.
    /// </summary>
    public string GetTaskName()
    {
      string ss = "";
      if (this.CompositeStepNum > 0)
        ss = $"{CompositeStepNum}/{CompositeStepCount}: ";
      if (string.IsNullOrEmpty(Displayname))
        return ss + "Без имени...";
      return ss + Displayname;
    }
    public string GetCommandTypeName()
    {
      return CommandType == null ? "??" : ((ConsoleCommandTypeShortInfo)CommandType).ToName();
    }
    /// <summary>
    /// The column order here must match the positional reads in ParseTaskInfo. auxFields adds
    /// trailing columns, and taskJoin and taskCondition are inserted after the task_runstate join.
    /// When platformID is null, the CASE takes it from the commandtype range: 4 to 14 gives 4, 15
    /// to 22 gives 2, and any other value gives null.
    /// </summary>
    public static string GetTaskInfoSelect(string auxFields = "", string taskCondition = "", string taskJoin = "")
    {
      return @$"SELECT task.id, task.commandid, task.commandtype, task.immediately, task.sample,
                          task.startat as startTime,                                          
                          task.displayname, task.adminname, task.parameters, task.comments, 
                          task.command_state, task.state_count, task.percento, 
                          task.next_step_enable_status, task.next_step_enable_percento, 
                          task.next_step_time_offset, task.next_step_enabled, task.hide_inapplicable, task.hide_gray,
                          task_runstate.composite_id, task_runstate.composite_status, task_runstate.stepnum, task_runstate.stepcount,                         
                          task_runstate.runstate,            
                          CASE WHEN task.platformID is null THEN 
                               CASE WHEN task.commandtype BETWEEN 4 AND 14 THEN 4   
                               WHEN task.commandtype BETWEEN 15 AND 22 THEN 2 
                               ELSE null END 
                          ELSE task.platformID END as platformID, 
                          (SELECT COUNT(id) as hostCount FROM task_result WHERE taskid = task.id) 
                          {auxFields}  
                          FROM task LEFT OUTER JOIN task_runstate ON task.id = task_runstate.taskid                                   
                          {taskJoin} {taskCondition}";
    }
    /// <summary>
    /// Maps one row by column index. Any exception, such as a too-short row or an unconvertible
    /// start time, is logged and turns into a null result instead of propagating.
    /// </summary>
    public static TaskInfo ParseTaskInfo(object[] o)
    {
      var ti = new TaskInfo();
      try
      {
        ti.TaskID = CommonFunc.DBInt(o[0], 0);                            // task.taskID
        ti.Commandid = CommonFunc.DBString(o[1], "");                     // task.commandID
        int commType = CommonFunc.DBInt(o[2], 0);
        // A stored command type of 0 is treated as no command type.
        ti.CommandType = commType == 0 ? null : (ConsoleCommandType)commType;
        ti.StartImmediately = CommonFunc.DBBool(o[3], false);
        ti.Sample = CommonFunc.DBBool(o[4], false);
        ti.StartAt = Convert.ToDateTime(o[5]);
        ti.Displayname = CommonFunc.DBString(o[6], "");
        ti.AdminName = CommonFunc.DBString(o[7], "");
        ti.Parameters = CommonFunc.DBString(o[8], "");
        ti.Comments = CommonFunc.DBString(o[9], "");
        ti.CommandState = (TaskState)CommonFunc.DBInt(o[10], 0);
        // The state-count array is read with 10 as the second argument; index 0 is the host count
        // and indexes 1 to 9 are individual counters, with index 6 not read.
        var cntArray = CommonFunc.DBIntArray(o[11], 10);
        ti.HostCount = CommonFunc.DBInt(cntArray[0], 0);
        ti.SuccessCount = CommonFunc.DBInt(cntArray[1], 0);
        ti.FaultyCount = CommonFunc.DBInt(cntArray[2], 0);
        ti.WarningsCount = CommonFunc.DBInt(cntArray[3], 0);
        ti.DelayedCount = CommonFunc.DBInt(cntArray[4], 0);
        ti.SheduledCount = CommonFunc.DBInt(cntArray[5], 0);
        ti.RunnedCount = CommonFunc.DBInt(cntArray[7], 0);
        ti.CancelledCount = CommonFunc.DBInt(cntArray[8], 0);
        ti.HopelessCount = CommonFunc.DBInt(cntArray[9], 0);
        ti.Percento = CommonFunc.DBDouble(o[12], 0);
        ti.NextStepConditions.NextStepEnableStatus = CommonFunc.DBIntArray(o[13], 0);
        ti.NextStepConditions.NextStepEnablePercento = CommonFunc.DBInt(o[14], 0);
        ti.NextStepConditions.NextStepTimeOffset = CommonFunc.DBInt(o[15], 0);
        ti.NextStepConditions.NextStepEnabled = CommonFunc.DBBool(o[16], false);
        ti.HideInapplicable = CommonFunc.DBBool(o[17], false);
        ti.HideGray = CommonFunc.DBBool(o[18], false);
        ti.CompositeId = CommonFunc.DBInt(o[19], 0);
        ti.CompositeStatus = (TaskRunState)CommonFunc.DBInt(o[20], 0);
        ti.CompositeStepNum = CommonFunc.DBInt(o[21], 0);
        ti.CompositeStepCount = CommonFunc.DBInt(o[22], 0);
        ti.RunState = (TaskRunState)CommonFunc.DBInt(o[23], 0);
        // A null platform cell falls back to PlatformID.Other.
        ti.PlatformID = (PlatformID)CommonFunc.DBInt(o[24], (int)PlatformID.Other);
        // Column 25 is the subquery count of task_result rows for the task.
        ti.TotalHostCount = CommonFunc.DBInt(o[25], 0);
        return ti;
      }
      catch (Exception ex)
      {
        CommonData.LogError("Welletec.GARVANEX.Common.TaskInfo.ParseTaskInfo", ex);
      }
      return null;
    }
  }
}
