/*
 * Turns raw rows from the console's PostgreSQL engine into host, task, result and lock objects for
 * the console. Most public methods ask pgEngine for a list of object[] rows, read each column by
 * fixed position through CommonFunc conversion helpers, and build TaskCompleteInfo, HostResult,
 * CompositeSweep, BlockInfo or HostBase values; a few simply forward the engine's own result. An
 * exception while reading one row is logged through CommonData and the loop moves on, so callers
 * get a shorter or partly filled list instead of an exception. Host rows share one column layout,
 * read by ParseHostInfo into existing HostBase objects and inline by GetAllAsync into new ones.
 * The batch UpdateHostInfoAsync runs all its queries on one connection taken from the engine and
 * returns it in finally.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.PGSQL;
using MudBlazor;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Stateless apart from the engine reference, so one instance can serve any number of calls;
    /// every method depends on the column order of the rows the engine returns, and a change to a
    /// query's select list means changing the matching indexes here.
    /// </summary>
    public class HostGetter
    {
        /// <summary>
        /// All database access in this class goes through this engine; it is set once in the
        /// constructor and never replaced.
        /// </summary>
        private ConsolePGSQLEngine pgEngine;

        public HostGetter(ConsolePGSQLEngine pgEngine)
        {
            this.pgEngine = pgEngine;
        }

        /// <summary>
        /// Возвращает список TaskCompleteInfo - [TaskInfo.CommandType - TaskCommandState] - для Composite Task
        /// </summary>
        /// <param name="hostId"></param>
        /// <param name="dateRange"></param>
        /// <param name="admin"></param>
        /// <param name="commandTypeOnly"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public List<TaskCompleteInfo> GetHostTaskInfo(int hostId, DateRange dateRange, string admin, ConsoleCommandType? commandTypeOnly, int taskId = 0)
        {

            // Stays empty and is returned as-is when the engine yields no rows.
            List<TaskCompleteInfo> taskComplexes = new List<TaskCompleteInfo>();

            // The engine receives every filter (host, date range, admin, optional command type,
            // optional task id); no filtering happens here.
            List<object[]> objList = pgEngine.GetHostTaskInfo(hostId, dateRange, admin, commandTypeOnly, taskId);

            if (objList.Count() == 0)
            {
                return taskComplexes;
            }
            foreach (object[] o in objList)
            {
                TaskCompleteInfo taskComplexInfo = new TaskCompleteInfo();
                // The try covers only the column reads, so a row that throws part way still
                // reaches the Add below with whatever fields were set before the failure.
                try
                {
                    // Columns 0 to 10 and 15 to 18 hold task fields, while 11 to 14 hold the
                    // result; note the gap when adding a column to the query.
                    taskComplexInfo.TaskInfo.TaskID = CommonFunc.DBInt(o[0], 0);
                    taskComplexInfo.TaskInfo.Commandid = CommonFunc.DBString(o[1], "");
                    taskComplexInfo.TaskInfo.CommandType = (ConsoleCommandType)CommonFunc.DBInt(o[2], 0);
                    // A null start time becomes DateTime.MinValue, whereas ReallyStartAt on the
                    // next line keeps whatever DBDate returns for a missing value.
                    taskComplexInfo.TaskInfo.StartAt = CommonFunc.DBDate(o[3], null) ?? DateTime.MinValue;
                    taskComplexInfo.TaskInfo.ReallyStartAt = CommonFunc.DBDate(o[4]);
                    taskComplexInfo.TaskInfo.Displayname = CommonFunc.DBString(o[5], "");
                    taskComplexInfo.TaskInfo.AdminName = CommonFunc.DBString(o[6], "");
                    taskComplexInfo.TaskInfo.Parameters = CommonFunc.DBString(o[7], "");
                    taskComplexInfo.TaskInfo.Comments = CommonFunc.DBString(o[8], "");
                    taskComplexInfo.TaskInfo.CommandState = (TaskState)CommonFunc.DBInt(o[9], 0);
                    taskComplexInfo.TaskInfo.ExecutionTime = CommonFunc.DBDouble(o[10], 0);
                    taskComplexInfo.TaskInfo.CompositeId = CommonFunc.DBInt(o[15], 0);
                    taskComplexInfo.TaskInfo.CompositeStepNum = CommonFunc.DBInt(o[16], 0);
                    taskComplexInfo.TaskInfo.CompositeStatus = (TaskRunState)CommonFunc.DBInt(o[17], 0);
                    taskComplexInfo.TaskInfo.RunState = (TaskRunState)CommonFunc.DBInt(o[18], 0);
                    // The TaskResult constructor takes column 14 first, then the task and host
                    // ids, then columns 11, 12 and 13 in that order; the same argument order is
                    // used by every TaskResult built in this class.
                    taskComplexInfo.Result = new TaskResult(CommonFunc.DBInt(o[14], 0), taskComplexInfo.TaskInfo.TaskID, hostId,
                                              CommonFunc.DBInt(o[11],0),CommonFunc.DBDate(o[12],null), CommonFunc.DBString(o[13],""));
                }
                catch (Exception ex)
                {
                    CommonData.LogErrorPlus("HostModel.GetHostTaskInfo.Error: " + ex.Message);
                }
                // Runs after the catch, so a row whose parsing failed is still added, partly
                // filled; callers cannot tell it from a complete row.
                taskComplexes.Add(taskComplexInfo);
            }

            return taskComplexes;
        }

        /// <summary>
        /// Получает инфо TaskInfo для конкретного узла по TaskID  (для Composite команд)
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="hostId"></param>
        /// <returns></returns>
        public List<TaskCompleteInfo> GetTaskCompleteInfo(int taskId, int hostId)
        {
            List<TaskCompleteInfo> taskComplexes = new List<TaskCompleteInfo>();

            // Uses a two-argument overload of the engine's GetHostTaskInfo, here with task id
            // first and host id second.
            List<object[]> objList = pgEngine.GetHostTaskInfo(taskId, hostId);

            if (objList.Count() == 0)
            {
                return taskComplexes;
            }
            foreach (object[] o in objList)
            {
                TaskCompleteInfo taskComplexInfo = new TaskCompleteInfo();
                try
                {
                    // Column parsing for the task part is delegated to TaskInfo.ParseTaskInfo;
                    // when it returns null the row is skipped entirely and nothing is logged.
                    TaskInfo task = TaskInfo.ParseTaskInfo(o);
                    if (task != null)
                    {
                        taskComplexInfo.TaskInfo = task;
                        // Caption is computed from the TaskInfo just assigned, so this line must
                        // stay after the assignment above.
                        taskComplexInfo.Caption = taskComplexInfo.ShortInfo();
                        // A result is attached only when the row has at least 30 columns, because
                        // columns 26 to 29 carry the result; for a 26-column row Result is left as
                        // the TaskCompleteInfo default.
                        if (o.Length > 29)
                        {
                            taskComplexInfo.Result = new TaskResult(CommonFunc.DBInt(o[26], 0), taskComplexInfo.TaskInfo.TaskID, hostId,
                                              CommonFunc.DBInt(o[27], 0), CommonFunc.DBDate(o[28]), CommonFunc.DBString(o[29], ""));
                        }
                        // Unlike GetHostTaskInfo, the row is added inside the try, so a row that
                        // throws is logged and dropped.
                        taskComplexes.Add(taskComplexInfo);
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogError("HostModel.GetTaskCompleteInfo", ex);
                }
            }
            return taskComplexes;
        }

        /// <summary>
        /// Получение информации о занятых задачах
        /// </summary>
        /// <returns></returns>
        public List<TaskCompleteInfo> GetHostBusyTasks(int hostId, int ExcludeTaskId = 0)
        {
            List<TaskCompleteInfo> tasksInfo = new List<TaskCompleteInfo>();

            // ExcludeTaskId is forwarded unchanged; the default of 0 is passed as it is.
            List<object[]> objList = pgEngine.GetHostBusyTasks(hostId,ExcludeTaskId);

            // Guards against both a null list and an empty one; either way an empty list is
            // returned.
            if (objList != null && objList.Count() > 0)
            {
                foreach (object[] o in objList)
                {
                    try
                    {
                        // This query has a shorter layout than GetHostTaskInfo: no CommandState,
                        // ExecutionTime in column 9, and the result in columns 10 to 13.
                        TaskCompleteInfo taskInfo = new TaskCompleteInfo();
                        taskInfo.TaskInfo.TaskID = CommonFunc.DBInt(o[0], 0);
                        taskInfo.TaskInfo.Commandid = CommonFunc.DBString(o[1], "");
                        taskInfo.TaskInfo.CommandType = (ConsoleCommandType)CommonFunc.DBInt(o[2], 0);
                        taskInfo.TaskInfo.StartAt = CommonFunc.DBDate(o[3]) ?? DateTime.MinValue;
                        taskInfo.TaskInfo.ReallyStartAt = CommonFunc.DBDate(o[4]);
                        taskInfo.TaskInfo.Displayname = CommonFunc.DBString(o[5], "");
                        taskInfo.TaskInfo.AdminName = CommonFunc.DBString(o[6], "");
                        taskInfo.TaskInfo.Parameters = CommonFunc.DBString(o[7], "");
                        taskInfo.TaskInfo.Comments = CommonFunc.DBString(o[8], "");
                        taskInfo.TaskInfo.ExecutionTime = CommonFunc.DBDouble(o[9], 0);
                        taskInfo.Result = new TaskResult(CommonFunc.DBInt(o[13],0),taskInfo.TaskInfo.TaskID,hostId,CommonFunc.DBInt(o[10],0),CommonFunc.DBDate(o[11]), CommonFunc.DBString(o[12],""));
                        // Added only after every column was read, so a failing row is logged and
                        // left out.
                        tasksInfo.Add(taskInfo);
                    }
                    catch (Exception ex)
                    {
                        CommonData.LogErrorPlus($"HostModel.GetHostBusyTasks({hostId},{ExcludeTaskId}).Error: {ex.Message}");
                    }
                }
            }

            return tasksInfo;
        }

        /// <summary>
        /// Получает результат задачи для конкретного уз3ла
        /// </summary>
        /// <param name="hostId"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public TaskResult? GetHostTaskResult(int hostId, int taskId)
        {
            // Thin pass-through; null or a TaskResult comes straight from the engine.
            return pgEngine.GetTaskResult(hostId, taskId);
        }

        /// <summary>
        /// Асинхронное получение результата задачи для конкретного уз3ла
        /// </summary>
        /// <param name="hostId"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public async Task<TaskResult?> GetHostTaskResultAsync(int hostId, int taskId)
        {
            return await pgEngine.GetTaskResultAsync(hostId, taskId);
        }

        /// <summary>
        /// Асинхронное получение результата задач для конкретных узлов
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        public async Task<List<TaskResult>> GetHostTaskResultAsync(HashSet<(int HostId, int TaskId)> results, int lookForTaskId = 0)
        {
            // The set holds (HostId, TaskId) pairs, so each pair appears once; lookForTaskId is
            // passed through without being interpreted here.
            return await pgEngine.GetTaskResultAsync(results, lookForTaskId);
        }

        public List<TaskResult> GetAllIncompletedTaskResult()
        {
            // Pass-through to the engine; no conversion happens in this class.
            return pgEngine.GetAllIncompletedTaskResult();
        }

        public List<HostResult> GetTaskResult(int taskId)
        {
            List<HostResult> result = new List<HostResult>();
            // Yields one row per host that took part in the task; this method and
            // GetTaskResultAsync map columns identically, so a layout change must be made in both.
            List<object[]> objList = pgEngine.GetTaskResult(taskId);
            if (objList != null && objList.Count > 0)
            {
                foreach (object[] o in objList)
                {
                    try
                    {
                        HostResult hostRes = new HostResult();
                        // TaskId is taken from the argument rather than a column; columns 4 and 5
                        // are not read.
                        hostRes.HostId = CommonFunc.DBInt(o[0],0);
                        hostRes.TaskId = taskId;
                        hostRes.HostName = CommonFunc.DBString(o[1],"");
                        hostRes.State = (HostState)CommonFunc.DBInt(o[3],0);
                        // A missing platform value falls back to PlatformID.Other instead of 0.
                        hostRes.PlatformID = (PlatformID)CommonFunc.DBInt(o[2],(int)PlatformID.Other);
                        hostRes.Busy = CommonFunc.DBBool(o[10], false);
                        // Result fields come from columns 9 (first argument), 6, 7 and 8, with the
                        // host id read from column 0 above.
                        hostRes.TaskResult = new TaskResult(CommonFunc.DBInt(o[9],0),taskId,hostRes.HostId,
                                                            CommonFunc.DBInt(o[6],0), CommonFunc.DBDate(o[7]), CommonFunc.DBString(o[8],""));
                        hostRes.OrderNum = CommonFunc.DBInt(o[11], 0);
                        result.Add(hostRes);
                    }
                    catch (Exception ex)
                    {
                        CommonData.LogErrorPlus($"HostModel.GetTaskResult({taskId}).Error: {ex.Message}");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Получает результаты задачи асинхронно
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public async Task<List<HostResult>> GetTaskResultAsync(int taskId)
        {
            List<HostResult> result = new List<HostResult>();
            // Same mapping as the synchronous GetTaskResult, only the engine call is awaited.
            List<object[]> objList = await pgEngine.GetTaskResultAsync(taskId);
            if (objList != null && objList.Count > 0)
            {
                foreach (object[] o in objList)
                {
                    try
                    {
                        HostResult hostRes = new HostResult();
                        hostRes.HostId = CommonFunc.DBInt(o[0], 0);
                        hostRes.TaskId = taskId;
                        hostRes.HostName = CommonFunc.DBString(o[1], "");
                        hostRes.State = (HostState)CommonFunc.DBInt(o[3], 0);
                        hostRes.PlatformID = (PlatformID)CommonFunc.DBInt(o[2], (int)PlatformID.Other);
                        hostRes.Busy = CommonFunc.DBBool(o[10], false);
                        hostRes.TaskResult = new TaskResult(CommonFunc.DBInt(o[9], 0), taskId, hostRes.HostId,
                                                            CommonFunc.DBInt(o[6], 0), CommonFunc.DBDate(o[7]), CommonFunc.DBString(o[8], ""));
                        hostRes.OrderNum = CommonFunc.DBInt(o[11], 0);
                        result.Add(hostRes);
                    }
                    catch (Exception ex)
                    {
                        // The log text names the synchronous method, so log entries from both
                        // versions look the same.
                        CommonData.LogErrorPlus($"HostModel.GetTaskResult({taskId}).Error: {ex.Message}");
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Возвращает статус выполнения составной задачи
        /// </summary>
        /// <param name="head"></param>
        /// <param name="con"></param>
        /// <param name="hostId"></param>
        /// <returns></returns>
        public List<CompositeSweep> GetCompositeSweep(int head, ConnectionResult? con, int hostId = 0)
        {
            // Returns one CompositeSweep per host row for the composite task identified by head;
            // hostId of 0 is passed on unchanged to the engine.
            List<CompositeSweep> result = new List<CompositeSweep>();

            List<object[]> objList = pgEngine.GetCompositeSweep(head, con, hostId);

            if (objList != null && objList.Count > 0)
            {
                foreach (object[] o in objList)
                {
                    // Created outside the try but added inside it, so a row that throws is
                    // dropped.
                    CompositeSweep sweep = new CompositeSweep();
                    try
                    {
                        sweep.HostId = CommonFunc.DBInt(o[0], 0);
                        sweep.HostName = CommonFunc.DBString(o[1], "");
                        sweep.PlatformID = (PlatformID)CommonFunc.DBInt(o[2], (int)PlatformID.Other);
                        sweep.State = (HostState)CommonFunc.DBInt(o[3], 0);
                        sweep.Busy = CommonFunc.DBBool(o[4], false);
                        // Column 5 holds a jagged integer array; each inner array describes one
                        // entry of the sweep.
                        int[][]? data = CommonFunc.DBIntIntArray(o[5]);
                        if (data != null)
                        {
                            foreach(int[] node in data)
                            {
                                // Inner arrays shorter than four elements are skipped silently,
                                // and any elements after the fourth are ignored.
                                if (node.Length < 4)
                                    continue;
                                // Example: an inner array {5, 2, 3, 1} becomes the tuple (5, 2,
                                // (ConsoleCommandType)3, 1); only the third element is cast.
                                sweep.Data.Add((node[0], node[1], (ConsoleCommandType)CommonFunc.DBInt(node[2], 0),node[3]));
                            }
                        }
                        result.Add(sweep);
                    }
                    catch (Exception ex)
                    {
                        CommonData.LogErrorPlus($"HostModel.GetCompositeSweep({head}).Error: {ex.Message}");
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Запоняет в HostBase AgentVersion,HostFullName,State, StateChangedAt, StateChangeReason, 
        ///           PlatformID,OS, Is64bitOS, LinuxPacket, FreeSpace, HostComments, BlockedBy, 
        ///           Busy, IP, Test, Server, Isolated,OrderNUm
        /// </summary>
        /// <param name="o"></param>
        /// <param name="host"></param>
        private bool ParseHostInfo(object[] o,HostBase host)
        {
            // Reads the shared host layout: columns 7, 16, 19 and 26 are not used, and the block
            // fields come from columns 8 to 10 plus 20.
            try
            {
                host.HostId = CommonFunc.DBInt(o[0], 0);
                host.AgentId = CommonFunc.DBString(o[1], "");
                host.AgentVersion = CommonFunc.DBString(o[2], "");
                host.HostFullName = CommonFunc.DBString(o[3], "");
                // Domain is derived from HostFullName, so it must be set after the full name.
                host.Domain = CommonFunc.ExtractDomainName(host.HostFullName);
                host.State = (HostState)CommonFunc.DBInt(o[4]);
                host.StateChangedAt = CommonFunc.DBDate(o[5]) ?? DateTime.MinValue;
                host.StateChangeReason = CommonFunc.DBString(o[6], "");
                host.Block.Who = CommonFunc.DBString(o[8], ""); // и последние 3 столбца
                host.Block.LockDate = CommonFunc.DBDate(o[9]);
                host.Block.TaskId = CommonFunc.DBInt(o[10]);
                // The second argument to DBInt here is 100 rather than 0, unlike the other status
                // reads in this method.
                host.Block.TaskStatus = (TaskCommandState)CommonFunc.DBInt(o[20], 100); //State настонящей оперативной задачи
                host.PlatformID = (PlatformID)CommonFunc.DBInt(o[11], (int)PlatformID.Other);
                host.OS = CommonFunc.DBString(o[12], "");
                host.Is64bitOS = CommonFunc.DBBool(o[13]);
                host.LinuxPacket = (LinuxPacket)CommonFunc.DBInt(o[14]);
                host.FreeSpace = CommonFunc.DBLong(o[15]);
                // Problems is true whenever column 17 holds a non-empty string; the text itself is
                // not kept.
                host.Problems = !CommonFunc.DBString(o[17], "").Empty();
                host.IP = CommonFunc.DBString(o[22], "");
                host.Busy = CommonFunc.DBBool(o[18],false);
                host.Test = CommonFunc.DBBool(o[23], false);
                host.Server = CommonFunc.DBBool(o[24], false);
                host.Isolated = CommonFunc.DBBool(o[25], false);
                host.OrderNum = CommonFunc.DBInt(o[27], 0);
                // Marker group ids are added before the real ones: -1 for every host that is not
                // isolated, -100 for servers. inGroups is cleared first.
                host.inGroups.Clear();
                if (!host.Isolated) host.inGroups.Add(-1);
                if (host.Server) host.inGroups.Add(-100);
                int[]? groupsArr = CommonFunc.DBIntArray(o[21]);
                if (groupsArr != null)
                {
                    foreach (int groupId in groupsArr)
                    {
                        host.inGroups.Add(groupId);
                    }
                }
                // The caller learns about a parsing failure only through this bool; fields set
                // before the exception keep their new values.
                return true;
            }
            catch (Exception ex)
            {
                CommonData.LogErrorPlus($"HostModel.UpdateHostInfo({host.HostId}).Error: {ex.Message}");
            }
            return false;
        }

        public async Task<(bool success, string Err)> UpdateHostInfoAsync(HostBase host, NpgsqlConnection? conn = null)
        {
            string errMsg = "";
            List<object[]> hostData = new List<object[]>();

            // conn is forwarded to the engine, so the caller can run this read on a connection it
            // already holds.
            hostData = await pgEngine.GetHostAsync(host.HostId, conn);

            if (hostData != null && hostData.Count > 0)
            {
                // Only the first row is used; any further rows are ignored.
                object[] o = hostData[0];
                // The bool from ParseHostInfo is not checked, so FullyRead becomes true and
                // success is reported whenever at least one row came back, even if parsing threw.
                ParseHostInfo(o,host);
                host.FullyRead = true;
                return (true, "");
            }
            else
            {
                // Covers both an unknown host id and a failed query; the engine's last Postgres
                // message is appended, or nothing when it is null.
                errMsg = $"HostMode.UpdateHostInfo error: " +
                    $" Not found in DB HostId {host.HostId} OR UpdateFromBase error {pgEngine.PostgresExceptionMessage ?? ""}";
                return (false, errMsg);
            }
        }

        /// <summary>
        /// Обновляет инфо узлов для указанного списка (до 50 за раз)
        /// </summary>
        /// <param name="hosts"></param>
        /// <returns></returns>
        public async Task<(bool success, string Err)> UpdateHostInfoAsync(List<HostBase> hosts)
        {
            string errMsg = "";
            string hostIds = "";
            int idx = 0;
            // cnt counts down the hosts still to visit, so reaching 0 marks the last host and
            // forces the final batch.
            int cnt = hosts.Count();
            int updatedCnt = 0;
 
            // One connection serves all batches; if it cannot be obtained the method returns
            // before touching any host.
            var connResult = await this.pgEngine.GetConnectionAsync("UpdateHostInfoAsync");
            if (!connResult.IsSuccess)
                return (false, "Не удалось получить подключение к БД");
            try
            {
                foreach (HostBase srcHost in hosts)
                {
                    cnt--;
                    // Ids are joined with a leading comma, which Substring(1) later strips: hosts
                    // 4, 9, 12 become ",4,9,12" and then "4,9,12".
                    hostIds += $",{srcHost.HostId}";
                    // A batch is sent at 50 ids or at the last host: 120 hosts give batches of 50,
                    // 50 and 20, and 30 hosts give a single batch of 30.
                    if (++idx >= 50 || cnt == 0)
                    {
                        List<object[]> hostData = new List<object[]>();
                        // Resetting idx and, after the query, hostIds starts the next batch from
                        // empty.
                        idx = 0;

                        hostData = await pgEngine.GetHostsAsync(hostIds.Substring(1), connResult.Connection);
                        hostIds = "";

                        if (hostData != null && hostData.Count > 0)
                        {
                            foreach (object[] o in hostData)
                            {
                                int hostId = CommonFunc.DBInt(o[0], 0);
                                // Rows are matched back to hosts by HostId with a linear search,
                                // and only the first host with that id is updated.
                                HostBase? host = hosts.Find(h => h.HostId == hostId);
                                if (host != null)
                                {
                                    if (ParseHostInfo(o, host))
                                        updatedCnt++;
                                    // Set for every matched host, whether or not ParseHostInfo
                                    // succeeded; hosts with no returned row keep their old
                                    // FullyRead value.
                                    host.FullyRead = true;
                                }
                            }
                        }

                    }
                }


                // Success only when every host in the list parsed; an empty list gives 0 == 0 and
                // so true. errMsg is never filled on this path, so Err is always empty here.
                return (updatedCnt == hosts.Count(), errMsg);
            }
            finally
            {
                // Runs on every exit from the try, including exceptions from the engine, so the
                // connection is always handed back.
                this.pgEngine.ReturnConnection(connResult, "UpdateHostInfoAsync");
            }
        }

        /// <summary>
        /// Обновляет данные о блокирующих задачах только для конкретного хоста 
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        public async Task<bool> UpdateHostBlockedByAsync(HostBase host)
        {

            // The single host id is passed as a string, the same form as the comma-separated
            // overload below.
            List<object[]> lObj = await pgEngine.GetHostBlockedByAsync(host.HostId.ToString());
            if (lObj != null && lObj.Count() > 0)
            {
                // Only the first row is applied to host.Block; column 4 is not read.
                object[] o = lObj[0];
                try
                {
                    host.Block.HostId = CommonFunc.DBInt(o[0], 0);
                    host.Block.Who = CommonFunc.DBString(o[1], "");
                    host.Block.LockDate = CommonFunc.DBDate(o[2]);
                    host.Block.TaskId = CommonFunc.DBInt(o[3], 0);
                    host.Block.TaskStatus = (TaskCommandState)CommonFunc.DBInt(o[5], 100);
                }
                catch (Exception ex)
                {
                    CommonData.LogErrorPlus($"HostModel.UpdateHostBlockedBy({host.HostId}).Error: {ex.Message}");
                }
                // Returns true whenever a row existed, even if the assignments above threw and
                // were only logged.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Асинхронно получает инфо о блокировках для указанных узлов (через запятую)
        /// </summary>
        /// <param name="HostIds"></param>
        /// <returns></returns>
        public async Task<List<BlockInfo>> UpdateHostBlockedByAsync(string HostIds = "",NpgsqlConnection conn = null)
        {
            // HostIds is a comma-separated id list handed to the engine as-is; with the default
            // empty string the engine decides which rows to return.
            List<object[]> lObj = await pgEngine.GetHostBlockedByAsync(HostIds,conn);
            List<BlockInfo> result = new List<BlockInfo>();
            // A null or empty result gives an empty list, never null.
            if (lObj != null && lObj.Count() > 0)
            {
                foreach (object[] o in lObj)
                {
                    try
                    {
                        BlockInfo blockInfo = new BlockInfo();
                        blockInfo.HostId     = CommonFunc.DBInt(o[0], 0);
                        blockInfo.Who        = CommonFunc.DBString(o[1], "");
                        blockInfo.LockDate   = CommonFunc.DBDate(o[2]);
                        blockInfo.TaskId     = CommonFunc.DBInt(o[3], 0);
                        blockInfo.TaskStatus = (TaskCommandState)CommonFunc.DBInt(o[5], 100);
                        // Rows that fail to parse are logged and left out, so the list can be
                        // shorter than the engine's result.
                        result.Add(blockInfo);
                    }
                    catch (Exception ex)
                    {
                        CommonData.LogErrorPlus($"HostModel.UpdateHostBlockedBy({HostIds}).Error: {ex.Message}");
                    }
                }
            }

            return result;
        }

        public async Task<List<BlockInfo>> UpdateTaskHostBlockedByAsync(int taskId, NpgsqlConnection? conn = null)
        {
            // Same column layout and mapping as the string overload above, but the rows are
            // selected by task id instead of host ids.
            List<object[]> lObj = await pgEngine.GetTaskHostBlockedByAsync(taskId, conn);
            List<BlockInfo> result = new List<BlockInfo>();
            if (lObj != null && lObj.Count() > 0)
            {
                foreach (object[] o in lObj)
                {
                    try
                    {
                        BlockInfo blockInfo = new BlockInfo();
                        blockInfo.HostId = CommonFunc.DBInt(o[0], 0);
                        blockInfo.Who = CommonFunc.DBString(o[1], "");
                        blockInfo.LockDate = CommonFunc.DBDate(o[2]);
                        blockInfo.TaskId = CommonFunc.DBInt(o[3], 0);
                        blockInfo.TaskStatus = (TaskCommandState)CommonFunc.DBInt(o[5], 100);
                        result.Add(blockInfo);
                    }
                    catch (Exception ex)
                    {
                        CommonData.LogErrorPlus($"HostModel.UpdateTaskHostBlockedBy({taskId}).Error: {ex.Message}");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Получает список узлов для конкретной задачи
        /// </summary>
        /// <param name="TaskID"></param>
        /// <returns></returns>
        public Dictionary<int,HostModel> GetTaskHosts(int TaskID, IHostMonitoring hostMonitorService, ConnectionResult? con) 
        {
            Dictionary<int, HostModel> hosts = new Dictionary<int, HostModel>();
            List<object[]> objList = new List<object[]>();
            // Each row carries the host id, its busy flag and the host's command state for this
            // task.
            objList = pgEngine.GetTaskHosts(TaskID,con);
            if (objList != null && objList.Count > 0)
            {
                foreach (object[] o in objList)
                {
                    try
                    {
                        int hostId = CommonFunc.DBInt(o[0], 0);
                        // Host details come from the monitoring service, not from this row; ids
                        // the service does not know are skipped without logging.
                        HostBase? host = hostMonitorService.GetHost(hostId);
                        if (host != null)
                        {
                            // Busy is written onto the HostBase object returned by GetHost before
                            // it is wrapped in a new HostModel.
                            host.Busy = CommonFunc.DBBool(o[1], false);
                            HostModel myNode = new HostModel(host);
                            // A missing state goes through DBInt with 100 as its second argument,
                            // the same convention as the block status reads.
                            myNode.HostTaskCommandState = (TaskCommandState)CommonFunc.DBInt(o[2], 100);
                            myNode.Main.FullyRead = true;
                            // Dictionary.Add throws for a repeated host id; the catch logs it and
                            // the first entry for that host stays.
                            hosts.Add(myNode.HostId, myNode);
                        }
                    }
                    catch (Exception ex)
                    {
                        CommonData.LogErrorPlus($"HostModel.GetTaskHosts(taskId {TaskID}).Error: {ex.Message}");
                    }
                }
            }
            return hosts;
        }

        public void UpdateHostInGroups(HostBase hostBase, NpgsqlConnection? conn = null)
        {
            // Asks for groups of just this one host, wrapped in a one-element array.
            List<object[]> lObj = pgEngine.GetGroupsForHosts(new int[] { hostBase.HostId }, conn);
            // A null result leaves Isolated, Server and inGroups untouched.
            if (lObj != null)
            {
                foreach (object[] o in lObj)
                {
                    hostBase.Isolated = CommonFunc.DBBool(o[2],false);
                    hostBase.Server = CommonFunc.DBBool(o[3], false);
                    // inGroups is cleared for each row, so if several rows come back only the last
                    // one's groups remain.
                    hostBase.inGroups.Clear();
                    // Same marker rule as ParseHostInfo: -1 unless isolated, -100 for servers,
                    // then the real group ids from column 1.
                    if (!hostBase.Isolated) hostBase.inGroups.Add(-1);
                    if (hostBase.Server) hostBase.inGroups.Add(-100);
                    int[]? groupsArr = CommonFunc.DBIntArray(o[1]);
                    if (groupsArr != null)
                    {
                        foreach (int groupId in groupsArr)
                        {
                            hostBase.inGroups.Add(groupId);
                        }
                    }
                }
            }
        }

        public async Task<Dictionary<int, HostBase>> GetAllAsync(string hostIds = "", NpgsqlConnection? conn = null)
        {
            Dictionary<int, HostBase> result = new Dictionary<int, HostBase>();
            // Uses the same host layout as ParseHostInfo, but fills new HostBase objects instead
            // of updating existing ones; hostIds is passed to the engine unchanged.
            List<object[]> hostList = await this.pgEngine.GetHostsAsync(hostIds,conn);

            if (hostList != null && hostList.Count > 0)
            {
                foreach (object[] o in hostList) 
                {
                    try
                    {
                        HostBase host = new HostBase();
                        host.HostId = CommonFunc.DBInt(o[0], 0);
                        host.AgentId = CommonFunc.DBString(o[1], "");
                        host.AgentVersion = CommonFunc.DBString(o[2], "");
                        host.HostFullName = CommonFunc.DBString(o[3], "");
                        host.Domain = CommonFunc.ExtractDomainName(host.HostFullName);
                        host.State = (HostState)CommonFunc.DBInt(o[4]);
                        host.StateChangedAt = CommonFunc.DBDate(o[5]) ?? DateTime.MinValue;
                        host.StateChangeReason = CommonFunc.DBString(o[6], "");
                        host.Block.Who = CommonFunc.DBString(o[8], ""); // и последние 3 столбца
                        host.Block.LockDate = CommonFunc.DBDate(o[9]);
                        host.Block.TaskId = CommonFunc.DBInt(o[10]);
                        host.Block.TaskStatus = (TaskCommandState)CommonFunc.DBInt(o[20], 100); //State настонящей оперативной задачи
                        host.PlatformID = (PlatformID)CommonFunc.DBInt(o[11], (int)PlatformID.Other);
                        host.OS = CommonFunc.DBString(o[12], "");
                        host.Is64bitOS = CommonFunc.DBBool(o[13]);
                        host.LinuxPacket = (LinuxPacket)CommonFunc.DBInt(o[14]);
                        host.FreeSpace = CommonFunc.DBLong(o[15]);
                        host.Problems = !CommonFunc.DBString(o[17], "").Empty();
                        host.Busy = CommonFunc.DBBool(o[18], false);
                        host.IP = CommonFunc.DBString(o[22], "");
                        host.Test = CommonFunc.DBBool(o[23], false);
                        host.Server = CommonFunc.DBBool(o[24], false);
                        host.Isolated = CommonFunc.DBBool(o[25], false);
                        host.OrderNum = CommonFunc.DBInt(o[27], 0);
                        // inGroups is not cleared here because the HostBase was just created in
                        // this iteration.
                        if (!host.Isolated) host.inGroups.Add(-1);
                        if (host.Server) host.inGroups.Add(-100);
                        int[]? groupsArr = CommonFunc.DBIntArray(o[21]);
                        if (groupsArr != null)
                        {
                            foreach (int groupId in groupsArr)
                            {
                                host.inGroups.Add(groupId);
                            }
                        }
                        // FullyRead is set only after every column was read; a row that throws is
                        // logged and never added.
                        host.FullyRead = true;
                        // TryAdd keeps the first host for a given id, so duplicate rows do not
                        // throw and later duplicates are dropped.
                        result.TryAdd(host.HostId, host);
                    }
                    catch (Exception ex)
                    {
                        CommonData.LogErrorPlus("HostModel.GetAll().Error: " + ex.Message);
                    }
                }
            }
            return result;
        }
    }
}
