/*
 * Reads composite (multi-step) task chains from PostgreSQL and models them in memory. The static
 * CompositeInfo needs SetPGEngine first: every public query method checks the stored engine and
 * throws if it is missing. The query methods run SQL on the caller's ConnectionResult, except that
 * GetCompositeTask can open its own. GetCompositeTasks resolves a task to its chain head through
 * the composite_chain function, aggregates composite rows into one CompositeTask per composite_id,
 * and loads each step's details through GetTaskInfoResult. CompositeTaskStep derives state flags
 * and display text from those details, CompositeTask navigates steps by list position, and
 * GetCompositeHost splits each host's task_result rows into passed and waiting steps.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Статические методы для работы с составными заданиями
    /// </summary>
    public static class CompositeInfo
    {
        /// <summary>
        /// Shared by every caller in the process and null until SetPGEngine runs. GetDBData's
        /// null-conditional call would then yield null, but the public methods throw earlier
        /// through CheckupPgEngine.
        /// </summary>
        private static PGSQLEngine pgEngine { get; set; }
        /// <summary>
        /// Replaces the engine used by all static methods; it must run before any query method, or
        /// they throw.
        /// </summary>
        public static void SetPGEngine(PGSQLEngine _pgEngine, string source)
        {
            try
            {
                pgEngine = _pgEngine;
            }
            catch (Exception ex)
            {
                CommonData.LogError("SetDBDataMethod error: " + ex.Message+ "\n"+ ex.StackTrace);
            }
        }
        /// <summary>
        /// Every composite query goes through here on the caller's connection; con is dereferenced,
        /// so a null con throws here.
        /// </summary>
        private static List<object[]> GetDBData(string SQL, ConnectionResult con)
        {
            return pgEngine?.GetDBData(SQL, con.Connection, null, 300, "composite");
        }
        /// <summary>
        /// Checks only that an engine is set. Before throwing, it logs every frame of the current
        /// stack, so the log shows which call path arrived before initialisation. Otherwise it
        /// returns true.
        /// </summary>
        private static bool CheckupPgEngine(string method)
        {
            if (pgEngine == null)
            {
                string stackLines = "Стек трассировки:";
                var stackTrace = new System.Diagnostics.StackTrace(true);
                foreach (var frame in stackTrace.GetFrames())
                {
                    if (frame != null)
                        stackLines += $"Метод {frame.GetMethod()?.Name ?? "???"}, файл {frame.GetFileName()}:строка {frame.GetFileLineNumber()}";
                }
                CommonData.LogErrorPlus($"!!! CompositeInfo.{method}: Не инициализирован pgEngine \n" + stackLines);
                throw new Exception($"CompositeInfo.{method}: Не инициализирован pgEngine");
            }
            return true;
        }
        /// <summary>
        /// Возврат цепочки составного задания
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public static List<int> GetCompositeChain(int taskId, ConnectionResult con)
        {
            CheckupPgEngine("GetCompositeChain");
            // Returns task ids in the step order given by composite_chain, or null rather than an
            // empty list when the function yields no rows.
            var dbdata = GetDBData($"SELECT id FROM composite_chain({taskId}) ORDER BY step", con);
            if (dbdata != null && dbdata.Count() > 0)
            {
                var result = new List<int>();
                foreach (var db in dbdata)
                {
                    result.Add(CommonFunc.DBInt(db[0]));
                }
                return result;
            }
            return null;
        }
        /// <summary>
        ///  Возврат head (id первого задания) составного задания
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public static int? GetCompositeHead(int taskId, ConnectionResult con)
        {
            CheckupPgEngine("GetCompositeHead");
            // Only the first row by step is used, because the loop returns on its first pass; null
            // means composite_chain returned no rows for this task.
            var dbdata = GetDBData($"SELECT head FROM composite_chain({taskId}) ORDER BY step", con);
            if (dbdata != null && dbdata.Count() > 0)
            {
                foreach (var db in dbdata)
                {
                    return CommonFunc.DBInt(db[0]);
                }
            }
            return null;
        }
        /// <summary>
        /// Возврат описания составного задания
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public static CompositeTask? GetCompositeTask(int taskId, ConnectionResult con = null)
        {
            CheckupPgEngine("GetCompositeTask");
            List<CompositeTask>? data = null;
            // With no connection given, one is taken from the engine for this call only and
            // disposed by the using block; otherwise the caller's connection is reused.
            if (con == null)
            {
                using (var c = pgEngine.GetConnection("GetCompositeTask", null, 60, ""))
                {
                    data = GetCompositeTasks(c, taskId);
                }
            }
            else
                data = GetCompositeTasks(con, taskId);
            // GetCompositeTasks with a positive taskId filters on a single composite_id and groups
            // by it, so at most one CompositeTask can come back.
            if (data != null && data.Count > 0)
            {
                return data[0];
            }
            return null;
        }
        /// <summary>
        /// Возврат описания составных цепочек текущих алгоритмов
        /// </summary>
        /// <returns></returns>
        public static List<CompositeTask>? GetCompositeTasks(ConnectionResult con, int taskId = 0)
        {
            CheckupPgEngine("GetCompositeTasks");
            string where = "";
            // A positive taskId is first mapped to its chain head, and null is returned if it has
            // none. With 0 or a negative id, only composite rows whose composite_status is 2 or 3
            // are read.
            if (taskId > 0)
            {
                var head = GetCompositeHead(taskId, con);
                if (head == null)
                    return null;
                where = $"WHERE composite_id = {head} ";
            }
            else
                where = "WHERE (composite_status in (2, 3))";
            // Each composite row becomes a pair [taskid, status], with a missing status read as 0.
            // The inner ORDER BY puts the pairs in stepnum order before array_agg collects one
            // array per composite_id. For example, rows (task 7, step 1, status 2) and (task 9,
            // step 2, status 3) under composite 7 give {{7,2},{9,3}}.
            var dbdata = GetDBData(@$"SELECT composite_id, array_agg(arr)
                            FROM
                               (SELECT composite_id, ARRAY[taskid, coalesce(composite_status,0)] as arr 
                                FROM composite {where} ORDER BY composite_id, stepnum)  as data
                            GROUP BY composite_id", con);
            if (dbdata != null && dbdata.Count() > 0)
            {
                var result = new List<CompositeTask>();               
                foreach (var db in dbdata)
                {                    
                    CompositeTask compositeTask = new CompositeTask();
                    compositeTask.StartTaskId = CommonFunc.DBInt(db[0]);
                    int[][] compositeTasks = CommonFunc.DBIntIntArray(db[1]);
                    int j = 0;
                    // Step numbers are reassigned 1, 2, 3 from position in the array, not read
                    // from stepnum; pairs whose length is not 2 are skipped without using up a
                    // number.
                    foreach (var c in compositeTasks)
                    {
                        if (c.Length == 2)
                        {
                            var step = new CompositeTaskStep(c[0], ++j, c[1]);
                            // One extra query per step on the same connection. If it returns null,
                            // the step keeps the status from the composite row as its fallback
                            // RunState.
                            step.TaskInfoResult = GetTaskInfoResult(con, step.TaskId);
                            compositeTask.Steps.Add(step);
                        }
                    }
                    // A chain with no usable pairs is dropped; if every chain is dropped, an empty
                    // list, not null, is returned.
                    if (compositeTask.Steps.Count > 0)
                        result.Add(compositeTask);
                }
                return result;
            }
            return null;
        }
        public static TaskInfoResult? GetTaskInfoResult(ConnectionResult con, int taskId, int hostId = 0)
        {
            CheckupPgEngine("GetTaskInfoResult");
            string fieldSQL = "";
            string whereSQL = $" WHERE task.id = {taskId} ";
            string joinSQL = "";
            // With hostId > 0, the task_result row for that host is joined and its hostid and
            // status are appended as extra columns; otherwise only the task's own columns are
            // selected.
            if (hostId > 0)
            {
                fieldSQL = ", task_result.hostid, task_result.status ";
                whereSQL += $" AND task_result.hostid = {hostId} ";
                joinSQL = " LEFT OUTER JOIN task_result ON task.id = task_result.taskid ";
            }
            var dbdata = GetDBData(TaskInfo.GetTaskInfoSelect(
                        fieldSQL: fieldSQL, whereSQL: whereSQL, joinSQL: joinSQL), con);          
            if (dbdata != null && dbdata.Count > 0)
            {
                // Only the first row is parsed; a row that ParseTaskInfo cannot turn into a
                // TaskInfo gives null.
                object[] db = dbdata[0];
                var taskInfoResult = new TaskInfoResult();
                var taskInfo = TaskInfo.ParseTaskInfo(db);
                if (taskInfo != null)
                {
                    taskInfoResult.TaskInfo = taskInfo;
                    // HostId and HostStatus are read from indexes 26 and 27 only when the row has
                    // at least 28 columns; shorter rows leave them at their defaults.
                    if (db.Length > 27)
                    {
                        taskInfoResult.HostId = CommonFunc.DBInt(db[26]);
                        taskInfoResult.HostStatus = CommonFunc.DBInt(db[27]);
                    }
                    return taskInfoResult;
                }
            }
            return null;
        }
        /// <summary>
        /// Возврат описания этап выполнения составного задания 
        /// </summary>
        /// <param name="hostId"></param>
        /// <param name="taskId"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public static CompositeHostStep? GetCompositeHostStep(int hostId, int taskId, ConnectionResult con)
        {
            CheckupPgEngine("GetCompositeHostStep");
            // Returns the first task_result row for this task and host, with its integer status
            // cast to TaskCommandState; StepNum is left unset, and null means no row exists.
            var dbdata = GetDBData($"SELECT taskid, status, requestat FROM task_result WHERE taskid = {taskId} AND hostid = {hostId}", con);
            if (dbdata != null && dbdata.Count() > 0)
            {
                foreach (var db in dbdata)
                {
                    return new CompositeHostStep
                    {
                        TaskId = CommonFunc.DBInt(db[0]),
                        Status = (TaskCommandState)CommonFunc.DBInt(db[1]),
                        StatusTime = CommonFunc.DBDate(db[2])
                    };
                }
            }
            return null;
        }
        private static string GetCompositeHostSQL(int hostId = 0, int taskId = 0, ConnectionResult? con = null)
        {
            // A zero hostId or taskId means no filter on that value; a taskId whose head is not
            // found matches no chain, so no composite is returned.
            string hostIdWhere = hostId == 0 ? "" : $"task_result.hostid = {hostId} AND ";
            string compositeIdWhere = "";
            if (taskId != 0)
            {
                var compositeId = CompositeInfo.GetCompositeHead(taskId, con);
                if (compositeId != null)
                    compositeIdWhere = $"WHERE composite_id = {compositeId} ";
                else
                    compositeIdWhere = "WHERE false ";
            }
            // Both halves join task_result to the chain and key each row by [hostid,
            // composite_id]. Passed takes statuses 0, 1, 2, 4, 5, 6, 7 and 9, plus the head task's
            // own row in any status. Waited takes statuses -1, 100 and 3 except the head. A row
            // with status 8 lands in neither. Each step becomes [taskid, stepnum, status, request
            // time in Unix seconds], with 0 for a missing status or time. The LEFT JOIN keeps
            // hosts with no waiting steps, with waited NULL, but a host with no passed rows does
            // not appear at all.
            var SQL = $@"WITH task_chain as (SELECT * FROM composite {compositeIdWhere})                     
                     SELECT passed.composite_host, passed.passed, waited.waited
                     FROM 
                           (SELECT composite_host, array_agg(passed_arr) as passed 
                            FROM  
                              (SELECT ARRAY[task_result.hostid, task_chain.composite_id] composite_host, ARRAY[task_result.taskid, task_chain.stepnum, coalesce(task_result.status,0), coalesce(extract(epoch from requestat)::integer,0)] as passed_arr
                               FROM task_result INNER JOIN task_chain ON task_result.taskid = task_chain.taskid " +
                               $"WHERE {hostIdWhere} (task_result.status in (0,1,2,4,5,6,7,9) OR task_result.taskid = task_chain.composite_id) " +
                               @"ORDER BY hostid, composite_id, task_chain.stepnum) as passed_data
                            GROUP BY passed_data.composite_host) as passed  
                                LEFT OUTER JOIN
                           (SELECT composite_host, array_agg(waited_arr) as waited
                            FROM
	                           (SELECT ARRAY[task_result.hostid, task_chain.composite_id] composite_host, ARRAY[task_result.taskid, task_chain.stepnum, coalesce(task_result.status,0), coalesce(extract(epoch from requestat)::integer,0)] as waited_arr
                                FROM task_result INNER JOIN task_chain ON task_result.taskid = task_chain.taskid " +
                               $"WHERE {hostIdWhere} (task_result.status in (-1, 100, 3) AND task_result.taskid <> task_chain.composite_id) " +
                               @" ORDER BY hostid, composite_id, task_chain.stepnum) as waited_data   
                            GROUP BY waited_data.composite_host) as waited  
                            ON passed.composite_host = waited.composite_host;";
            return SQL;
        }
        /// <summary>
        /// Возврат информации о текущем состоянии выполнения  составного задания для одного или всех хостов
        /// </summary>
        /// <param name="hostId"></param>
        /// <param name="taskId"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public static List<CompositeHost> GetCompositeHost(ConnectionResult con, int hostId = 0, int taskId = 0)
        {
            CheckupPgEngine("GetCompositeHost");
            // Returns a list in every case, empty when nothing matches; each result row becomes
            // one CompositeHost for a host and chain pair.
            var Result = new List<CompositeHost>();
            var dbdata = GetDBData(GetCompositeHostSQL(hostId, taskId, con), con);
            if (dbdata != null && dbdata.Count() > 0)
            {
                foreach (var db in dbdata)
                {
                    // db[0] is the [hostid, composite_id] pair built in the SQL, so index 0 is the
                    // host and index 1 the head task id.
                    var compositeHost = CommonFunc.DBIntArray(db[0]);
                    CompositeHost composite = new CompositeHost { HostId = compositeHost[0], StartTaskId = compositeHost[1] };
                    var passed = CommonFunc.DBIntIntArray(db[1]);
                    if (passed != null)
                    {
                        foreach (var p in passed)
                        {
                            // Entries that are not four long are skipped. Epoch seconds are added
                            // to 1970-01-01 with an unspecified DateTimeKind, so 86400 gives
                            // 1970-01-02 00:00 and a missing time, stored as 0, gives 1970-01-01.
                            if (p.Length == 4)
                            {
                                composite.Path.Passed.Add(new CompositeHostStep
                                {
                                    TaskId = p[0],
                                    StepNum = p[1],
                                    Status = (TaskCommandState)p[2],
                                    StatusTime = new DateTime(1970, 1, 1) + TimeSpan.FromSeconds(CommonFunc.DBInt(p[3]))
                                });
                            }
                        }
                    }
                    var waited = CommonFunc.DBIntIntArray(db[2]);
                    // Checked for null just like passed, since the LEFT JOIN leaves waited NULL
                    // for hosts with no waiting steps.
                    if (waited != null)
                    {
                        foreach (var w in waited)
                        {
                            if (w.Length == 4)
                            {
                                composite.Path.Waited.Add(new CompositeHostStep
                                {
                                    TaskId = w[0],
                                    StepNum = w[1],
                                    Status = (TaskCommandState)w[2],
                                    StatusTime = new DateTime(1970, 1, 1) + TimeSpan.FromSeconds(CommonFunc.DBInt(w[3]))
                                });
                            }
                        }
                    }
                    Result.Add(composite);
                }
            }         
            return Result;
        }
    }
    /// <summary>
    /// Класс описывающий один этап составного задания 
    /// </summary>
    public class CompositeTaskStep
    {
        /// <summary>
        /// Filled by GetCompositeTasks or GetFromDB. While it is null, every boolean state property
        /// below is false, RunInfo is empty, and RunState falls back to the stored value.
        /// </summary>
        public TaskInfoResult? TaskInfoResult { get; set; }
        public TaskInfo? TaskInfo
        {
            get
            {
                return TaskInfoResult?.TaskInfo;
            }
        }
        /// <summary>
        /// Reloads the details by TaskId and replaces any earlier result, with null if the task is
        /// not found.
        /// </summary>
        public void GetFromDB(ConnectionResult con)
        {
            TaskInfoResult = CompositeInfo.GetTaskInfoResult(con, TaskId);
        }
        public int TaskId { get; set; }
        public int StepNum { get; set; }
        /// <summary>
        /// Starts as (TaskRunState)100, the same value CompositeTask.CompositeStatus returns when
        /// no head details are loaded.
        /// </summary>
        TaskRunState runState = (TaskRunState)100;
        public string RunInfo
        {
            get
            {
                // Starts from the run state's name. For a running or completed step that is not
                // hopeless, it appends the percent and then an error note, or a warning note only
                // when there are no errors. A running step at 40% with one faulty host gets the
                // name, the percent and the error text.
                if (TaskInfo != null)
                {
                    string runInfo = TaskInfo.RunState.ToName();
                    if (Runned || Completed)
                    {
                        if (!Hopeless)
                        {
                            runInfo += $"{TaskInfo.Percento} %";
                            if (HasError)
                            {
                                runInfo += " Есть ошибки!";
                            }
                            else if (HasWarning)
                            {
                                runInfo += " Есть предупреждения";
                            }
                        }
                    }
                    return runInfo;
                }
                else
                    return "";
            }
        }
        public string NextStepInfo
        {
            get
            {
                // Builds a line of text with the task id, the step number and the NextStepEnabled
                // flag of the loaded task.
                return $"Task {TaskId} № {StepNum}).Next_step_enabled: {TaskInfoResult?.TaskInfo.NextStepConditions.NextStepEnabled}";
            }
        }
        public bool HasError
        {
            get
            {
                // Cancelled hosts count as errors just as faulty hosts do.
                return TaskInfoResult != null && (TaskInfoResult.TaskInfo.FaultyCount > 0 || TaskInfoResult.TaskInfo.CancelledCount > 0);
            }
        }
        public bool HasWarning
        {
            get
            {
                return TaskInfoResult != null &&  TaskInfoResult.TaskInfo.WarningsCount > 0;
            }
        }
        /// <summary>
        /// Превышен процент ошибок (заданный в задании)
        /// </summary>
        /// <returns></returns>
        public bool ManyError(int percento)
        {
            // True when faulty plus cancelled hosts are at least percento percent of HostCount,
            // using integer division that rounds down. For example, 3 failures out of 7 hosts give
            // 300 / 7 = 42, so the result is true for percento 42 and false for 43. Zero failures
            // or zero hosts give false before any division takes place.
            return TaskInfoResult != null && TaskInfoResult.TaskInfo.FaultyCount + TaskInfoResult.TaskInfo.CancelledCount > 0 && TaskInfoResult.TaskInfo.HostCount > 0 
                && !((TaskInfoResult.TaskInfo.FaultyCount + TaskInfoResult.TaskInfo.CancelledCount) * 100 / TaskInfoResult.TaskInfo.HostCount < percento);
        }
        public bool Runned
        {
            get
            {
                return TaskInfoResult != null && TaskInfoResult.TaskInfo.RunState.Runned();
            }
        }
        public bool Stopped
        {
            get
            {
                return TaskInfoResult != null && TaskInfoResult.TaskInfo.RunState.Stopped();
            }
        }
        public bool Suspended
        {
            get
            {
                return TaskInfoResult != null && TaskInfoResult.TaskInfo.RunState.Suspended();
            }
        }
        public bool Completed
        {
            get
            {
                return TaskInfoResult != null && TaskInfoResult.TaskInfo.RunState.Completed();
            }
        }
        public bool Sheduled
        {
            get
            {
                return TaskInfoResult != null && TaskInfoResult.TaskInfo.RunState.Sheduled();
            }
        }
        public bool SuccessCompleted
        {
            get
            {
                // Warnings do not stop a step from counting as successfully completed; only faulty
                // or cancelled hosts do.
                return TaskInfoResult != null
                    && TaskInfoResult.TaskInfo.RunState.Completed()
                    && TaskInfoResult.TaskInfo.FaultyCount == 0
                    && TaskInfoResult.TaskInfo.CancelledCount == 0;
            }
        }
        /// <summary>
        /// Задание еще не запускалось (самый начальный этап)
        /// </summary>
        public bool NoStarted
        {
            get
            {
                return TaskInfoResult != null && TaskInfoResult.TaskInfo.RunState.NoStarted();
            }
        }
        
        /// <summary>
        /// Задание успешно стартовало
        /// </summary>
        public bool Started
        {
            get
            {
                // Is the exact opposite of NoStarted only while details are loaded; with no
                // details, both are false.
                return TaskInfoResult != null && !TaskInfoResult.TaskInfo.RunState.NoStarted();
            }
        }
        /// <summary>
        /// Задача безнадежна (или произошла ошибка или ручная остановка во время выполнения)
        /// </summary>
        public bool Hopeless
        {
            get
            {
                return TaskInfoResult != null &&
                    TaskInfoResult.TaskInfo.RunState.Hopeless();
            }
        }
        public TaskRunState RunState
        {
            get
            {
                // Gives the live state from loaded details when present. The setter changes only
                // the fallback, so a value set here is hidden once TaskInfoResult is loaded.
                if (TaskInfoResult == null)
                    return runState;
                else
                    return TaskInfoResult.TaskInfo.RunState;
            }
            set
            {
                runState = value;
            }
        }
        public CompositeTaskStep() 
        {
        }
        public CompositeTaskStep(int taskId, int stepNum) 
        {
            TaskId = taskId;
            StepNum = stepNum;
        }
        /// <summary>
        /// GetCompositeTasks uses this constructor with the composite row's status, which becomes
        /// the fallback RunState.
        /// </summary>
        public CompositeTaskStep(int taskId, int stepNum, int runState)
        {
            TaskId = taskId;
            StepNum = stepNum;
            RunState = (TaskRunState)runState;
        }
    }
    /// <summary>
    /// Условия перехода к следующему этапу составного задания 
    /// </summary>
    public class CompositeNextStepConditions
    {
        public int NextStepEnablePercento { get; set; }
        public int NextStepTimeOffset { get; set; }
        /// <summary>
        /// Действует автопереход к следующему этапу
        /// </summary>
        public bool NextStepEnabled { get; set; }
        public int[] NextStepEnableStatus { get; set; } = new int[0];
        /// <summary>
        /// Builds a new instance with the same scalar settings and passes the status array through
        /// CommonFunc.Copy.
        /// </summary>
        public CompositeNextStepConditions Copy()
        {
            return new CompositeNextStepConditions
            {
                NextStepEnabled = NextStepEnabled,
                NextStepEnablePercento = NextStepEnablePercento,
                NextStepTimeOffset = NextStepTimeOffset,
                NextStepEnableStatus = CommonFunc.Copy(NextStepEnableStatus)
            };
        }
    }
    /// <summary>
    /// Класс описывющий составное составное задание
    /// </summary>
    public class CompositeTask
    {
        /// <summary>
        /// Можно ли добавить новый этап
        /// </summary>
        public bool AddEnabled
        {
            get
            {
                // Adding is allowed only while the chain's composite status is not started and
                // fewer than MaxStepCount (20) steps exist, so the 20th step is the last one
                // accepted.
                return this.CompositeStatus.NoStarted() && Steps.Count < MaxStepCount;
            }
        }
        public int StartTaskId { get; set; }
        public bool Validated
        {
            get
            {
                // Validated and ValidateMessage are both derived from ValidateErrors, so any entry
                // in that list marks the chain invalid and appears as one line of the message.
                return ValidateErrors.Count == 0;
            }
        }
        public string ValidateMessage
        {
            get
            {
                return string.Join('\n', ValidateErrors);
            }
        }
        /// <summary>
        /// Композитное статус цепочки заданий
        /// </summary>
        public TaskRunState CompositeStatus
        {
            get
            {
                // The chain status is read from the head step's loaded details; with no steps or
                // no details, (TaskRunState)100 is returned.
                return Head?.TaskInfoResult?.TaskInfo.CompositeStatus ?? (TaskRunState)100;
            }
        }
        public List<string> ValidateErrors { get; set; } = new List<string>();
        public List<CompositeTaskStep> Steps { get; set; } = new List<CompositeTaskStep>();
        public static int MaxStepCount { get; } = 20;
        /// <summary>
        /// Head - начальное задание, с которого добавлялись остальные задания к составному заданию 
        /// </summary>
        public CompositeTaskStep? Head
        {
            get
            {
                // Returns the first list element, not a lookup by StepNum; GetCompositeTasks
                // numbers steps from 1 in list order, so there the two agree.
                if (Steps == null)
                    return null;
                if (Steps.Count == 0)
                    return null;
                return Steps[0];
            }
        }
        /// <summary>
        /// Важные информация о составном задании
        /// </summary>
        /// <returns>строка информации</returns>
        public string Info()
        {
            // Only the step numbered 1 adds the start time, admin and host count. Steps without
            // loaded details are skipped in the text but still counted in the total, and display
            // names are cut to 15 characters through CommonFunc.Left.
            string info = $"{Steps.Count()} этапов, ";
            foreach (CompositeTaskStep step in Steps)
            {
                if (step.TaskInfo != null)
                {
                    if (step.StepNum == 1)
                        info += $" cтарт {step.TaskInfo.StartAt:g} ©{step.TaskInfo.AdminName} ({step.TaskInfo.HostCount} ПК)";
                    info += $"\nЭтап {step.StepNum}: TaskId {step.TaskId} {step.TaskInfo.CommandType.ToName()} {CommonFunc.Left(step.TaskInfo.Displayname, 15, true)} ";
                }
            }
            return info;
        }
        /// <summary>
        /// Следующий этап по id задания
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public CompositeTaskStep? NextStep(int taskId)
        {
            // Scans in list order and returns the step after the first step with this taskId; null
            // if the id is absent or belongs to the last step.
            bool prevTask = false;
            foreach (CompositeTaskStep step in Steps)
            {
                if (prevTask)
                    return step;
                if (step.TaskId == taskId)
                    prevTask = true;
            }
            return null;
        }

        /// <summary>
        /// Возвращает CompositeTaskStep по StepNum
        /// </summary>
        /// <param name="stepNum"></param>
        /// <returns></returns>
        public CompositeTaskStep? GetStepByNum(int stepNum)
        {
            // List.Find returns the first matching step or null, so duplicate step numbers resolve
            // to the earlier one.
            return Steps.Find(step => step.StepNum == stepNum);
        }
        /// <summary>
        /// Возвращает CompositeTaskStep по TaskId
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public CompositeTaskStep? GetStep(int taskId)
        {
            return Steps.Find(step => step.TaskId == taskId);
        }
        /// <summary>
        /// Предыдущий этап по id задания
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public CompositeTaskStep? PrevStep(int taskId)
        {
            // Returns null both for the first step and for an id that is not in the chain.
            CompositeTaskStep prev = null;
            foreach (CompositeTaskStep step in Steps)
            {
                if (step.TaskId == taskId)
                    return prev;
                prev = step;
            }
            return null;
        }
    }
}
