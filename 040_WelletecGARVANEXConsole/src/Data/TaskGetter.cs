/*
 * Loads task rows from the PostgreSQL engine and turns each one into a TaskCompleteInfo. Both
 * overloads parse each row with TaskInfo.ParseTaskInfo and set Caption from ShortInfo. Rows that
 * fail are logged and skipped. The list is then narrowed by the filter's TaskName. The first
 * overload can also use a host-specific query and attach a per-host TaskResult.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data
{
    public class TaskGetter
    {
        /// <summary>
        /// Engine that supplies raw rows as object arrays; set once in the constructor.
        /// </summary>
        private ConsolePGSQLEngine pgEngine;
        private readonly ILogger logger;

        public TaskGetter(ConsolePGSQLEngine pgEngine, ILogger _logger)
        {
            this.pgEngine = pgEngine;
            logger = _logger;
        }

        /// <summary>
        /// With HostId &gt; 0 the host-specific query is used and TaskId is passed to it as is.
        /// Otherwise a TaskId &gt; 0 becomes a one-element id array, 0 becomes an empty array, and
        /// either is passed with the filter to the engine.
        /// </summary>
        public async Task<List<TaskCompleteInfo>> GetAllTasks(ConnectionResult con, TaskFilterModel? filter, int TaskId = 0, int HostId = 0)
        {
            List<TaskCompleteInfo> result = new List<TaskCompleteInfo>();

            List<object[]>? tasky;
            if (HostId > 0)
                tasky = pgEngine.GetHostTaskInfo(TaskId, HostId);
            else
                tasky = await pgEngine.GetAllTasks(con, filter, TaskId > 0 ? new int[] { TaskId } : new int[0]);

            // No rows gives an empty list, not null.
            if (tasky.Count() == 0)
            {
                return result;
            }

            foreach (object[] o in tasky)
            {
                TaskCompleteInfo task = new TaskCompleteInfo();
                // A row that fails is logged and left out, so the result can hold fewer items than
                // there were rows.
                try
                {
                    TaskInfo? taskInfo = TaskInfo.ParseTaskInfo(o);
                    if (taskInfo != null)
                    {
                        task.TaskInfo = taskInfo;

                        // Only host rows with at least 30 columns get a TaskResult, built from
                        // columns 26 to 29 with defaults 0, 0, null and "" for missing values.
                        if (HostId > 0 && o.Length > 29)
                        {
                            task.Result = new TaskResult(CommonFunc.DBInt(o[26], 0), task.TaskInfo.TaskID,
                                                                     HostId, CommonFunc.DBInt(o[27], 0),
                                                                     CommonFunc.DBDate(o[28], null), CommonFunc.DBString(o[29], ""));
                        }
                        // Caption is set here because the TaskName filter below matches against
                        // it.
                        task.Caption = task.ShortInfo();
                    }
                    else
                    {
                        throw new Exception("Не удалось прочитать информацию о задаче");
                    }

                    result.Add(task);
                }
                catch (Exception ex)
                {
                    CommonData.LogError("TaskModel.GetAllTasks", ex);
                }
            }

            // Name filtering runs in memory after parsing, as a case-insensitive substring test on
            // Caption; for example, TaskName "log" keeps a caption "Daily Log".
            if (filter != null && !string.IsNullOrEmpty(filter.TaskName))
            {
                result.RemoveAll(t => !t.Caption.Contains(filter.TaskName, StringComparison.OrdinalIgnoreCase));
            }

            return result;
        }
        /// <summary>
        /// Same flow as the first overload for a given list of task ids, but with no host query and
        /// no TaskResult.
        /// </summary>
        public async Task<List<TaskCompleteInfo>> GetAllTasks(ConnectionResult con, TaskFilterModel? filter, List<int> tasks)
        {
            List<TaskCompleteInfo> result = new List<TaskCompleteInfo>();

            List<object[]> tasky = await pgEngine.GetAllTasks(con, filter, tasks.ToArray());

            if (tasky.Count() == 0)
            {
                return result;
            }

            foreach (object[] o in tasky)
            {
                TaskCompleteInfo task = new TaskCompleteInfo();
                try
                {
                    TaskInfo? taskInfo = TaskInfo.ParseTaskInfo(o);
                    if (taskInfo != null)
                    {
                        task.TaskInfo = taskInfo;

                        task.Caption = task.ShortInfo();
                    }
                    else
                    {
                        throw new Exception("Не удалось прочитать информацию о задаче");
                    }

                    result.Add(task);
                }
                catch (Exception ex)
                {
                    CommonData.LogError("TaskModel.GetAllTasks", ex);
                }
            }

            if (filter != null && !string.IsNullOrEmpty(filter.TaskName))
            {
                result.RemoveAll(t => !t.Caption.Contains(filter.TaskName, StringComparison.OrdinalIgnoreCase));
            }

            return result;
        }
     }
}
