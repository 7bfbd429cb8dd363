/*
 * Builds and runs PostgreSQL queries over host records, task results, performance test runs and
 * installed products, and also returns ready-made diagnostic query text. Most methods build SQL
 * text, wrap it in an NpgsqlCommand, and pass it to the class's ExecuteReader, ExecuteScalar,
 * ExecuteNoQuery or ExecuteSQL helpers, along with an optional connection. They return raw rows as
 * object arrays or small converted values. Host lists arrive as comma-separated strings and go
 * through HostIdArray into an integer array bound as @host_array. The diagnostic methods near the
 * end only return SQL strings for a caller to run, and Dispose closes the listeners and the
 * connection manager this engine owns.
 */
namespace Welletec.GARVANEX.PGSQL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Npgsql;
    using Welletec.GARVANEX.Common;
    public partial class PGSQLEngine : IPGSQL, IDisposable
    {
        /// <summary>
        /// Returns a parenthesised subquery aliased "actual" that picks one task_result row per
        /// host, for callers to splice into a FROM or JOIN. HostId 0 means all hosts. The column
        /// named taskid holds task_result.id, not task_result.taskid.
        /// </summary>
        public string GetActualSQL(int HostId = 0)
        {
            string WhereClause = "";

            // Any nonzero HostId narrows the inner CTE to that host before the weights are
            // computed.
            if (HostId != 0)
                WhereClause = $" WHERE hostid = {HostId} ";

            // Statuses map to weights 0 or 2 -> 0, 1 -> 1, 3 -> 2, anything else -> 3. Each host
            // keeps its lowest weight, and among rows with that weight the highest id wins.
            // Example: rows 10 (status 3), 11 (status 1) and 12 (status 4) give weights 2, 1 and
            // 3, so row 11 is picked; adding row 13 with status 0 (weight 0) makes 13 the pick.
            return " (SELECT r.id as taskid, r.status, r.hostid \n                       FROM task_result as r INNER JOIN\n                         (WITH cte_actual AS \n                         (SELECT id, hostid, status, CASE WHEN status IN (0,2) THEN 0 ELSE CASE WHEN status = 1 THEN 1 ELSE CASE WHEN status = 3 THEN 2 ELSE 3 END END END as weight FROM public.task_result " + WhereClause + ") SELECT cte_actual.hostid, MAX(cte_actual.id) as id\n                          FROM cte_actual INNER JOIN \n                             (SELECT hostid, MIN(weight) as weight FROM cte_actual GROUP BY hostid) as actualWeight\n                              ON cte_actual.hostid = actualWeight.hostid AND cte_actual.weight = actualWeight.weight\n                          GROUP BY cte_actual.hostid) as actualData ON r.id = actualData.id) as actual ";
        }

        /// <summary>
        /// Same shape as GetActualSQL, aliased "busy", but only rows with status 0, 1 or 2 enter
        /// the CTE. The weight can therefore only be 0 or 1, and hosts with no such rows do not
        /// appear at all.
        /// </summary>
        private string GetBusySQL(int HostId = 0)
        {
            string WhereClause = "";

            // Both branches keep the status filter, so it applies whether or not a host is given.
            if (HostId != 0)
                WhereClause = $" WHERE hostid = {HostId} AND status in (0,1,2) ";
            else
                WhereClause = "WHERE status in (0,1,2)";

            // The fixed text starts with a space before the splice point, so the else branch's
            // clause without a leading space still joins correctly.
            return " (SELECT r.id as taskid, r.status, r.hostid \n                       FROM task_result as r INNER JOIN \n                         (WITH cte_busy AS \n                           (SELECT id, hostid, status, CASE WHEN status IN (0,2) THEN 0 ELSE CASE WHEN status = 1 THEN 1 ELSE CASE WHEN status = 3 THEN 2 ELSE 3 END END END as weight FROM public.task_result " + WhereClause + ") SELECT cte_busy.hostid, MAX(cte_busy.id) as id\n                            FROM cte_busy INNER JOIN \n                               (SELECT hostid, MIN(weight) as weight FROM cte_busy GROUP BY hostid) as busyWeight\n                                ON cte_busy.hostid = busyWeight.hostid AND cte_busy.weight = busyWeight.weight\n                            GROUP BY cte_busy.hostid) as busyData ON r.id = busyData.id) as busy ";
        }

        public List<object[]> GetHostBusyTasks(int HostId, int ExcludeTaskId)
        {
            // Column order matters to callers: index 0 is task.id, 10 is the result status, and 13
            // is task_result.id.
            string strSQL =
                "SELECT task.id , task.commandid, task.commandtype, task.startat, task.really_started, task.displayname, task.adminname, task.parameters, task.comments,  r.executiontime, r.status, r.requestat, r.result, r.id FROM task INNER JOIN task_result r ON task.id = r.taskid ";

            // Statuses 0 through 3 count as busy here, which is wider than GetBusySQL. An
            // ExcludeTaskId of 0 disables the exclusion.
            strSQL += $"WHERE r.hostid = {HostId} AND r.status in (0,1,2,3) " + (ExcludeTaskId != 0 ? $" AND task.id != {ExcludeTaskId}" : "");

            // Newest tasks come first.
            strSQL += " ORDER BY task.id DESC";

            using (NpgsqlCommand cmd = new NpgsqlCommand(strSQL))
                return ExecuteReader(cmd, "GetHostBusyTasks");
        }

        /// <summary>
        /// Starts a performance test row stamped with the server time and returns its new id, or
        /// null when nothing came back.
        /// </summary>
        public int? StartTest(string username, Npgsql.NpgsqlConnection conn = null)
        {
            // A null username is interpolated as nothing, so it is stored as an empty string.
            string strSQL = 
                "INSERT INTO performance_test(start_time, username) VALUES (NOW(), '" + username?.SQLEscape() + "') " +
                "RETURNING id;";

            // Only the row list from the helper's tuple is used; the other two parts are
            // discarded.
            var (result, _, _) = ExecuteReader(strSQL, conn);
            if (result != null && result.Count > 0)
                return CommonFunc.DBInt(result[0][0]);
            else
                return null;
        }

        /// <summary>
        /// Stamps stop_time on a test. RETURNING yields a row only when the id exists, so an
        /// unknown id gives null.
        /// </summary>
        public int? StopTest(int testId, Npgsql.NpgsqlConnection conn = null)
        {
            // Running this twice on the same id overwrites stop_time with the later time.
            string strSQL =
                "UPDATE performance_test t " +
                "SET stop_time = NOW() " +
                $"WHERE t.id = {testId} " +
                "RETURNING t.id;";

            var (result, _, _) = ExecuteReader(strSQL, conn);
            if (result != null && result.Count > 0)
                return CommonFunc.DBInt(result[0][0]);
            else
                return null;
        }

        /// <summary>
        /// Lists tests still running: no stop_time, started since midnight of the server's current
        /// date, and ordered by id.
        /// </summary>
        public List<object[]> ReadTestFromDB(Npgsql.NpgsqlConnection conn = null)
        {
            string strSQL =
                "SELECT id, username, start_time FROM performance_test WHERE stop_time is null AND start_time >= CURRENT_DATE ORDER BY id";

            var (result, _, _) = ExecuteReader(strSQL, conn, null, 60, 60, "ReadTestFromDB");
            return result;
        }

        public int? LastTestId(string username, Npgsql.NpgsqlConnection conn = null)
        {
            // Both branches keep the tests username started today, so the result is that user's
            // highest test id today, or null when there are none.
            string strSQL =
                "SELECT MAX(id) FROM (\n                    SELECT id FROM performance_test WHERE start_time >= CURRENT_DATE AND username = @username\n\n                        UNION ALL\n                    SELECT id FROM performance_test WHERE start_time >= CURRENT_DATE AND username = @username\n                ) AS data;";

            // The username is bound as a parameter; a null name becomes an empty string and so
            // matches only tests stored with an empty username.
            using (NpgsqlCommand cmd = new NpgsqlCommand(strSQL))
            {
                cmd.Parameters.AddWithValue("username", username ?? "");
                // MAX over no rows returns DBNull, which is not an int, so the `as int?` cast
                // gives null.
                return ExecuteScalar(cmd, conn).value as int?;
            }
        }

        /// <summary>
        /// Records one event for a test, together with memory and connection-error counters and a
        /// variables text.
        /// </summary>
        public void WriteTestEvent(int testId, string app, string testEvent, long memory, long connectionError, string variables,
            Npgsql.NpgsqlConnection conn = null)
        {
            // A null app or variables value is interpolated as nothing, which stores ''; testEvent
            // has no null check before SQLEscape.
            string strSQL = 
                "INSERT INTO performance_test_event (testid, event_time, appname, test_event, memory, total_connection_error, variables) " +
                $"VALUES ({testId}, NOW(), '{app?.SQLEscape()}', '{testEvent.SQLEscape()}', {memory}, {connectionError}, '{variables?.SQLEscape()}');";

            // msLockTimeoutMin and 300 are passed through to ExecuteSQL unchanged.
            ExecuteSQL(strSQL, conn, null, "WriteTestEvent", false, msLockTimeoutMin, 300);
        }

        /// <summary>
        /// Returns the collation, ctype and encoding name of the named database; an unknown or null
        /// name matches no row.
        /// </summary>
        public List<object[]> GetDatcollate(string dbName, Npgsql.NpgsqlConnection conn = null)
        {
            string sql = "SELECT datcollate, datctype, pg_encoding_to_char(encoding) as encodingName FROM pg_database WHERE datname = '" + dbName?.SQLEscape() + "'; ";
            using (NpgsqlCommand command = new NpgsqlCommand(sql))
            {
                return ExecuteReader(command, conn, null, 60, 60, "GetDatcollate");
            }
        }

        /// <summary>
        /// Sets or clears the block on the hosts in HostIds. It returns true when at least one host
        /// row changed, together with the helper's error message.
        /// </summary>
        public (bool, string) OccupyHost(string HostIds, bool occupy, int TaskId = 0, string Username = "")
        {
            string sql;

            // Occupying overwrites any existing block, with no check of who held it before.
            if (occupy)
                sql = $"UPDATE host SET blockedby = '{Username?.SQLEscape()}', blockedat = Now(), blockedtask = {TaskId} WHERE id = ANY(@host_array)";
            else
            {
                // Releasing resets all three block columns; blockedat goes back to NULL rather
                // than a time.
                sql = "UPDATE host SET blockedby = '', blockedtask = 0, blockedat = NULL WHERE id = ANY(@host_array) ";
                // With a username, only hosts blocked by that same user are released, so another
                // user's block stays in place and can make the result false.
                if (!string.IsNullOrWhiteSpace(Username))
                    sql += " AND blockedby = '" + Username.SQLEscape() + "'";
            }
                
            using (NpgsqlCommand command = new NpgsqlCommand(sql))
            {
                // HostIdArray runs before the query. A non-numeric entry throws here, and an empty
                // list binds an empty array that matches no host.
                command.Parameters.AddWithValue("host_array", NpgsqlTypes.NpgsqlDbType.Integer | NpgsqlTypes.NpgsqlDbType.Array, HostIdArray(HostIds));
                // Only the affected row count and the error message are used from the helper's
                // result.
                var (rows, _, errMess, _) = ExecuteNoQuery(command);
                return (rows > 0, errMess);
            }
        }

        /// <summary>
        /// Blocks, for one user, every host that has a task_result row for the given task,
        /// recording the task as blockedtask.
        /// </summary>
        public async Task<(bool, string)> OccupyTaskHosts(int taskId, string username)
        {
            string sql = $"UPDATE host SET blockedby = '{username?.SQLEscape()}', blockedat = Now(), blockedtask = {taskId} WHERE id IN (SELECT hostid FROM task_result WHERE taskid = {taskId});";

            using (NpgsqlCommand command = new NpgsqlCommand(sql))
            {
                var (rows, _, errMess, _) = await ExecuteNoQueryAsync(command);
                // False means no host was updated, for example when the task has no results.
                return (rows > 0, errMess);
            }
        }

        /// <summary>
        /// Lists block details for the given hosts, or for all hosts when HostIds is blank.
        /// </summary>
        public async Task<List<object[]>> GetHostBlockedByAsync(string HostIds, Npgsql.NpgsqlConnection conn = null)
        {
            // The LEFT JOIN keeps unblocked hosts with null startat and status. The join on hostid
            // as well as task id picks that host's own result of the blocking task.
            string strSQL =
                    "SELECT host.id, blockedby, blockedat, blockedtask, btask.startat, btask.status\n                           FROM host \n                             LEFT OUTER JOIN\n                                 (SELECT task.id, task_result.hostid, task.startAt, task_result.status\n                                  FROM task INNER JOIN task_result ON task.id = task_result.taskid) as btask ON host.blockedtask = btask.id AND host.id = btask.hostid ";

            // The WHERE clause and the parameter are added under the same condition, so the SQL
            // and its parameters always agree.
            if (!string.IsNullOrWhiteSpace(HostIds))
                strSQL += "WHERE host.id = ANY(@host_array)";

            using (NpgsqlCommand command = new NpgsqlCommand(strSQL))
            {
                if (!string.IsNullOrWhiteSpace(HostIds))
                    command.Parameters.AddWithValue("host_array", NpgsqlTypes.NpgsqlDbType.Integer | NpgsqlTypes.NpgsqlDbType.Array, HostIdArray(HostIds));

                return await ExecuteReaderAsync(command, conn);
            }
        }

        /// <summary>
        /// Turns "3, 7,,12 " into [3, 7, 12]: empty pieces are dropped and spaces trimmed. A null
        /// input gives an empty array, and a non-integer piece makes int.Parse throw.
        /// </summary>
        private static int[] HostIdArray(string hostIds) =>
            (hostIds ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(s => int.Parse(s, System.Globalization.CultureInfo.InvariantCulture))
                .ToArray();

        /// <summary>
        /// Like GetHostBlockedByAsync, but limited to the hosts that have a result for taskId. The
        /// inner join repeats a host once for each of its results for that task.
        /// </summary>
        public async Task<List<object[]>> GetTaskHostBlockedByAsync(int taskId, Npgsql.NpgsqlConnection conn = null)
        {
            string strSQL =
                    $"SELECT host.id, host.blockedby, host.blockedat, host.blockedtask, btask.startat, btask.status\n                            FROM host \n                               INNER JOIN (SELECT hostid FROM task_result WHERE task_result.taskid = {taskId}) as tr ON host.id = tr.hostid \n                               LEFT OUTER JOIN\n                                 (SELECT task.id, task_result.hostid, task.startAt, task_result.status\n                                  FROM task INNER JOIN task_result ON task.id = task_result.taskid) as btask ON host.blockedtask = btask.id AND host.id = btask.hostid ";

            using (NpgsqlCommand command = new NpgsqlCommand(strSQL))
            {
                return await ExecuteReaderAsync(command, conn);
            }
        }
        
        //Получить список установленных для узла продуктов с кодом обновления (только 1 запись)
        public List<object[]> GetProductForHost(string AgentId, Guid ProductCode)
        {
            // The WHERE on H.AgentId drops rows whose host did not match, so the LEFT JOIN returns
            // the same rows an inner join would.
            string strSql = @"
                SELECT 
	                i.PackageCode, 
	                i.ProductVersion,
                    i.UpgradeCode
                FROM host_installed_product p INNER JOIN installed i ON p.installed_id = i.id LEFT JOIN HOST AS H ON (P.HostID = H.ID)
                WHERE H.AgentId = @AgentId AND i.ProductCode = @ProductCode";

            NpgsqlCommand cmd = new NpgsqlCommand(strSql);
            using (cmd)
            {
                // Agent id and product code are bound as parameters rather than built into the
                // text.
                cmd.Parameters.AddWithValue("AgentId", AgentId);
                cmd.Parameters.AddWithValue("ProductCode", ProductCode);

                return ExecuteReader(cmd, "GetProductForHost");
            }
        }

        //Получить список установленных для узла продуктов с кодом обновления (только 1 запись)
        public List<object[]> GetProductForHost(string AgentId, string ProductName)
        {
            // Same lookup by product name; the first column is the product code here, where the
            // Guid overload returns the package code.
            string strSql = @"
                SELECT 
	                i.Productcode, 
	                i.ProductVersion,
                    i.UpgradeCode
                FROM host_installed_product p INNER JOIN installed i ON p.installed_id = i.id LEFT JOIN HOST AS H ON (P.HostID = H.ID)  " +
                    $"WHERE H.AgentId = '{AgentId.SQLEscape()}' AND i.ProductName = '{ProductName.SQLEscape()}'";

            using (NpgsqlCommand cmd = new NpgsqlCommand(strSql))
                return ExecuteReader(cmd, "GetProductForHost");
        }

        //Получить признак установленного для узла патча для определённого продукта
        // Возвращает true когда патч установлен
        public bool GetPatchForProductForHost(string AgentId, Guid ProductCode, Guid PatchCode)
        {
            // Counts patch records for the host's installation of the product with the given patch
            // code.
            string strSql = @"
                SELECT COUNT(p.id)
                FROM host_installed_patch AS p INNER JOIN installed i ON p.installed_id = i.id
                LEFT JOIN HOST AS H ON (P.HostID = H.ID)
                WHERE H.AgentId = @AgentId AND i.ProductCode = @ProductCode AND p.PatchCode = @PatchCode";

            NpgsqlCommand cmd = new NpgsqlCommand(strSql);
            using (cmd)
            {
                cmd.Parameters.AddWithValue("AgentId", AgentId);
                cmd.Parameters.AddWithValue("ProductCode", ProductCode);
                cmd.Parameters.AddWithValue("PatchCode", PatchCode);

                // Any count above zero means the patch is present.
                return (GetInt64(cmd) > 0);
            }
        }

        //Получить список установленных продуктов для узла (только 1 запись), если передать пустую строку - вернёт для всех узлов
        public List<object[]> GetHostsForProduct(string HostIds, Guid ProductCode)
        {
            // Each row is a host id followed by package code, version and upgrade code of that
            // host's install of the product.
            string strSql =
                @"SELECT
                    H.Id,  
	                i.PackageCode, 
	                i.ProductVersion,
                    i.UpgradeCode
                FROM host_installed_product AS P INNER JOIN installed i ON p.installed_id = i.id 
                LEFT JOIN HOST AS H ON P.HostID = H.ID ";
            
            // Only null or "" selects all hosts. A whitespace-only string takes the other branch,
            // parses to an empty array, and returns no rows.
            if (string.IsNullOrEmpty(HostIds))
                strSql += "WHERE i.ProductCode = @ProductCode";
            else
                strSql += "WHERE H.id = ANY(@host_array) AND i.ProductCode = @ProductCode";

            NpgsqlCommand cmd = new NpgsqlCommand(strSql);
            using (cmd)
            {
                cmd.Parameters.AddWithValue("ProductCode", ProductCode);
                // The parameter check matches the WHERE branch above, so @host_array is bound
                // exactly when the SQL uses it.
                if (!string.IsNullOrEmpty(HostIds))
                    cmd.Parameters.AddWithValue("host_array", NpgsqlTypes.NpgsqlDbType.Integer | NpgsqlTypes.NpgsqlDbType.Array, HostIdArray(HostIds));

                return ExecuteReader(cmd, "GetHostsForProduct");
            }
        }

        //Получить список установленных продуктов для узла (только 1 запись), если передать пустую строку - вернёт для всех узлов
        public List<object[]> GetHostsForProduct(string HostIds, string ProductName)
        {
            // Same as the Guid overload, but matched by product name, with the product code as the
            // second column.
            string strSql =
                @"SELECT
                    H.Id,  
	                i.Productcode, 
	                i.ProductVersion,
                    i.UpgradeCode
                FROM host_installed_product AS P INNER JOIN installed i ON p.installed_id = i.id 
                LEFT JOIN HOST AS H ON P.HostID = H.ID ";

            if (string.IsNullOrEmpty(HostIds))
                strSql += "WHERE i.ProductName = '" + ProductName.SQLEscape() + "'";
            else
                strSql += $"WHERE H.id = ANY(@host_array) AND i.ProductName = '{ProductName.SQLEscape()}'";

            NpgsqlCommand cmd = new NpgsqlCommand(strSql);
            using (cmd)
            {
                if (!string.IsNullOrEmpty(HostIds))
                    cmd.Parameters.AddWithValue("host_array", NpgsqlTypes.NpgsqlDbType.Integer | NpgsqlTypes.NpgsqlDbType.Array, HostIdArray(HostIds));
                return ExecuteReader(cmd, "GetHostsForProduct");
            }
        }

        //Получить список узлов, для которых установлен патч, выделить отдельно не установленные узлы
        public List<object[]> GetHostsForPatchForProduct(int[] hostArray, Guid ProductCode, Guid PatchCode)
        {
            // cnt counts matching patch records per host. COALESCE turns missing hosts into 0, so
            // a row with cnt 0 is a host that has the product but not the patch.
            string strSql = @"SELECT  hip.hostid, 
                                    i.PackageCode, 
                                    i.ProductVersion,
                                    i.UpgradeCode,
	                                coalesce(pa.cnt,0) as cnt
                            FROM host_installed_product hip INNER JOIN installed i ON hip.installed_id = i.id 
                                 JOIN host h ON (hip.hostid = h.id) 
                                 LEFT JOIN 
                                    (SELECT hipa.hostid, COUNT(hipa.id) AS cnt 
                                     FROM host_installed_patch hipa
                                        INNER JOIN installed i ON hipa.installed_id = i.id
                                        INNER JOIN installed_patch ip ON hipa.installed_id = ip.installed_id AND ip.patch_hash = hipa.patch_hash
                                     WHERE i.productcode = @ProductCode AND ip.patchCode = @PatchCode 
                                     GROUP BY hostid) as pa ON h.id = pa.hostid  
                           WHERE i.ProductCode = @ProductCode ";

            // A null or empty hostArray leaves the filter off and covers all hosts with the
            // product.
            if (hostArray != null && hostArray.Length > 0)
                strSql += @" AND h.id = ANY(@host_array)";

            NpgsqlCommand cmd = new NpgsqlCommand(strSql);
            using (cmd)
            {
                cmd.Parameters.AddWithValue("ProductCode", ProductCode);
                cmd.Parameters.AddWithValue("PatchCode", PatchCode);

                if (hostArray != null && hostArray.Length > 0)
                    cmd.Parameters.AddWithValue("host_array", NpgsqlTypes.NpgsqlDbType.Integer | NpgsqlTypes.NpgsqlDbType.Array, hostArray);

                return ExecuteReader(cmd, "GetHostsForPatchForProduct");
            }
        }

        /// <summary>
        /// Returns display name, obsolete flag and superseded flag for each patch of the product,
        /// sorted by name; the list is empty when there are none.
        /// </summary>
        public List<(string, bool, bool)> GetPatches(Guid ProductCode, Npgsql.NpgsqlConnection conn)
        {
            List<(string, bool, bool)> patches = new();
            
            string sql =
                "SELECT ip.displayname, ip.isobsoleted, ip.issuperseded \n                           FROM installed_patch ip INNER JOIN installed i ON i.id = ip.installed_id \n                           WHERE i.productcode = @ProductCode ORDER BY ip.displayname;";
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("ProductCode", ProductCode);

                // The records may be null, which the check below handles before the loop.
                List<object[]> records = ExecuteReader(cmd, conn, null, 60, 60, "GetPatches");
                if (records != null && records.Count() > 0)
                { 
                    foreach(object[] rec in records)
                        patches.Add((rec[0].DBString(), rec[1].DBBool(), rec[2].DBBool()));
                }

                return patches;
            }
        }

        /// <summary>
        /// Returns how many product installations lack the given patch, or 0 when the query returns
        /// nothing.
        /// </summary>
        public int GetHostsCountForPatchForProduct(Guid ProductCode, Guid PatchCode, Npgsql.NpgsqlConnection conn)
        {
            // The CASE yields NULL for rows that have the patch, so COUNT returns only the number
            // of matching product rows without the patch.
            string strSql =
                @"SELECT COUNT(CASE WHEN pa.hostid is null THEN 1 END) as cnt                            
                            FROM host_installed_product hip INNER JOIN installed i ON hip.installed_id = i.id                                
                                 LEFT JOIN 
                                    (SELECT hipa.hostid, COUNT(hipa.id) AS cnt 
                                     FROM host_installed_patch hipa
                                        INNER JOIN installed i ON hipa.installed_id = i.id
                                        INNER JOIN installed_patch ip ON hipa.installed_id = ip.installed_id AND ip.patch_hash = hipa.patch_hash
                                     WHERE i.productcode = @ProductCode AND ip.patchCode = @PatchCode 
                                     GROUP BY hostid) as pa ON hip.hostid = pa.hostid  
                            WHERE i.ProductCode = @ProductCode";

            NpgsqlCommand cmd = new NpgsqlCommand(strSql);
            using (cmd)
            {
                cmd.Parameters.AddWithValue("ProductCode", ProductCode);
                cmd.Parameters.AddWithValue("PatchCode", PatchCode);

                List<object[]> records = ExecuteReader(cmd, conn, null, 60, 60, "GetHostsCountForPatchForProduct");
                // The COUNT query gives exactly one row, so the first cell holds the total.
                if (records != null && records.Count() > 0)
                    return records[0][0].DBInt();
                else
                    return 0;
            }
        }

        /// <summary>
        /// Tears down what this engine owns; call it once the engine is no longer used.
        /// </summary>
        public void Dispose()
        {
            // Listeners exist only in full-function mode, so only then are they closed and their
            // connection disposed.
            if (FullFunctionally)
            { 
                // Waits at most five seconds; if closing takes longer, disposal goes on anyway
                // with the listener connection.
                CloseListenersAsync().Wait(TimeSpan.FromSeconds(5));
                ListenerConn?.Dispose();
            }

            // A rented connection manager belongs to someone else and is left open; only one this
            // engine created is disposed.
            if (!_rentedManager)
                ConnManager?.Dispose();
        }

        /// <summary>
        /// Returns query text only. It groups pg_stat_activity by database and application, and
        /// rates each group: over 10 active sessions is high load, otherwise any waiting session
        /// means waiting, otherwise an average active query time over one second means slow. For
        /// example, 12 active sessions with some waiting is reported as high load. The methods that
        /// follow also return text only, covering top indexes, unused indexes, active queries,
        /// blocked locks, large tables, database sizes, settings and autovacuum stats.
        /// </summary>
        public string ShowConnections() => 
            "WITH current_stats AS (\n                SELECT \n\t                datname, \n                    application_name,\n                    COUNT(*) as connections,\n                    COUNT(*) FILTER (WHERE state = 'active') as active,\n                    COUNT(*) FILTER (WHERE state = 'idle') as idle,\n                    COUNT(*) FILTER (WHERE wait_event IS NOT NULL) as waiting,\n                    ROUND(AVG(EXTRACT(EPOCH FROM (now() - query_start))) FILTER (WHERE state = 'active'), 3) as avg_query_time,\n                    NOW() as snapshot_time\n                FROM pg_stat_activity    \n                GROUP BY datname, application_name\n            )\n            SELECT \n                datname as dbName,\n                COALESCE(application_name, 'unknown') as application,\n                connections,\n                active,\n                idle,\n                waiting,\n                avg_query_time,\n                snapshot_time,\n                CASE \n                    WHEN active > 10 THEN '⚠\uFE0F HIGH LOAD'\n                    WHEN waiting > 0 THEN '⏳ WAITING'\n                    WHEN avg_query_time > 1 THEN '🐌 SLOW QUERIES'\n                    ELSE '✅ OK'\n                END as status\n            FROM current_stats\n            ORDER BY connections DESC;";

        //Анализ индексов
        public string MostUsedIndexes() =>
                        @"SELECT 
                                schemaname || '.' || relname AS table_name,
                                indexrelname AS index_name,
                                idx_scan AS index_scans,
                                idx_tup_read AS rows_read,
                                idx_tup_fetch AS rows_fetched,
                                pg_size_pretty(pg_relation_size(indexrelid)) AS index_size
                            FROM pg_stat_user_indexes 
                            WHERE idx_scan > 0
                            ORDER BY idx_scan DESC
                            LIMIT 20;";

        //Поиск неиспользуемых индексов
        public string UnusedIndexes() =>
            @"SELECT schemaname || '.' || relname AS table_name,
                                  indexrelname AS index_name,
                                  pg_size_pretty(pg_relation_size(indexrelid)) AS index_size,
                                  idx_scan AS index_scans
                            FROM pg_stat_user_indexes 
                            WHERE idx_scan = 0
                            ORDER BY pg_relation_size(indexrelid) DESC
                            LIMIT 20;";

        //Анализ активных запросов
        public string ActiveQueries() =>
            @"SELECT pid, usename, application_name, client_addr, state, query,
                                  age(now(), query_start) AS duration
                            FROM pg_stat_activity 
                            WHERE state != 'idle'  AND query IS NOT NULL AND query NOT LIKE 'SELECT pid, usename, application_name, client_addr, state, query%'
                            ORDER BY duration DESC;";

        //Поиск deadlock'ов
        public string Deadlocks() =>
            @"SELECT 
                                blocked_locks.pid AS blocked_pid,
                                blocked_activity.query AS blocked_query,
                                blocking_locks.pid AS blocking_pid,
                                blocking_activity.query AS blocking_query
                            FROM pg_catalog.pg_locks blocked_locks
                            JOIN pg_catalog.pg_stat_activity blocked_activity ON blocked_activity.pid = blocked_locks.pid
                            JOIN pg_catalog.pg_locks blocking_locks ON blocking_locks.locktype = blocked_locks.locktype
                                AND blocking_locks.DATABASE IS NOT DISTINCT FROM blocked_locks.DATABASE
                                AND blocking_locks.relation IS NOT DISTINCT FROM blocked_locks.relation
                                AND blocking_locks.page IS NOT DISTINCT FROM blocked_locks.page
                                AND blocking_locks.tuple IS NOT DISTINCT FROM blocked_locks.tuple
                                AND blocking_locks.virtualxid IS NOT DISTINCT FROM blocked_locks.virtualxid
                                AND blocking_locks.transactionid IS NOT DISTINCT FROM blocked_locks.transactionid
                                AND blocking_locks.classid IS NOT DISTINCT FROM blocked_locks.classid
                                AND blocking_locks.objid IS NOT DISTINCT FROM blocked_locks.objid
                                AND blocking_locks.objsubid IS NOT DISTINCT FROM blocked_locks.objsubid
                                AND blocking_locks.pid != blocked_locks.pid
                            JOIN pg_catalog.pg_stat_activity blocking_activity ON blocking_activity.pid = blocking_locks.pid
                            WHERE NOT blocked_locks.GRANTED;";

        //Анализ больших таблиц
        public string BigTables() =>
            @"SELECT 
                                schemaname || '.' || tablename AS table_name,
                                pg_size_pretty(pg_total_relation_size(schemaname || '.' || tablename)) AS total_size,
                                pg_size_pretty(pg_relation_size(schemaname || '.' || tablename)) AS table_size,
                                pg_size_pretty(pg_total_relation_size(schemaname || '.' || tablename) - 
                                               pg_relation_size(schemaname || '.' || tablename)) AS index_size,
                                n_live_tup AS row_count
                            FROM pg_tables 
                            JOIN (SELECT schemaname, relname AS tablename, n_live_tup FROM pg_stat_user_tables) AS st USING (schemaname, tablename)
                            ORDER BY pg_total_relation_size(schemaname || '.' || tablename) DESC
                            LIMIT 20;";

        //Размер базы данных
        public string DBSize() =>
            @"SELECT 
                            datname AS database_name,
                            pg_size_pretty(pg_database_size(datname)) AS size
                        FROM pg_database 
                        ORDER BY pg_database_size(datname) DESC;";

        //Проверка настроек производительности
        public string PerformanceSettings() =>
            @"SELECT  *
                           FROM pg_settings 
                           WHERE name IN (
                                'shared_buffers',
                                'effective_cache_size',
                                'work_mem',
                                'maintenance_work_mem',
                                'max_connections',
                                'checkpoint_completion_target',
                                'wal_buffers',
                                'default_statistics_target'
                           )
                           ORDER BY name;";

        //Анализ статистики автовакуума
        public string VacuumStat() =>
            @"SELECT 
                                schemaname,
                                relname,
                                autovacuum_count,
                                autoanalyze_count,
                                date_trunc('hour', last_autovacuum) AS last_autovacuum_hour,
                                date_trunc('hour', last_autoanalyze) AS last_autoanalyze_hour
                            FROM pg_stat_user_tables
                            ORDER BY last_autovacuum DESC NULLS LAST
                            LIMIT 20;";

        /// <summary>
        /// Holds a column's name, position and a length that starts at 5.
        /// </summary>
        public class TableColumn
        {
            public string Name { get; set; } = string.Empty;
            public int Index { get; set; }
            /// <summary>
            /// Starts at 5, so even a short or empty name has a length of 5.
            /// </summary>
            public int MaxLength { get; set; } = 5;
        }
    }
}
