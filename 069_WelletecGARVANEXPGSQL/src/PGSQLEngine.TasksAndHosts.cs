/*
 * Runs the PostgreSQL queries for task results, the console event log, tasks, hosts, repositories
 * and groups, and returns rows as lists of object arrays whose column order follows each SELECT
 * list, so callers read values by position. Every method builds its SQL and hands it to the
 * class's shared execution helpers, either on a connection the caller passes in or on one the
 * helpers pick. Comma-separated id strings from callers go through ToSqlIdList before they are
 * placed in IN clauses. Several queries share status groupings: 0–3 marks a host as busy, and 4,
 * 5, 6 and 9 count as a completed result. The delete methods judge success by reading the deleted
 * ids back afterwards.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using Npgsql;
using System.Data;
using System.Globalization;
using System.Text;

namespace Welletec.GARVANEX.PGSQL
{
    /// <summary>
    /// <para>Класс взаимодействия с заданиями (создание/удаление/получение и пр.).</para>
    /// <para>Partial часть класса взаимодействия с сервером (PostgreSQL конкретная версия)</para>
    /// </summary>
    public partial class PGSQLEngine : IPGSQL
    {
        #region TaskResult methods (protected methods for PGSQLEngine class)
        /// <summary>
        /// получение Id задачи указанного контроллера
        /// </summary>
        protected async Task<(int Id, int status, string message)> GetTaskResultIdAsync(int taskId, int hostId, ConnectionResult con)
        {
            /// параметры запроса к серверу
            string SQL = $"SELECT id, status FROM TASK_RESULT WHERE HostID={hostId} AND TaskId = {taskId}; ";

            using ConnectionResult connect = await GetConnectionAsync("GetTaskResultIdAsync", con, msLockTimeoutMin, "");
            using DataSet ds = new();
            // Failures come back in the tuple, not as exceptions. Id -1 with status 100 means
            // there was no connection or the query threw, Id 0 with status 100 means no row
            // matched, and a positive Id comes with the stored status.
            try
            {
                // если коннекта нет, то возвращаем ошибку
                if (!connect.IsSuccess) return (-1, 100, "Нет подключения к БД");
                
                using NpgsqlCommand cmd = new NpgsqlCommand(SQL, connect.Connection);
                using NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(cmd);

                // Fill runs the query synchronously on the connection that GetConnectionAsync
                // returned, and loads the whole result into the DataSet.
                adapter.Fill(ds);
                // ConvertFromDataSet turns the filled DataSet into plain rows, so the rest of the
                // method reads values by index.
                List<object[]> dt = ConvertFromDataSet(ds);

                // получение результата выполнения запроса
                if (dt.Count > 0)
                {
                    // The query has no ORDER BY, so if several rows match the same host and task,
                    // whichever one the server returns first is used.
                    object[] row = dt[0];
                    // Column 0 is id and column 1 is status, in the order of the SELECT list
                    // above.
                    return (Id: CommonFunc.DBInt(row[0], 0), status: CommonFunc.DBInt(row[1], 0), message: string.Empty);
                }
                // A missing row is not treated as an error, so nothing is logged. The zero Id
                // tells the caller the row is gone.
                return (Id: 0, 100, "Задача удалена?");
            }
            catch (Exception e)
            {
                // The log entry names both ids so the failing pair can be traced. The exception
                // text also goes back to the caller as the message.
                CommonData.LogError(_logger, $"GetTaskResultId(taskId {taskId}, hostId {hostId}) error: {e.Message}");
                return (-1, 100, e.Message);
            }
        }

        /// <summary>
        /// Приведение списка идшников вида "id, id" к списку целых чисел для условия IN
        /// </summary>
        private static string ToSqlIdList(string ids)
        {
            // Only entries that parse as integers survive, and each one is re-emitted in invariant
            // form, so the output holds nothing but digits, signs and commas.
            var parts = new List<string>();
            // A null input acts like an empty string, and the split options drop blank entries and
            // trim spaces. For example, " 5, x, 12,," yields the parts 5 and 12.
            foreach (var item in (ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                if (long.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out long id))
                    parts.Add(id.ToString(CultureInfo.InvariantCulture));
            // With nothing valid left, it returns NULL, so a clause becomes "IN (NULL)". That
            // matches no rows in PostgreSQL, whereas an empty "IN ()" would be a syntax error.
            return parts.Count > 0 ? string.Join(",", parts) : "NULL";
        }
        #endregion

        #region Console methods and functions
        /// <summary>
        /// Получение прав пользователя на таблицу
        /// </summary>
        /// <returns></returns>
        public string GetTableGrants(string tbName, string username)
        {
            using NpgsqlCommand cmd = new NpgsqlCommand("SELECT table_name, concat(tb.grants ,','  ,coalesce(seq.object_type,''), ',',coalesce(seqOwners.object_type,'')) tbGrants\n" +
                                                        @"                           FROM
                             (SELECT table_name, string_agg(privilege_type, ',') as grants
                              FROM
                                (SELECT table_name, privilege_type
                                 FROM information_schema.table_privileges tb
                                 WHERE table_Schema = 'public' " +
                                 " AND table_name = @tbName AND grantee = @username " +
                                 @" AND privilege_type IN('SELECT', 'UPDATE', 'INSERT', 'DELETE') 
                                ) as tbPriviliges
                              GROUP BY  table_name) as tb
                                LEFT OUTER JOIN
                                  (SELECT object_name, object_type  FROM information_schema.role_usage_grants
                                   WHERE grantee = @username  AND privilege_type = 'USAGE' ) as seq
                                   ON seq.object_name = concat(tb.table_name, '_id_seq') 
                                LEFT OUTER JOIN 
	                             (SELECT c.relname as sequence, 'SEQUENCE' as object_type
		                          FROM pg_class c INNER JOIN pg_roles r ON c.relowner = r.oid 
		                          WHERE c.relkind = 'S' AND r.rolname = @username) seqOwners ON seqOwners.sequence = concat(tb.table_name,'_id_seq') ;");
            // Both values are bound as parameters, and null becomes an empty string. The query
            // joins the table's SELECT/UPDATE/INSERT/DELETE grants with a SEQUENCE marker when the
            // user has USAGE on, or owns, the sequence named after the table plus "_id_seq".
            cmd.Parameters.AddWithValue("@tbName", tbName ?? "");
            cmd.Parameters.AddWithValue("@username", username ?? "");
            // The grants subquery drives the outer joins, so a user with none of the four
            // privileges on the table gets no row at all.
            List<object[]>? dt = ExecuteReader(cmd, "GetTableGrants");
            // The second column is the concatenation of three comma-joined parts, and empty parts
            // leave bare commas. For example, grants SELECT,UPDATE with ownership but no USAGE
            // give "SELECT,UPDATE,,SEQUENCE", and Trim removes only surrounding whitespace.
            if (dt != null && dt.Count > 0)
                return (Convert.ToString(dt[0][1]) ?? "").Trim();
            // No row, meaning no privileges on the table, yields an empty string.
            return string.Empty;
        }
        /// <summary>
        /// Получение настроек журналирования
        /// </summary>
        /// <returns></returns>
        public List<object[]> GetLogEventsSettings(NpgsqlConnection? conn = null)
        {
            using NpgsqlCommand cmd = new NpgsqlCommand("SELECT id, event_name, event_desc, trace FROM console_events;");
            // The caller's connection, or null, goes straight to the reader overload that accepts
            // a connection, so settings can be read inside the caller's own session.
            return ExecuteReader(cmd, conn, null, 60, 60, "", "");
        }
        /// <summary>
        /// Выборка данных записей журнала
        /// </summary>
        /// <param name="eventIds"> Выбор из событий - формат "id, id", пустая строка - все</param>
        /// <returns></returns>
        public List<object[]> GetLogData(string eventIds = "")
        {
            // The inner join to console_events means log rows whose eventid has no matching event
            // definition are never returned.
            StringBuilder SQL = new StringBuilder("SELECT l.id, eventid, ev.event_name, logdate, logtext, eventdata, username FROM public.console_log l inner join console_events ev ON l.eventid = ev.id ");
            // A blank or whitespace filter selects every event. Otherwise the ids are filtered
            // through ToSqlIdList, so an input with no valid numbers matches nothing.
            if (!string.IsNullOrWhiteSpace(eventIds))
                SQL.Append($" WHERE l.eventid IN ({ToSqlIdList(eventIds)}) ");
            // Newest entries come first, because ids are ordered descending.
            SQL.Append($"ORDER BY l.id DESC;");

            using NpgsqlCommand cmd = new NpgsqlCommand(SQL.ToString());
            // The result is returned as the helper gives it back, with no further shaping.
            var result = ExecuteReader(cmd, "GetLogData");

            return result;
        }

        /// <summary>
        /// Сохранение настроек
        /// </summary>
        /// <param name="conn"></param>
        public void SaveLogEventSettings(NpgsqlConnection conn, int eventId, string eventName, string eventDesc, bool trace, bool addOnly)
        {
            // The insert is built from a SELECT rather than VALUES, so a WHERE NOT EXISTS guard
            // can be attached to it.
            string SQL = "INSERT INTO console_events(id, event_name, event_desc, trace) ";
            // Text values are escaped with SQLEscape and placed inside single quotes. The boolean
            // is written as a literal true or false.
            string SQLSelect = $"SELECT {eventId}, '{eventName.SQLEscape()}', '{eventDesc.SQLEscape()}',  {(trace ? "true" : "false")} ";
            // The guard makes the insert do nothing when the id already exists, so calling this
            // repeatedly never creates duplicate event rows.
            string SQLOrder = SQL + SQLSelect +
                $"WHERE NOT EXISTS(SELECT * FROM console_events WHERE id = {eventId});";

            // When addOnly is false, a second statement overwrites only the trace flag. The name
            // and description of an existing event are never changed by this method.
            if(!addOnly)
                SQLOrder += $@"
 UPDATE console_events SET trace = {(trace ? "true" : "false")} WHERE id = {eventId};";
            // Both statements go to the server as one command text on the caller's connection.
            ExecuteSQL(SQLOrder, conn);
        }
        #endregion

        #region Task Methods and functions

        /// <summary>
        /// Получение listtaska для отдельного задания
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public List<object[]> GetTaskResult(int taskID)
        {
            // One row per task_result of the task, joined to its host. Column 10 (busy) is true
            // when that host has a result with status 0–3 in any task, not just this one. Column
            // 11 numbers the rows 1..n by host.sort_array within this task only, because
            // ROW_NUMBER is computed after the WHERE filter.
            string sql = @"SELECT host.id, host.hostname, host.platformid, host.state, r.taskid, r.executiontime, r.status, r.requestat, r.result, r.id,
                                  CASE WHEN busyHosts.hostid IS NULL THEN false ELSE true END as busy, ROW_NUMBER() OVER (ORDER BY host.sort_array) as ordernum		
                           FROM public.task_result as r 
                               INNER JOIN public.host ON r.hostid = host.id 
                               LEFT OUTER JOIN (SELECT hostid FROM task_result WHERE status in (0, 1, 2, 3) GROUP BY hostid) busyHosts ON host.id = busyHosts.hostid " +
                           $"WHERE r.taskid = {taskID};";

            using NpgsqlCommand cmd = new NpgsqlCommand(sql);
            // Columns by index: 0 host id, 1 hostname, 2 platformid, 3 host state, 4 taskid, 5
            // executiontime, 6 status, 7 requestat, 8 result, 9 task_result id, 10 busy, 11
            // ordernum.
            return ExecuteReader(cmd, "GetTaskResult");
        }
        /// <summary>
        /// Асинхронное получение listtaska для отдельного задания
        /// </summary>
        /// <param name="taskID"></param>
        /// <returns></returns>
        public async Task<List<object[]>?> GetTaskResultAsync(int taskID)
        {
            // The same query and column order as GetTaskResult, so the two must be changed
            // together.
            string sql = @"SELECT host.id, host.hostname, host.platformid, host.state, r.taskid, r.executiontime, r.status, r.requestat, r.result, r.id,
                                  CASE WHEN busyHosts.hostid IS NULL THEN false ELSE true END as busy, ROW_NUMBER() OVER (ORDER BY host.sort_array) as ordernum	
                           FROM public.task_result as r 
                               INNER JOIN public.host ON r.hostid = host.id 
                               LEFT OUTER JOIN (SELECT hostid FROM task_result WHERE status in (0, 1, 2, 3) GROUP BY hostid) busyHosts ON host.id = busyHosts.hostid " +
                           $"WHERE r.taskid = {taskID} ;";

            using NpgsqlCommand cmd = new NpgsqlCommand(sql);
            // Uses the same ExecuteReader call as the synchronous version under its own name
            // label, and hands the rows back as a completed task.
            return ExecuteReader(cmd, "GetTaskResultAsync");
        }
        /// <summary>
        /// Получение списка заданий, для которых задача выполнена
        /// </summary>
        /// <returns></returns>
        public List<object[]> GetCompletedTasks()
        {
            using NpgsqlCommand cmd = new("SELECT id, commandid, commandtype, startat, displayname, adminname, parameters, allhostCount, comments              \n" +
                                          @"                           FROM
                              (SELECT task.id, task.commandid, task.commandtype, task.startat, task.displayname, task.adminname, task.parameters, task.comments,
                                      coalesce(allhosts.cnt, 0 ) as allhostCount, coalesce(completed.cnt, 0) as completedCount
                               FROM task
                                   LEFT OUTER JOIN  (SELECT taskid, COUNT(*) as cnt FROM task_result GROUP BY taskid) allhosts ON task.id = allhosts.taskid
                                   LEFT OUTER JOIN  (SELECT taskid, COUNT(*) as cnt FROM task_result WHERE status IN (4,5,6,9) GROUP BY taskid) completed ON task.id = completed.taskid
                              ) as tasks
                          WHERE allhostCount > 0 AND allhostCount = completedCount AND startat IS NOT NULL");
            // A task is listed only if it has started, has at least one result, and every result
            // is in status 4, 5, 6 or 9. Example: three hosts with statuses 4, 9, 6 qualify, but
            // 4, 9, 7 do not.
            return ExecuteReader(cmd, "GetCompletedTasks");
        }
        /// <summary>
        /// Получение списка запущенных к выполнению заданий
        /// </summary>
        /// <returns></returns>
        public List<object[]> GetRunnedTasks()
        {
            using NpgsqlCommand cmd = new(@"SELECT id, commandid, commandtype, startat, displayname, adminname, parameters, allhostCount, 
	                          CASE WHEN allhostCount > 0 AND completedCount > 0 THEN ceil(completedCount*100/allhostCount) ELSE 0 END as completedPercento, 
                              comments            
                           FROM
                              (SELECT task.id, task.commandid, task.commandtype, task.startat, task.displayname, task.adminname, task.parameters, task.comments, 
                                      coalesce(allhosts.cnt, 0) as allhostCount, coalesce(completed.cnt, 0) as completedCount, coalesce(runned.cnt, 0) as runnedCount
                               FROM task
                                   LEFT OUTER JOIN (SELECT taskid, COUNT(*) as cnt FROM task_result GROUP BY taskid) allhosts ON task.id = allhosts.taskid
                                   LEFT OUTER JOIN (SELECT taskid, COUNT(*) as cnt FROM task_result WHERE status IN(4,5,6,9) GROUP BY taskid) completed ON task.id = completed.taskid
                                   LEFT OUTER JOIN (SELECT taskid, COUNT(*) as cnt FROM task_result WHERE status IN(0,1,2,3,7) GROUP BY taskid) runned ON task.id = runned.taskid
                           ) as tasks WHERE allhostCount > 0 AND runnedCount > 0 AND runnedCount <= allhostCount AND startat IS NOT NULL");
            // Lists started tasks that have at least one result in status 0–3 or 7. The percent
            // column divides integer counts before ceil is applied, so 1 of 3 completed gives
            // 100/3 = 33. Here comments is column 9, one place later than in the other task lists.
            return ExecuteReader(cmd, "GetRunnedTasks");
        }
        /// <summary>
        /// Получение списка незапуссных заданий
        /// </summary>
        /// <returns></returns>
        public List<object[]> GetBlankedTasks()
        {
            using NpgsqlCommand cmd = new(@"SELECT id, commandid, commandtype, startat, displayname, adminname, parameters, allhostCount, comments                
                           FROM
                              (SELECT task.id, task.commandid, task.commandtype, task.startat, task.displayname, task.adminname, task.parameters, task.comments,
                                      coalesce(allhosts.cnt, 0 ) as allhostCount, coalesce(nosend.cnt, 0 ) as nosendCount
                               FROM task
                                   LEFT OUTER JOIN  (SELECT taskid, COUNT(*) as cnt FROM task_result GROUP BY taskid) allhosts ON task.id = allhosts.taskid
                                   LEFT OUTER JOIN  (SELECT taskid, COUNT(*) as cnt FROM task_result WHERE status = -1 GROUP BY taskid) nosend ON task.id = nosend.taskid
                              ) as tasks
                          WHERE nosendCount = allhostCount;");
            // Lists tasks whose every result is in status -1. A task with no task_result rows also
            // matches, because both counts fall back to 0 through coalesce, and startat is not
            // checked.
            return ExecuteReader(cmd, "GetBlankedTasks");
        }

        /// <summary>
        /// Удаление из результатов задания контроллеров по идшникам из задания
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool DeleteTaskResult(string ids, ConnectionResult con)
        {
            // The id list is built once and used by both the delete and the check, so the two
            // statements cover exactly the same ids.
            string idList = ToSqlIdList(ids);
            // The delete runs on the caller's connection, so it takes part in whatever session
            // state that connection carries.
            ExecuteSQL($"DELETE FROM task_result WHERE id IN ({idList})", con.Connection);
            // Success is judged by reading back. The method returns true only when the follow-up
            // select yields no value, and ids that all fail to parse delete nothing yet still
            // return true.
            int? _RecordsAffected = GetInt($"SELECT id FROM task_result WHERE id IN ({idList})", null, con.Connection);
            return !_RecordsAffected.HasValue;
        }
        /// <summary>
        /// Удаление из результатов задания конкретный контроллер
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool DeleteTaskResult(int id)
        {
            // This overload passes no connection, so the helpers choose it.
            ExecuteSQL($"DELETE FROM task_result WHERE id = {id}");
            // The parameter is reused to hold the read-back id, and no row becomes 0.
            id = GetInt($"SELECT id FROM task_result WHERE id = {id}") ?? 0;
            // True means no row with that id remains, which includes the case where none existed
            // beforehand.
            return id == 0;
        }

        /// <summary>
        /// Получение сводки по заданиям
        /// </summary>
        /// <param name="lastWeeks">взять сводку за последние недели</param>
        /// <returns></returns>
        public List<object[]> GetTotalTaskInfo(int lastWeeks = 0)
        {
            // With no limit the stored function total_task gets NULL. With a limit it gets a
            // timestamp string literal.
            string SQL = "SELECT * FROM total_task(NULL)";
            if (lastWeeks > 0)
            {
                // DateTime.Today is midnight, and each week subtracts 7 days. For example,
                // lastWeeks = 2 gives midnight 14 days before today.
                DateTime lastDate = DateTime.Today.AddDays(-7 * lastWeeks);
                // The format produces a literal PostgreSQL can read as a timestamp, and its time
                // part is always 00:00:00 here.
                SQL = "SELECT * FROM total_task('" + lastDate.ToString("yyyy-MM-dd HH:mm:ss") + "')";
            }

            using NpgsqlCommand cmd = new NpgsqlCommand(SQL);
            return ExecuteReader(cmd, "GetTotalTaskInfo");
        }
        /// <summary>
        /// Получение выполненных и невыполненных заданий
        /// </summary>
        /// <returns></returns>
        public (List<object[]> result, bool success) GetPreparedTasks()
        {
            // GetPrepared has to run first. EXECUTE tasks only works after a prepared statement
            // named tasks exists in the session that runs it.
            GetPrepared();

            // получение выполненных и невыполненных заданий
            string SQL = "EXECUTE tasks;";
            // This string overload of ExecuteReader reports both the rows and a success flag, and
            // both are passed on to the caller.
            var res = ExecuteReader(SQL);
            return (result: res.Result, success: res.Success);
        }
        /// <summary>
        /// Асинхронное получение выполненных и невыполненных заданий
        /// </summary>
        /// <returns></returns>
        public async Task<(List<object[]> result, bool success, string error)> GetAllTasks(ConnectionResult con, string SQL)
        {
            // Runs whatever SQL text the caller supplies on the caller's connection, and returns
            // the helper's rows, success flag and error text unchanged.
            return await ExecuteReaderAsync(SQL, con.Connection);
        }

        /// <summary>
        /// Удаление задачи
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public bool DeleteTask(int taskId, ConnectionResult con)
        {
            using NpgsqlCommand cmd = new NpgsqlCommand($"DELETE FROM public.task WHERE task.id = {taskId}");
            // The delete runs on the caller's connection, and the affected-row count it reports is
            // not used. The outcome is checked by reading back.
            ExecuteNoQuery(cmd, con.Connection);

            // The read-back uses the same connection, so it sees the state the delete left behind
            // in that session.
            int? _RecordsAffected = GetInt($"SELECT id FROM public.task WHERE task.id = {taskId}", 0, con.Connection);
            // This is a lifted comparison on int?, so a null result makes it false. True comes
            // only from a value of zero or less.
            return _RecordsAffected <= 0;
        }
        /// <summary>
        /// Асинхронное удаление составной задачи
        /// </summary>
        /// <returns></returns>
        public async Task<(int N, bool success, string message, Exception exception)> DeleteCompositeTaskAsync(CompositeTask compositeTask, ConnectionResult con)
        {
            // The composite rows are keyed by the start task's id, while the task rows are removed
            // by the ids listed in Steps.
            int startTaskId = compositeTask.StartTaskId;

            // сформируем список идшников задач
            string taskIds = "";
            // Each id is appended with a leading comma, giving ",a,b,c".
            foreach (var addInfo in compositeTask.Steps)
                taskIds += $",{addInfo.TaskId}";
            // Dropping the first character removes the leading comma. With no steps, Substring(1)
            // on the empty string throws ArgumentOutOfRangeException, so at least one step is
            // required.
            taskIds = taskIds.Substring(1);

            // удаление дополнительной информации по задаче,
            // удаление составной задачи
            var sqlCommands = new List<NpgsqlBatchCommand>
                    {
                        new NpgsqlBatchCommand($"DELETE FROM composite WHERE composite_id = {startTaskId};"),
                        new NpgsqlBatchCommand($"DELETE FROM task WHERE id IN ({taskIds});")
                    };

            // Both deletes go in one batch on the caller's connection: composite rows first, then
            // the step tasks. The helper's count, success flag, message and exception are returned
            // as they come.
            return await ExecuteBatchAsync("DeleteCompositeTaskAsync", sqlCommands, con.Connection);
        }
        /// <summary>
        /// Асинхронная проверка наличия задания с указанным идшником у администратора
        /// </summary>
        /// <returns></returns>
        public async Task<int> CheckinTaskIDAsync(int taskID, string adminName)
        {
            // Returns the task id when a task with that id belongs to the given admin name,
            // otherwise 0. A null name is replaced by an empty string and the name is escaped
            // before quoting.
            int result = await GetIntAsync($"SELECT id FROM task WHERE id = {taskID} AND adminname = '{(adminName ?? "").SQLEscape()}'") ?? 0;
            return result;
        }
        #endregion

        #region Host methods and functions
        /// <summary>
        /// Получение разницы в составе ПК в группах
        /// </summary>
        /// <returns></returns>
        public List<object[]> GetExceptedHosts(string exceptGroupsIds, string allSelectedGroupsIds)
        {
            // With no selected groups, this returns the full host rows from GetHosts(-1) instead
            // of the single hostid column the query below produces, so callers get a different row
            // shape in this case.
            if (string.IsNullOrEmpty(allSelectedGroupsIds))
                return GetHosts(-1);

            using NpgsqlCommand cmd = new NpgsqlCommand("SELECT delCandidats.hostid FROM (SELECT hostid FROM group_host WHERE groupid IN (" + ToSqlIdList(exceptGroupsIds) + ") " +
                " GROUP BY hostid) AS delCandidats   LEFT OUTER JOIN (SELECT hostid FROM group_host WHERE groupid IN(" + ToSqlIdList(allSelectedGroupsIds) + ") GROUP BY hostid) allSelected ON delCandidats.hostid = allSelected.hostid WHERE allSelected.hostid IS NULL");
            // Returns hosts in the excluded groups that belong to none of the selected groups.
            // Example: excluded group hosts {1, 2} and selected group hosts {2, 5} give host 1.
            return ExecuteReader(cmd, "GetExceptedHosts");
        }
        /// <summary>
        /// Получение заданий, которые надо разблокировать по прошествии заданного срока
        /// </summary>
        /// <returns></returns>
        public List<object[]> GetUnlockTask()
        {
            // Finds results still in status 0, 1 or 2 whose task started at least 1 hour 10
            // minutes ago by the server clock. Each row is taskid, hostid, status.
            string SQL = "SELECT taskid, hostid, status FROM task_result INNER JOIN task ON task_result.taskid = task.id WHERE status IN(0, 1, 2) AND(task.startat + interval '1 hour 10 min') <= Now() ";
            using NpgsqlCommand cmd = new NpgsqlCommand(SQL);
            // The name label passed here includes parentheses, unlike the labels in the other
            // methods.
            return ExecuteReader(cmd, "GetUnlockTask()");
        }
        /// <summary>
        /// Разблокирование хоста
        /// </summary>
        /// <param name="unlockHours"></param>
        /// <param name="HostIds"></param>
        /// <param name="sourceConnResult"></param>
        /// <returns></returns>
        public async Task<int> UnlockHosts(int unlockHours, string HostIds = "", ConnectionResult? sourceConnResult = null)
        {
            // Counts rows updated across the three passes below.
            int cnt = 0;
            // The connection is either reused from the caller or obtained under the lock timeout.
            // The using disposes the returned wrapper when the method exits.
            using var con = await GetConnectionAsync("UnlockHosts", sourceConnResult, msLockTimeoutMin);
            // Without a usable connection no update runs and the method returns 0.
            if (con.IsSuccess && con.Connection != null)
            {
                // разблокировка одного хоста или
                // разлокировка по типам задач
                string cond = !(string.IsNullOrWhiteSpace(HostIds)) ? $"host.id in ({ToSqlIdList(HostIds)}) AND " : "";
                // The optional host filter ends in AND so it can sit in front of the remaining
                // conditions. An empty HostIds applies the passes to every host, while a non-empty
                // string with no valid ids becomes "host.id in (NULL)" and updates nothing.
                string SQL;
                int res;
                // по висящим просто
                SQL = $@"UPDATE public.host SET blockedby = '', blockedat = null, blockedtask = 0 
                            WHERE {cond} host.blockedby <> '' AND coalesce(blockedtask,0) = 0 AND 
                                   (blockedat + interval '{unlockHours} hour') <= Now(); ";
                using NpgsqlCommand cmd1 = new NpgsqlCommand(SQL);
                // Pass one clears hosts that are blocked but have no blocking task, once blockedat
                // is unlockHours or more in the past. For example, unlockHours = 3 gives interval
                // '3 hour', and a null blockedat never qualifies.
                res = ExecuteNoQuery(cmd1, con.Connection).recordsAffected;
                cnt += res;

                // для задач, которые не составные
                SQL =
                $@"UPDATE host h SET blockedby = '', blockedat = null, blockedtask = 0
                     FROM host INNER JOIN task_result ON host.blockedtask = task_result.taskid AND host.id = task_result.hostid
                              LEFT OUTER JOIN composite ON task_result.taskid = composite.taskid
                     WHERE h.id = host.id AND {cond} composite.id IS NULL AND host.blockedby <> '' AND task_result.status in (4,5,6,7,9,10) AND 
                         (host.blockedat + interval '{unlockHours} hour') <= Now();";
                using NpgsqlCommand cmd2 = new NpgsqlCommand(SQL);
                // Pass two clears hosts blocked by a task that has no composite row, when this
                // host's result for that task is in status 4, 5, 6, 7, 9 or 10. The self-join of
                // host on h.id = host.id ties the updated row to the joined one.
                res = ExecuteNoQuery(cmd2, con.Connection).recordsAffected;
                cnt += res;

                // для задач, которые составные и выполнены
                SQL =
                $@"UPDATE host h SET blockedby = '', blockedat = null, blockedtask = 0
                     FROM host INNER JOIN task_result ON host.blockedtask = task_result.taskid AND host.id = task_result.hostid
                               INNER JOIN composite ON task_result.taskid = composite.taskid
                     WHERE h.id = host.id AND {cond} host.blockedby <> '' AND composite.composite_status IN (5,10,14) AND
                             task_result.status in (4,5,6,7,9,10) AND (host.blockedat + interval '{unlockHours} hour') <= Now()";
                using NpgsqlCommand cmd3 = new NpgsqlCommand(SQL);
                // Pass three does the same for composite tasks, but only when the composite status
                // is 5, 10 or 14. The order of the passes matters: each pass empties blockedby,
                // which the later passes require to be non-empty, so a host is counted at most
                // once.
                res = ExecuteNoQuery(cmd3, con.Connection).recordsAffected;
                cnt += res;
            }
            // The total is the sum of rows that all three passes reported as affected.
            return cnt;
        }
        /// <summary>
        /// Получение хоста по идшнику
        /// </summary>
        /// <param name="hostId"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public async Task<List<object[]>?> GetHostAsync(int hostId, NpgsqlConnection? conn = null)
        {
            // The stored function all_hosts() is filtered by a single id, and the optional
            // connection goes to the async reader.
            string SQL = $"SELECT * FROM all_hosts() WHERE id = {hostId}";
            using NpgsqlCommand cmd = new NpgsqlCommand(SQL);
            return await ExecuteReaderAsync(cmd, conn);
        }
        /// <summary>
        /// Получение хостов по их идшникам
        /// </summary>
        /// <param name="hostIds"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public async Task<List<object[]>?> GetHostsAsync(string hostIds, NpgsqlConnection? conn = null)
        {
            string SQL = "SELECT * FROM all_hosts()";
            // Without ids, every host from all_hosts() is returned. With ids, they are filtered
            // through ToSqlIdList, so unparseable input matches nothing.
            if (!hostIds.Empty()) SQL += $" WHERE id IN ({ToSqlIdList(hostIds)});";
            using NpgsqlCommand? cmd = new NpgsqlCommand(SQL);
            return await ExecuteReaderAsync(cmd, conn);
        }

        /// <summary>
        /// Получение хостов, но с фильтром по группе при групировке
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public List<object[]> GetHosts(int groupId = -1)
        {
            string SQL = "SELECT * FROM all_hosts();";
            // Only a positive group id switches to group_hosts. The default -1, zero and negative
            // values all return every host.
            if (groupId > 0) SQL = $"SELECT * FROM group_hosts({groupId});";

            using NpgsqlCommand cmd = new NpgsqlCommand(SQL);
            // Both functions are read with SELECT *, so the column order is whatever the stored
            // functions define.
            return ExecuteReader(cmd, "GetHosts");
        }
        /// <summary>
        /// Асинхронное получение хостов, но с фильтром по группе при групировке
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public async Task<List<object[]>> GetHostsAsync(int groupId = -1)
        {
            string SQL = "SELECT * FROM all_hosts();";
            // Uses the same group rule as the synchronous GetHosts, so the two must be changed
            // together.
            if (groupId > 0) SQL = $"SELECT * FROM group_hosts({groupId});";
            using NpgsqlCommand cmd = new NpgsqlCommand(SQL);
            return await ExecuteReaderAsync(cmd);
        }

        /// <summary>
        /// Получение списка хостов, на которых выполнялась указанная задача
        /// </summary>
        /// <param name="TaskID"></param>
        /// <param name="con"></param>
        /// <returns></returns>
        public List<object[]> GetTaskHosts(int TaskID, ConnectionResult con)
        {
            // For each host in the task, the columns are: host id, busy (any result in status 0–3
            // in any task), this task's status and result, then the start time and this host's
            // status for the task the host is currently blocked by. The last two are null when
            // there is no such result. Two columns share the name status.
            string sql = "SELECT DISTINCT host.id, CASE WHEN busyHosts.hostid IS NULL THEN false ELSE true END as busy, \n" +
                         @"                              r.status, r.result, btask.startAt, btask.status
                         FROM  public.task_result r INNER JOIN public.host ON r.hostid = host.id 
                               LEFT OUTER JOIN
                                 (SELECT task.id, task_result.hostid, task.startAt, task_result.status
                                  FROM task INNER JOIN task_result ON task.id = task_result.taskid) as btask ON host.blockedtask = btask.id AND host.id = btask.hostid
                               LEFT OUTER JOIN (SELECT hostid FROM task_result WHERE status in (0,1,2,3) GROUP BY hostid) busyHosts ON host.id = busyHosts.hostid " +
                               $"WHERE r.taskid = {TaskID}";

            using NpgsqlCommand cmd = new NpgsqlCommand(sql, con.Connection);
            // DISTINCT removes duplicate host rows when the same combination of values appears
            // more than once.
            List<object[]> result = ExecuteReader(cmd, "GetTaskHosts");
            return result;
        }
        /// <summary>
        /// Получение списка ПК в домене
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public List<object[]> GetDomainHosts(string domain)
        {
            using NpgsqlCommand cmd = new NpgsqlCommand(
                "SELECT host.id, agentid, agentversion,  hostname,  state, statechangedat, statechangereason, lastreportat, blockedby, platformid, COALESCE(sys.osname,'') as osname, sys.is64bitOS, " +
                "CASE WHEN busyHosts.hostid IS NULL THEN false ELSE true END as busy " +
                "FROM public.host LEFT OUTER JOIN host_syssettings AS sys ON host.id = sys.hostid " +
                "LEFT OUTER JOIN (SELECT hostid FROM task_result WHERE status in (0,1,2,3) GROUP BY hostid) busyHosts ON host.id = busyHosts.hostid " +
                "WHERE REPLACE(hostname, concat(SPLIT_PART(host.hostname,'.',1),'.'),'') = @domain");
            // A host's domain is its hostname with the first label and its dot removed, so
            // "pc1.corp.local" gives "corp.local". A name without a dot stays whole, because
            // "pc1." is not found inside "pc1".
            cmd.Parameters.AddWithValue("@domain", domain ?? "");
            return ExecuteReader(cmd, "GetDomainHosts");
        }
        /// <summary>
        /// Получение списка ПК в виде строки
        /// </summary>
        /// <returns></returns>
        public string GetHostsString()
        {
            // The text is built by string concatenation: one line per row, with each value in
            // brackets.
            string str = "";
            string SQL = "SELECT * FROM HOST";
            using var cmd = new NpgsqlCommand(SQL);
            var dt = ExecuteReader(cmd, "GetHostsString");
            if (dt != null && dt.Count > 0)
            {
                foreach (object[] row in dt)
                {
                    foreach (var item in row)
                        str += (item == null ? "null" : $"[{item}]");
                    str += "\n";
                }
                // After the table, the first column of every row is appended once more as a
                // bracketed list on the final line.
                dt.ForEach(row => { str += $"[{row[0]}]"; });
            }

            return str;
        }

        /// <summary>
        /// Получение событий с хоста
        /// </summary>
        /// <param name="HostId"></param>
        /// <returns></returns>
        public List<object[]> GetHostEvents(int HostId)
        {
            // Events come back in ascending id order, with the solved flag in the last column.
            using var cmd = new NpgsqlCommand($"SELECT id, hostid, eventsource, eventlevel, message, eventat, solved FROM public.host_event WHERE hostid = {HostId} ORDER BY id");
            return ExecuteReader(cmd, "GetHostEvents");
        }

        /// <summary>
        /// Получение настроек репозитория
        /// </summary>
        /// <returns></returns>
        public List<object[]> GetAllRepository()
        {
            // Returns only repository rows whose black_label is false. DeleteLabeledRepository
            // removes the complementary set.
            string SQL = "SELECT id, name, repotype, unixdata, parameters, use, black_label, configdata FROM public.repos WHERE black_label = false ORDER BY id;";
            using var cmd = new NpgsqlCommand(SQL);
            return ExecuteReader(cmd, "GetAllRepository");
        }
        /// <summary>
        /// Удаление записей свзанных с repos
        /// </summary>
        /// <param name="conn"></param>
        public void DeleteLabeledRepository(NpgsqlConnection conn)
        {
            string SQL = "DELETE FROM public.repos WHERE black_label = true";
            // The delete runs on the caller's connection.
            ExecuteSQL(SQL, conn);

        }
        /// <summary>
        /// Метод получения архитектуры ОС хоста
        /// </summary>
        /// <param name="HostId"></param>
        /// <returns></returns>
        public int GetAgentArchitecture(int HostId)
        {
            string sql = $"SELECT Is64BitOS FROM HOST_SYSSETTINGS WHERE HostID = {HostId}";
            // No settings row for the host gives 0, because the null result is replaced.
            int? result = GetInt(sql);
            return result ?? 0;
        }

        /// <summary>
        /// Получение описания доменов
        /// </summary>
        /// <returns></returns>
        public List<object[]> GetDomains()
        {
            // Uses the same domain expression as GetDomainHosts, grouped so that each domain
            // appears once. Hosts whose names have no dot contribute their full names.
            using var cmd = new NpgsqlCommand("SELECT domain FROM (SELECT REPLACE(hostname, concat(SPLIT_PART(host.hostname, '.', 1), '.'), '') AS domain FROM public.host GROUP BY domain) src");
            return ExecuteReader(cmd, "GetDomains");
        }
        /// <summary>
        /// Обработка дублей ПК
        /// </summary>
        /// <param name="conn"></param>
        public void DeleteDoubleHosts(NpgsqlConnection conn)
        {
            using var cmd = new NpgsqlCommand("SELECT * FROM drop_twins()");
            // The stored function drop_twins() is run as a non-query on the caller's connection,
            // so any rows it returns are not read.
            ExecuteNoQuery(cmd, conn, null, "DeleteDoubleHosts");
        }
        /// <summary>
        /// Получение набора ПК указанной длины
        /// </summary>
        /// <param name="N"></param>
        /// <returns></returns>
        public List<object[]> GetLicensedHosts(int N)
        {
            // Takes the first N hosts by ascending id, so the same hosts are chosen on every call
            // while the table is unchanged.
            using var cmd = new NpgsqlCommand($"SELECT id FROM host ORDER BY id LIMIT {N};");
            return ExecuteReader(cmd, "GetLicensedHosts");
        }
        #endregion Host methods and functions

        #region Group Methods and functions
        /// <summary>
        /// Получение группы по полю where
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public List<object[]> GetGroups(string where = "")
        {
            string sql = "SELECT id, name, domain, description, author, personal, who_fixed, filter, isolated FROM public.group";
            // The caller passes the condition text without the WHERE keyword. An empty string
            // returns every group.
            if (!string.IsNullOrEmpty(where)) sql += " WHERE " + where;

            using var cmd = new NpgsqlCommand(sql);
            return ExecuteReader(cmd, "GetGroups");
        }

        /// <summary>
        /// Получение группы по ее названию
        /// </summary>
        /// <param name="GroupName"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public int GetGroupIdByName(string GroupName, NpgsqlConnection conn = null)
        {
            // "group" is quoted because group is a reserved word in SQL. ILIKE matches names
            // case-insensitively, and ORDER BY ID DESC makes the newest match come first when
            // several names match.
            string sql = "SELECT ID FROM \"group\" WHERE Name ILIKE '" + GroupName.SQLEscape() + "' ORDER BY ID DESC";
            // The optional connection is passed through, and no match gives 0.
            return GetInt(sql, 0, conn) ?? 0;
        }
        /// <summary>
        /// Получение хоста-группы
        /// </summary>
        /// <param name="HostId"></param>
        /// <param name="GroupId"></param>
        /// <returns></returns>
        public int GetGroupsHostIdById(int HostId, int GroupId)
        {
            string SQL = $"SELECT ID FROM GROUP_HOST WHERE HostID = {HostId} AND GroupID = {GroupId}";
            int? _ReturnValue = GetInt(SQL);

            // Returns the id of the membership row for the host and group pair, or 0 when the host
            // is not in the group.
            return _ReturnValue ?? 0;
        }
        /// <summary>
        /// Получение списка ПК, которые содержатся в заданной группе (Аналог SelectHosts(string where) )
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public async Task<List<int>> GetGroupHosts(int groupId, NpgsqlConnection con = null)
        {
            List<int> hosts = new List<int>();
            string SQL = $"SELECT hostid FROM group_host WHERE groupid = {groupId}";
            // The optional connection is passed to the async reader.
            var res = await ExecuteReaderAsync(SQL, con);
            if (res.Success)
            {
                List<object[]> dt = res.Result;
                // получение результата выполнения запроса
                if (dt != null && dt.Count > 0)
                    foreach (var row in dt)
                        hosts.Add(CommonFunc.DBInt(row[0]));
            }
            // A failed query or an empty group both give an empty list, so callers cannot tell the
            // two apart from the result alone.
            return hosts;
        }
        /// <summary>
        /// Получение для указанных приемников групп, при этом из информации исключаются группы заданий
        /// </summary>
        /// <param name="hosts"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public List<object[]> GetGroupsForHosts(int[] hosts, NpgsqlConnection? conn = null)
        {
            // One row per host: an array of its group ids, an isolated flag that is true if any of
            // its groups is isolated, and serverside. Hosts without groups get a null array and
            // isolated false through coalesce.
            string sql =
                @"SELECT host.id, hostGroups.groupsArr, coalesce(hostGroups.isolated, false) as isolated, host.serverside FROM host LEFT OUTER JOIN (SELECT group_host.hostid, array_agg(g.id) as groupsArr, BOOL_OR(g.isolated) as isolated FROM group_host INNER JOIN public.group g ON group_host.groupid = g.id GROUP BY group_host.hostid) hostGroups ON host.id = hostGroups.hostid ";
            // An empty array means no filter, so every host is returned.
            if (hosts.Length > 0)
                sql += " WHERE host.id = ANY (@ids)";

            using var cmd = new NpgsqlCommand(sql);
            // The parameter is added only when the clause refers to it. The int array is passed as
            // a PostgreSQL array for ANY.
            if(hosts.Length > 0)
                cmd.Parameters.AddWithValue("@ids", hosts);
            // The caller's connection, or null, goes to the reader overload that accepts a
            // connection, with this method's name as its label.
            List<object[]> rows = ExecuteReader(cmd, conn, null, 60, 60, "GetGroupsForHosts", "");

            return rows;
        }

        #endregion Group Methods and functions

    }
}
