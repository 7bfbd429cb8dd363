/*
 * Builds and runs the PostgreSQL statements behind host groups, host deletion, inventory lookups,
 * performance history, events, signatures and console settings, as part of the shared engine
 * class. Each method composes SQL text or a parameterised NpgsqlCommand and passes it to the
 * engine's ExecuteNoQuery, ExecuteReader, ExecuteSQL or Get* helpers, optionally on a
 * caller-supplied connection. Query methods return rows as object arrays in select-list order, so
 * the column order of each SELECT is what readers of the result index by. Event filtering runs
 * BuildDateCondition, then ConcatConditions, then the query. Group membership and the host flag
 * serverside are handled as a pair: adding to a non-positive group id sets the flag, and removing
 * with id -100 clears it.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.PGSQL
{
    /// <summary>
    /// Engine of PGSQL, all SQL sentences used all over the app
    /// are stored here.
    /// </summary>
    public partial class PGSQLEngine : IPGSQL, IDisposable
    {
        /// <summary>
        /// For a positive groupId it inserts only hosts not yet linked to that group: the LEFT JOIN
        /// plus "group_host.id IS NULL" keeps just the missing pairs, so repeating the call adds no
        /// duplicate rows. Any zero or negative groupId only sets serverside on the listed hosts.
        /// The host ids travel as an array parameter matched with ANY, and the result is the
        /// success flag in Item2 of the tuple.
        /// </summary>
        public bool AddHostsIntoGroup(int[] hosts, int groupId, NpgsqlConnection conn)
        {
            string sql = "";
            if (groupId > 0)
            {
                sql = "INSERT INTO group_host(groupid, hostid) " +
                      $"SELECT {groupId}, data.hostid " +
                      "FROM (SELECT host.id as hostid " +
                      $" FROM host LEFT OUTER JOIN group_host ON host.id = group_host.hostid AND group_host.groupid = {groupId} " +
                      " WHERE host.id = ANY(@ids) AND group_host.id IS NULL) AS data";
            }
            else //Резервная группа, просто установим флаг резерва
            {
                sql = "UPDATE host SET serverside = true WHERE host.id = ANY(@ids)";
            }

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@ids", hosts);
                return ExecuteNoQuery(cmd, conn, null, "", false, PGSQLEngine.msLockTimeoutMin * 2, PGSQLEngine.msLockTimeoutMin).Item2;
            }
        }

        /// <summary>
        /// Deletes the group row and then reads it back. GetInt yields 0 or null when the row is
        /// gone, so true means no group with that id remains afterwards, including when none
        /// existed before.
        /// </summary>
        public bool RemoveGroup(int GroupId, NpgsqlConnection conn = null)
        {
            ExecuteNoQuery($"DELETE FROM public.group WHERE ID = {GroupId}", "RemoveGroup", "", conn);
            return (GetInt($"SELECT ID FROM public.group WHERE ID = {GroupId}", 0, conn) ?? 0) == 0;
        }

        /// <summary>
        /// Returns true only when the first tuple item of the update result is above zero, so an id
        /// that matches no group gives false.
        /// </summary>
        public bool RenameGroup(int GroupId, string GroupName)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand($"UPDATE public.group SET Name = '{GroupName.SQLEscape()}' WHERE ID = {GroupId}"))
            {
                return ExecuteNoQuery(cmd).Item1 > 0;
            }
        }

        /// <summary>
        /// Removes every host link of the group but keeps the group row itself. An already empty
        /// group gives false, since the first tuple item is then not above zero.
        /// </summary>
        public bool ClearGroup(int GroupId)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand($"DELETE FROM GROUP_HOST WHERE GroupID = {GroupId}"))
            {
                return ExecuteNoQuery(cmd).Item1 > 0;
            }
        }


        /// <summary>
        /// The comma-separated text is turned into an int array first, so malformed entries are
        /// dropped rather than breaking the statement.
        /// </summary>
        public bool DeleteHosts(string HostIds)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand("DELETE FROM host WHERE id = ANY(@ids);"))
            {
                cmd.Parameters.AddWithValue("@ids", ParseHostIdList(HostIds));
                return ExecuteNoQuery(cmd).Item1 > 0;
            }
        }

        /// <summary>
        /// Splits on commas, trims each piece and keeps only entries that parse as int. For example
        /// " 1, 2,,x,3" gives [1, 2, 3]. Null or wholly invalid input gives an empty array, and ANY
        /// over an empty array matches no rows.
        /// </summary>
        private static int[] ParseHostIdList(string hostIds)
        {
            return (hostIds ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(s => int.TryParse(s, out int id) ? (int?)id : null)
                .Where(id => id.HasValue)
                .Select(id => id.Value)
                .ToArray();
        }

        /// <summary>
        /// Two independent steps. If groups holds -100, the serverside flag is cleared on the
        /// hosts. Then the links to the remaining groups are deleted. status is overwritten by the
        /// second step when both run, so the result reflects the last statement executed, and it
        /// stays false when neither step runs.
        /// </summary>
        public bool RemoveHostsFromGroups(int[] hosts, int[] groups, NpgsqlConnection conn)
        {
            bool status = false;
            if (groups.Contains(-100))
            {
                using (NpgsqlCommand cmd = new NpgsqlCommand("UPDATE host SET serverside = false WHERE id = ANY(@ids);"))
                {
                    cmd.Parameters.AddWithValue("@ids", hosts);
                    status = ExecuteNoQuery(cmd, conn, null, "", false, PGSQLEngine.msLockTimeoutMin * 2, PGSQLEngine.msLockTimeoutMin).Item2;
                }
            }
            // -100 has to be taken out before the IN list is built, since it was already handled
            // through the flag rather than group_host.
            List<int> lGroups = groups.ToList();   
            lGroups.Remove(-100);
            groups=lGroups.ToArray();
            if (groups.Length > 0)
            {
                // Group ids are joined as plain integers, e.g. [3, 7] becomes "groupid in (3,7)".
                // The host ids stay a bound array parameter.
                string sgroups = string.Join(",", groups);
                using (NpgsqlCommand cmd = new NpgsqlCommand("DELETE FROM group_host WHERE hostid = ANY(@ids) AND groupid in (" + sgroups + ")"))
                {
                    cmd.Parameters.AddWithValue("@ids", hosts);
                    status = ExecuteNoQuery(cmd, conn, null, "", false, PGSQLEngine.msLockTimeoutMin * 2, PGSQLEngine.msLockTimeoutMin).Item2;
                }
            }
            return status;
        }

        public bool RemoveHostFromGroup(int hostId, int groupId, NpgsqlConnection conn = null)
        {
            // Single-host counterpart of RemoveHostsFromGroups: groupId -100 clears serverside,
            // and any other id deletes the one group_host link.
            string sql = groupId == -100 ? $"UPDATE host SET serverside = false WHERE id = {hostId}" : $"DELETE FROM GROUP_HOST WHERE HostID = {hostId} AND GroupID = {groupId}";
            return ExecuteNoQuery(sql, "RemoveHostFromGroup", "", conn).Item2;
        }

        public bool DeleteHost(int HostId)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand($"DELETE FROM HOST WHERE ID = {HostId}"))
            {
                return ExecuteNoQuery(cmd).Item2;
            }
        }

        /// <summary>
        /// The two updates run in sequence on separate commands. The second fills sort_array only
        /// where it is still null, so repeated calls touch only hosts added since the last run.
        /// </summary>
        public async Task TrimAgentOSName()
        {
            string sql = "UPDATE host_syssettings SET osname = TRIM(osname);";
            using (var cmd = new NpgsqlCommand(sql))
                await ExecuteNoQueryAsync(cmd);

            // Еще вот тут обновим массив для русской сортировки. Поскольку это один раз нужно и только если отсутствует массив сортировки
            sql = "UPDATE host SET sort_array = text_to_unicode_array(hostname) WHERE sort_array is null";
            using (var cmd = new NpgsqlCommand(sql))
                await ExecuteNoQueryAsync(cmd);
        }

        /// <summary>
        /// Возвращает true в случае существования прав на ручной запуск ANALYZE в postgres
        /// </summary>
        public bool GetPgStatPriveleges()
        {
            if (ConnectSettings == null)
                return false;
            if (ConnectSettings.Username.Empty())
                return false;
            else
            {
                string sql = $"SELECT pg_has_role('{ConnectSettings.Username.SQLEscape()}', 'pg_read_all_settings', 'MEMBER');";
                return (GetBool(sql) ?? false);
            }
        }

        /// <summary>
        /// Reads only the rows whose period_day is null, which carry just month and year, ordered
        /// by application and then id.
        /// </summary>
        public List<object[]> GetPerfomanceTotal()
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                        @"SELECT id, perfomance_app, period_month, period_year, memory_min, memory_max, memory_avg
                           FROM perfomance_history WHERE period_day is null 
                           ORDER BY perfomance_app, id"))
            {
                return ExecuteReader(cmd, "GetPerfomanceTotal");
            }
        }

        /// <summary>
        /// Периодические данные по перфомансу - зачистка старых записей за прошлый день не попавших в рассчет агрегата
        /// </summary>
        /// <param name="app"></param>
        private void ClearPerfomanceActualCheckStates(string app = "")
        {
            string sql = $@" DELETE FROM perfomance_actual WHERE id = any(
                                (SELECT pa.id FROM perfomance_actual as pa LEFT OUTER JOIN perfomance_history as ph ON pa.period_id = ph.id WHERE ph.id is null));
                             DELETE FROM perfomance_history WHERE id = any((
                                SELECT ph.id FROM perfomance_history as ph LEFT OUTER JOIN perfomance_actual as pa ON pa.period_id = ph.id
                                WHERE pa.id is null AND ph.period_day is not null)) ";
            if (!app.Empty())
                sql += "AND perfomance_app = '" + app.SQLEscape() + "'";
            try
            {
                ExecuteSQL(sql, null, null, "", false, PGSQLEngine.msLockTimeoutMin);
                ExecuteScript("DELETE FROM perfomance_actual WHERE NOT (SELECT table_status FROM public.table_status WHERE table_name = 'host_instproduct');", tableNames: "host_instproduct");
            }
            catch { }
        }

        /// <summary>
        /// With an empty app it empties the whole table; otherwise only that application's rows are
        /// deleted.
        /// </summary>
        public void ClearPerfomanceActual(string app = "", NpgsqlConnection conn = null)
        {
            string sql = "DELETE FROM perfomance_actual";
            if (!app.Empty())
                sql += " WHERE perfomance_app = '" + app.SQLEscape() + "'";
            ExecuteSQL(sql, conn, null, "", false, PGSQLEngine.msLockTimeoutMin, PGSQLEngine.msLockTimeoutMin * 10);
        }


        /// <summary>
        /// Rows come newest first by snap_time, so index 0 of the result is the latest snapshot.
        /// </summary>
        public List<object[]> GetPerfomanceActual(string appName)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                $"SELECT period_id, snap_time, memory_size, virtual_memory_size, memory_avg, delta_avg, increase_counter FROM perfomance_actual " +
                $" WHERE perfomance_app = '{appName.SQLEscape()}' ORDER BY snap_time DESC"))
            {
                return ExecuteReader(cmd, "GetPerfomanceActual");
            }
        }


        /// <summary>
        /// make_date rebuilds a date from the stored year, month and day columns. Only day-level
        /// rows (period_day not null) are read, newest day first.
        /// </summary>
        public List<object[]> GetPerfomanceDaysTotal(string appName)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                    $@"SELECT dayDate, memory_min, memory_max, memory_avg
                           FROM 
                              (SELECT make_date(period_year, period_month, period_day) as dayDate, memory_min, memory_max, memory_avg 
                               FROM perfomance_history WHERE perfomance_history.perfomance_app = '{appName.SQLEscape()}' AND period_day is not null) as appData ORDER BY dayDate DESC;"))
            {
                return ExecuteReader(cmd, "GetPerfomanceDaysTotal");
            }
        }

        /// <summary>
        /// The month filter uses DateTime.Now at call time, meaning the local clock of the process,
        /// not the database server's clock.
        /// </summary>
        public List<object[]> GetPerfomanceApp(NpgsqlConnection conn = null)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                $"SELECT perfomance_app, id FROM perfomance_history " +
                    $"WHERE period_year = {DateTime.Now.Year} AND period_month = {DateTime.Now.Month} AND period_day is null"))
            {
                return ExecuteReader(cmd, conn, null, 60, 60, "");
            }
        }

        /// <summary>
        /// For each application, the inner subquery takes the perfomance_actual row with the
        /// highest id, treated as its latest. That row is joined to its history period, and only
        /// periods dated to today's local date are kept, so applications without a history row for
        /// today are left out.
        /// </summary>
        public List<object[]> GetPerfomanceApps(NpgsqlConnection conn)
        {
            string sql = @"SELECT perfomance_history.perfomance_app, perfomance_history.id as periodId, actual.memory_avg, actual.increase_counter
                           FROM perfomance_history INNER JOIN  
                              ((SELECT pa.memory_avg, pa.increase_counter, pa.period_id 
                                FROM perfomance_actual as pa INNER JOIN 
                                  (SELECT perfomance_app, MAX(id) as maxId FROM perfomance_actual GROUP BY perfomance_app) as apps ON pa.id = apps.maxId)) as actual 
                                   ON perfomance_history.id = actual.period_id ";
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql +
                        $"WHERE perfomance_history.period_year = {DateTime.Now.Year} AND perfomance_history.period_month = {DateTime.Now.Month} AND perfomance_history.period_day = {DateTime.Now.Day}"))
            {
                return ExecuteReader(cmd, conn, null, 60, 60, "");
            }
        }

        /// <summary>
        /// The inner join means a host with no host_syssettings row yields an empty list, not a row
        /// with nulls.
        /// </summary>
        public List<object[]> GetSystemInfo(int HostId)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                $@"SELECT host.lastloggedonuser, s.hostid, s.osname, s.osversion, s.osconfiguration, s.is64bitos, s.systemlocale, 
                                  s.deppolicy, s.isuacenabled, 
                                  s.processorcount, s.processorscorecount, s.processorfrequency, s.totalphysicalmemory, 
	                              s.systemdriveletter, s.systemdrivetype, s.systemdrivefreespace, 
	                              s.planneddriveforinstallletter, s.planneddriveforinstallfreespace, s.dotnetversion, s.obtainedat, 
	                              s.aspnetcoreversions, s.netcoreversions, s.windowsdesktopversions, s.environment, s.linuxpacket, 
                                  s.aux, s.problems, host.agentversion 
                          FROM public.host_syssettings s inner join host ON s.hostid = host.id WHERE host.id = {HostId}"))
            {
                return ExecuteReader(cmd, "GetSystemInfo");
            }
        }

        /// <summary>
        /// IP is taken from one adapter with a non-empty preferredip. LIMIT 1 has no ORDER BY, so
        /// which adapter wins is unspecified when there are several. Hosts lacking system settings
        /// are excluded by the inner join.
        /// </summary>
        public List<object[]> GetHostInventoryInfo(string HostIds)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                $@"SELECT host.id, host.hostname, host.agentversion, host.lastloggedonuser, 
                                  s.osname, s.osversion, s.osconfiguration, s.is64bitos, s.systemlocale,                                 
                                  s.processorcount, s.processorscorecount, s.processorfrequency, s.totalphysicalmemory, 
	                              s.dotnetversion, s.aspnetcoreversions, s.netcoreversions, s.windowsdesktopversions, s.obtainedat, 
	                              s.linuxpacket, 
                                  (SELECT preferredip as IP FROM public.host_netsettings WHERE hostid = host.id AND coalesce(preferredip, '') <> '' LIMIT 1)                                    
                           FROM public.host_syssettings s inner join host ON s.hostid = host.id 
                           WHERE host.id = ANY(@ids)
                           ORDER BY host.hostname"))
            {
                cmd.Parameters.AddWithValue("@ids", ParseHostIdList(HostIds));
                return ExecuteReader(cmd, "GetHostInventoryInfo");
            }
        }


        /// <summary>
        /// The CASE gives 1 to adapters with a non-empty preferredip and 0 otherwise; sorting it
        /// DESC puts addressed adapters first, then by id.
        /// </summary>
        public List<object[]> GetNetInfo(int HostId)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                    @"SELECT id, hostid, logonserver, preferredip, subnetmask, defaultgateway, dhcpenabled, dhcpserver, dhcpleaseobtained, 
                                  dhcpleaseexpires, dnsprimaryserver, dnssecondaryserver, winsprimaryserver, nbtotcpip, obtainedat,  description, 
                                  status, speed, bandwith, mac " +                                  
                    $"FROM public.host_netsettings WHERE HostID = {HostId} ORDER BY CASE WHEN coalesce(preferredip, '') = '' THEN 0 ELSE 1 END DESC, id;"))
            {
                return ExecuteReader(cmd, "GetNetInfo");
            }
        }

        /// <summary>
        /// SELECT * returns the table's columns in table order, so the layout of each row follows
        /// the table definition.
        /// </summary>
        public List<object[]> GetVideoInfo(int HostId)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand($"SELECT * FROM HOST_VIDEOSETTINGS WHERE HostID = {HostId}"))
            {
                return ExecuteReader(cmd, "GetVideoInfo");
            }
        }

        /// <summary>
        /// When the optional flag is null, no product filter is added. Otherwise the bool is
        /// interpolated as True or False, which PostgreSQL accepts as boolean literals. Rows are
        /// sorted by product name.
        /// </summary>
        public List<object[]> GetInstalledProducts(int HostId, bool? WelletecProduct, NpgsqlConnection conn = null)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                $@"SELECT hip.installed_id, i.installed_hash, hip.hostid, i.productcode, i.upgradecode, i.packagecode, i.productname, i.productversion, i.isx64, 
                           hip.installdate, i.language, 
                           hip.installlocation, hip.installsource, hip.localpackage, 
						i.versionmajor, i.versionminor, i.versionbuild, i.versionrevision, 
                            i.isasconproduct, hip.managedby, hip.obtainedat, hip.installer, hip.quiet_uninstall, hip.installforuser, hip.registrypath,
                           i.patchcount, i.featurecount
                    FROM public.host_installed_product hip INNER JOIN installed i ON  hip.installed_id = i.id
                    WHERE hip.HostID = {HostId} {(WelletecProduct.HasValue ? $" AND i.IsWelletecProduct = {WelletecProduct}" : "")} ORDER BY i.productName"))
            {
                return ExecuteReader(cmd, conn, null, 60, 60, "GetInstalledProducts");
            }
        }

        public async Task SaveTaskCommentsAsync(int TaskID, string comments)
        {
            string sql = $"UPDATE public.task SET comments = '{comments.SQLEscape()}' WHERE id = {TaskID}";

            using (NpgsqlCommand cmd = new NpgsqlCommand(sql))
            {
                await ExecuteNoQueryAsync(cmd);
            }
        }

        /// <summary>
        /// The LEFT JOIN keeps auto tasks that have no linked task. When a linked task exists with
        /// command_state of 0 or more, started is reported true and cancelled false, overriding the
        /// stored values; otherwise the stored values pass through.
        /// </summary>
        public List<object[]> GetAutoTaskData()
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                $@"SELECT auto_task.id, auto_task.name, auto_task.productcode, auto_task.upgradecode, auto_task.packagecode, auto_task.patchcode, 
                                  auto_task.productname, auto_task.productversion, 
                                  auto_task.detected, auto_task.repoid, auto_task.reponame, auto_task.run_allow, 
                                  CASE WHEN task.id is not null AND task.command_state >= 0 THEN true else auto_task.started END as started,  
                                  CASE WHEN task.id is not null AND task.command_state >= 0 THEN false else auto_task.cancelled END as cancelled, 
                                  auto_task.notes, auto_task.taskid, auto_task.regdate, auto_task.filepath  
                           FROM public.auto_task LEFT OUTER JOIN task ON auto_task.taskid = task.id;"))
            {
                return ExecuteReader(cmd, "GetAutoTaskData");
            }
        }

        public void AddMidssingAutoTasks()
        {
        }

        /// <summary>
        /// Get signatures list
        /// </summary>
        public List<object[]> GetAllSignatures(NpgsqlConnection conn = null)
        {
            // id is placed last, after the five text columns.
            using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT column1, column2, column3, column4, column5, id FROM sign"))
            {
                return ExecuteReader(cmd, conn, null, 60, 60, "GetAllSignatures");
            }
        }

        /// <summary>
        /// Change signature text
        /// </summary>
        public bool SignIt(string column1, string column2, string column3, string column4, string column5, int signId, NpgsqlConnection conn = null)
        {
            string sql = string.Empty;
            if (signId == 0)
            {
                sql = "INSERT INTO sign(column1,column2,column3,column4,column5) " +
                      $"VALUES ('{column1.SQLEscape()}','{column2.SQLEscape()}','{column3.SQLEscape()}','{column4.SQLEscape()}','{column5.SQLEscape()}') ";
            }
            else
            {
                sql = $"UPDATE sign SET column3 = '{column3.SQLEscape()}', column4 = '{column4.SQLEscape()}', column5 = '{column5.SQLEscape()}' " +
                      $"WHERE id = {signId}";
            }
            return ExecuteNoQuery(sql, "SignIt", "", conn).Item2;
        }

        /// <summary>
        /// Получим параметры установок приложения. Все, потому что личные параметры тоже тут есть. Сервис учение будет все считать из этих данных по месту
        /// </summary>
        /// <param name="username">Имя пользователя для которого берем (личные параметры)</param>
        public List<object[]> GetAppSettings(string username)
        {
            // Before reading, every personal parameter the user lacks is copied into a row owned
            // by that user. The source is any personal row, from any user. DISTINCT ON parameter
            // keeps one source row per parameter, with no ORDER BY deciding which, and
            // changeusername is left empty. This must run before the SELECT below so a new user
            // already sees their own copies.
            using (var cmd = new NpgsqlCommand(@"INSERT INTO console_settings (parameter, description, displayname, parametervalue, typedesc, selectable, clearable, select_source, personal, username, invisible, changedate, changeusername) SELECT DISTINCT ON (personalParams.parameter) personalParams.parameter, description, displayname, parametervalue, typedesc, selectable, clearable, select_source, personal, '" + username.SQLEscape() + @"', invisible, changedate, '' FROM
                           (SELECT parameter, description, displayname, parametervalue, typedesc, selectable, clearable, select_source, personal, invisible, changedate, changeusername
                            FROM console_settings WHERE personal = true) as personalParams
                            LEFT OUTER JOIN (SELECT id, parameter FROM public.console_settings WHERE personal = true AND username = '" + username.SQLEscape() + @"') userParams ON personalParams.parameter = userParams.parameter
                         WHERE userParams.id IS NULL "))
                ExecuteNoQuery(cmd);

            // Returns all shared rows plus only this user's personal rows.
            using (var cmd = new NpgsqlCommand(
                    "SELECT parameter, parametervalue, selectable, clearable, select_source, typedesc, displayname, description, changeusername, changedate, personal, username, superuseronly, invisible, platformid, id FROM public.console_settings WHERE personal = false OR (personal = true AND username = '" + username.SQLEscape() + "');"))
                return ExecuteReader(cmd, "GetAppSettings");
        }
        /// <summary>
        /// Same columns as the other overload but for one parameter, and without seeding missing
        /// personal rows first.
        /// </summary>
        public List<object[]> GetAppSettings(string param, string username)
        {
            using (var cmd = new NpgsqlCommand("SELECT parameter, parametervalue, selectable, clearable, select_source, typedesc, displayname, description, changeusername, changedate, personal,  username, superuseronly, invisible, platformid, id  " +
                $"FROM public.console_settings WHERE parameter = '{param.SQLEscape()}' AND (personal = false OR (personal = true AND username = '{username.SQLEscape()}'));"))
                return ExecuteReader(cmd, "GetAppSettings");
        }

        /// <summary>
        /// GROUP BY yields each distinct stored name once. Null becomes an empty string, and
        /// trimming happens afterwards, so values like "x" and "x " both come back as "x".
        /// </summary>
        public List<string> GetTaskUsers()
        {
            List<string> result = new List<string>();
            using (var cmd = new NpgsqlCommand("SELECT adminname FROM public.task GROUP BY adminname"))
            {
                List<object[]> reader = ExecuteReader(cmd, "GetTaskUsers");
                if (reader.Count() > 0)
                {
                    foreach (object[] x in reader)
                        result.Add((Convert.ToString(x[0]) ?? "").Trim());
                }
                return result;
            }
        }

        /// <summary>
        /// The start is cut to midnight. The end gets 1439 minutes added, i.e. 23 hours 59 minutes,
        /// without first being cut to midnight, so an end value at 00:00 covers that day up to
        /// 23:59:00. With neither bound it returns an empty string, which callers check before use.
        /// </summary>
        public string BuildDateCondition(DateTime? DateStart, DateTime? DateEnd, string DateField)
        {
            string sResult = string.Empty;
            if (DateStart != null && DateEnd != null)
            {
                DateTime startDate = DateStart.Value.Date;
                DateTime endDate = DateEnd.Value.AddMinutes(1439);
                sResult = $"{DateField} >= TIMESTAMP '{startDate.ToString("yyyy-MM-dd HH:mm:ss")}' AND {DateField}<= TIMESTAMP '{endDate.ToString("yyyy-MM-dd HH:mm:ss")}'";
            }
            else if (DateStart != null)
            {
                var startdate = DateStart.Value.Date;
                sResult = $"{DateField} >= TIMESTAMP '{startdate.ToString("yyyy-MM-dd HH:mm:ss")}'";
            }
            else if (DateEnd != null)
            {
                var endDate = DateEnd.Value.AddMinutes(1439);
                sResult = $"{DateField} <= TIMESTAMP '{endDate.ToString("yyyy-MM-dd HH:mm:ss")}'";
            }
            return sResult;
        }

        /// <summary>
        /// Each condition is wrapped in parentheses and joined with AND. ["a", "b"] gives " WHERE
        /// ((a) AND (b))" with plusWhere, or "(a) AND (b)" without it. An empty list gives an empty
        /// string either way, leaving the query unfiltered.
        /// </summary>
        public string ConcatConditions(List<string> conditions, bool plusWhere = true)
        {
            string sConditions = "";
            if (conditions.Count() > 0)
            {
                foreach (string cond in conditions)
                {
                    if (!String.IsNullOrEmpty(sConditions))
                        sConditions += " AND ";
                    sConditions += "(" + cond + ")";
                }
                if (plusWhere)
                    sConditions = " WHERE (" + sConditions + ")";
            }
            return sConditions;
        }

        /// <summary>
        /// A HostId of 0 or less means all hosts. A null Solved skips that filter. The LEFT JOIN
        /// keeps events whose host no longer exists, with a null hostname.
        /// </summary>
        public List<object[]> GetEvents(int HostId, DateTime? DateStart, DateTime? DateEnd, bool? Solved)
        {
            List<string> conditions = new List<string>();
            if (HostId > 0)
                conditions.Add($"e.hostid={HostId}");
            string sCondition = BuildDateCondition(DateStart, DateEnd, "e.eventAt");
            if (!string.IsNullOrEmpty(sCondition))
                conditions.Add(sCondition);
            if (Solved != null)
                conditions.Add($"e.Solved={Solved}");
            string sConditions = ConcatConditions(conditions);

            using (NpgsqlCommand cmd = new NpgsqlCommand(
                "SELECT e.id, e.hostid, e.eventsource, e.eventlevel, e.message, e.eventat, e.solved, h.hostname FROM public.host_event e LEFT OUTER JOIN host h ON e.hostid = h.id " +
                    sConditions + " ORDER BY e.eventAt DESC"))
                return ExecuteReader(cmd, "GetEvents");
        }

        /// <summary>
        /// Runs through ExecuteScalar and ignores the result, so the caller learns nothing about
        /// whether a row changed.
        /// </summary>
        public void SetEventSolved(int EventId, bool Value)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand($"UPDATE HOST_EVENT SET Solved={Value} WHERE ID={EventId}"))
            {
                ExecuteScalar(cmd);
            }
        }

        public void DeleteEvent(int EventId)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand($"DELETE FROM HOST_EVENT WHERE ID={EventId}"))
            {
                ExecuteNoQuery(cmd);
            }
        }

        /// <summary>
        /// Only unsolved events are deleted. HostId 0 applies this to every host.
        /// </summary>
        public void ClearEvents(int HostId = 0)
        {
            string sConditions = (HostId == 0 ? "" : $" AND HostID={HostId}");
            using (NpgsqlCommand cmd = new NpgsqlCommand("DELETE FROM HOST_EVENT WHERE Solved=false" + sConditions))
            {
                ExecuteNoQuery(cmd);
            }
        }

        /// <summary>
        /// Returns one spelling per case-insensitive OS name: grouping by lower(OSName) and joining
        /// on MIN(id) keeps the name as written in the lowest-id row. The same pattern is used for
        /// IP addresses, video adapters and locales below.
        /// </summary>
        public List<object[]> GetOSNames(NpgsqlConnection conn)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                @"SELECT OSName FROM HOST_SYSSETTINGS INNER JOIN 
                             (SELECT MIN(id) as minId FROM HOST_SYSSETTINGS GROUP BY lower(OSName)) grp ON HOST_SYSSETTINGS.id = grp.minId
                           ORDER BY OSName;"))
                return ExecuteReader(cmd, conn, null, 60, 60, "");
        }

        /// <summary>
        /// Splits the space-separated version list of every host, unnests it into one row per
        /// version, and groups them to get a sorted distinct set.
        /// </summary>
        public List<object[]> GetDotNetCoreVersions(NpgsqlConnection conn)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                @"SELECT netcoreversion
                           FROM
                             (SELECT Unnest(string_to_array(netcoreversions, ' ')) as netcoreversion FROM public.host_syssettings) as grp
                           GROUP BY netcoreversion ORDER BY netcoreversion;"))
                return ExecuteReader(cmd, conn, null, 60, 60, "");
        }

        public List<object[]> GetAspNetCoreVersions(NpgsqlConnection conn)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                @"SELECT aspnetcoreversion
                           FROM
                             (SELECT Unnest(string_to_array(aspnetcoreversions, ' ')) as aspnetcoreversion FROM public.host_syssettings) as grp
                           GROUP BY aspnetcoreversion ORDER BY aspnetcoreversion;"))
                return ExecuteReader(cmd, conn, null, 60, 60, "");
        }

        /// <summary>
        /// Groups by exact text, so values differing only in case stay separate, unlike the lower()
        /// based lists.
        /// </summary>
        public List<object[]> GetNetFXNames(NpgsqlConnection conn)        
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT DotNetVersion FROM HOST_SYSSETTINGS GROUP BY DotNetVersion ORDER BY DotNetVersion;"))
                return ExecuteReader(cmd, conn, null, 60, 60, "");
        }

        public List<object[]> GetIPAdresses()
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                @"SELECT preferredip FROM HOST_NETSETTINGS INNER JOIN 
                              (SELECT MIN(id) minId FROM HOST_NETSETTINGS GROUP BY lower(preferredip)) grp ON HOST_NETSETTINGS.id = grp.minId
                           ORDER BY preferredip;"))
                return ExecuteReader(cmd, "GetIPAdresses");
        }

        /// <summary>
        /// Only non-empty preferredip values qualify. Which one is returned when a host has several
        /// is left to GetString and the unordered query.
        /// </summary>
        public string GetHostIP(int hostId)
        {
            string sql = $"SELECT preferredip FROM host_netsettings WHERE hostid = {hostId} AND coalesce(preferredip,'') <> ''";
            return GetString(sql);
        }

        public List<object[]> GetVieoAdapterNames(NpgsqlConnection conn)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                @"SELECT Name FROM HOST_VIDEOSETTINGS INNER JOIN 
                             (SELECT MIN(id) as minId FROM HOST_VIDEOSETTINGS GROUP BY lower(Name)) grp ON HOST_VIDEOSETTINGS.id = grp.minId
                           ORDER BY Name"))
                return ExecuteReader(cmd, conn, null, 60, 60, "");
        }

        public List<object[]> GetOSLocaleNames(NpgsqlConnection conn)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                @"SELECT SystemLocale FROM HOST_SYSSETTINGS INNER JOIN 
                             (SELECT MIN(id) minId FROM HOST_SYSSETTINGS  GROUP BY lower(SystemLocale)) grp ON HOST_SYSSETTINGS.id = grp.minId 
                           ORDER BY SystemLocale;"))
                return ExecuteReader(cmd, conn, null, 60, 60, "");
        }

        /// <summary>
        /// Null, zero and negative speeds are merged into 0 before grouping, so they appear as a
        /// single entry.
        /// </summary>
        public List<object[]> GetNetworkSpeed(NpgsqlConnection conn)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand(
                @"SELECT networkSpeed
                           FROM (SELECT CASE WHEN coalesce(speed,0) <= 0 THEN 0 ELSE speed END as networkSpeed FROM HOST_NETSETTINGS ) as src
                           GROUP BY networkSpeed ORDER BY networkSpeed"))
                return ExecuteReader(cmd, conn, null, 60, 60, "");
        }

        /// <summary>
        /// Conditions are written against the aliases H, S, N and V, and N also exposes
        /// coalesceSpeed. Each is prefixed "AND " and suffixed with a space. "=1" and "=0" not
        /// followed by a word character or dot become "=true" and "=false": "S.Is64BitOS=1"
        /// changes, but "N.coalesceSpeed=100" and "=1.5" do not. Substring(3) removes the leading
        /// "AND" before WHERE is added.
        /// </summary>
        public async Task<List<object[]>> SearchOS(List<string> Conditions, bool logIt = false, NpgsqlConnection conn = null)
        {
            string sconditions = "";
            if (Conditions.Count > 0)
            {
                Conditions.ForEach(c => sconditions += Regex.Replace(Regex.Replace("AND " + c + " ", @"=1(?![\w.])", "=true"), @"=0(?![\w.])", "=false"));
                sconditions = "WHERE " + sconditions.Substring(3);
            }
            // DISTINCT is needed because hosts with several network or video rows would otherwise
            // repeat through the LEFT JOINs.
            string sql =
                @"SELECT DISTINCT H.ID, H.HostName
                           FROM HOST AS H
                             LEFT JOIN HOST_SYSSETTINGS AS S ON (S.HostID = H.ID)
                             LEFT JOIN 
                               (SELECT *, CASE WHEN coalesce(speed,0) <= 0 THEN 0 ELSE speed END as coalesceSpeed FROM HOST_NETSETTINGS) AS N ON (N.HostID = H.ID)
                             LEFT JOIN HOST_VIDEOSETTINGS AS V ON (V.HostID = H.ID) " +
                sconditions + " ORDER BY H.HostName";
            // With logIt set, the full SQL text is written to the console log before running.
            if (logIt)
                CommonData.ConsoleInfo("SearchOS.SQL: \n " + sql, LogLevel.Information);
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql))
                return await ExecuteReaderAsync(cmd, conn, null, 60, 60, "SearchOS", "", false);
        }

        /// <summary>
        /// Reads the md5 text of products on hosts whose platformid is 4 or higher and issues one
        /// UPDATE per row. Each value is stored as a Guid parsed from that text. Guid parsing
        /// throws on text that is not a valid Guid format, which stops the loop and leaves the rows
        /// already processed updated.
        /// </summary>
        public void GenerateProductCodeForLinuxProducts()
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT p.id, md5 FROM public.host_instproduct p INNER JOIN public.host h ON  p.hostid = h.id WHERE h.platformid >= 4"))
            {
                List<object[]> dData = ExecuteReader(cmd, "GenerateProductCodeForLinuxProducts");
                foreach (object[] data in dData)
                {
                    int id = Convert.ToInt32(data[0]);
                    string sMd5 = CommonFunc.DBString(data[1]);
                    // A 32-character hex string parses directly as a Guid, so the stored code is
                    // the same hex digits in Guid layout.
                    Guid newGuid = new Guid(sMd5);
                    using (NpgsqlCommand command = new NpgsqlCommand($"UPDATE public.host_instproduct SET productcodelinux='{newGuid}' WHERE id = {id}"))
                    {
                        ExecuteNoQuery(command);
                    }
                }
            }
        }
    }
}
