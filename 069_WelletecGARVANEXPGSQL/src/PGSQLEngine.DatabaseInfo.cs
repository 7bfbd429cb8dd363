/*
 * Serves PostgreSQL catalog and maintenance queries for the engine. It lists databases, tables,
 * triggers and functions, syncs console_users with pg_roles, checks tables and columns, and
 * migrates installed-product data. Most methods build SQL text and pass it to shared helpers such
 * as ExecuteReader, GetString, GetBool, ExecuteScalar or ExecuteBatchAsync, then turn the rows
 * (each an object array) into lists, flags or strings. User queries first run UpdateConsoleUsers,
 * because they join console_users on role oids. InstalledMigrationAsync runs a fixed order of
 * steps on one connection: NeedMigration, session settings, fill_installed, checkpoint and
 * ANALYZE, installed_migration, refresh_installed, and a closing NeedMigration check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Common;
using System.Threading.Tasks;
using Welletec.GARVANEX.Common;
using Npgsql;

namespace Welletec.GARVANEX.PGSQL
{
    public partial class PGSQLEngine : IPGSQL, IDisposable
    {
        /// <summary>
        /// Returns the names of databases that are not templates and are not postgres. When only is
        /// set, it keeps just the names equal to it, ignoring case; an empty only keeps every name.
        /// </summary>
        public List<string> GetDatabases(string only = "")
        {
            var res = new List<string>();
            using (var command = new NpgsqlCommand($"SELECT datname FROM pg_database WHERE datistemplate = false AND datname <> 'postgres';"))
            {
                // ExecuteReader may give null; null and zero rows both end as an empty list.
                var dDS = ExecuteReader(command, nameof(GetDatabases));
                if ((dDS != null) && (dDS.Count > 0))
                {
                    foreach (object[] arr in dDS)
                    {
                        // The ?? guard and Trim give a non-null name with no surrounding spaces
                        // before it is compared and stored.
                        var val = (Convert.ToString(arr[0]) ?? "") .Trim();
                        // The second test runs only when the filter is set, so a blank filter
                        // never reaches Equals.
                        if (((string.IsNullOrEmpty(only)) || ((!string.IsNullOrEmpty(only)) && (val.Equals(only, StringComparison.InvariantCultureIgnoreCase)))))
                        {
                            res.Add(val);
                        }
                    }
                }
                return res;
            }
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a SQL string literal, e.g. O'Neil
        /// becomes O''Neil. A null argument throws, because Replace is called on it.
        /// </summary>
        public string MaskSQLstring(string sqlstring)
        {
            return sqlstring.Replace("'", "''");
        }
        /// <summary>
        /// Returns true only when GetSelectCount reports more than zero for a query that reads at
        /// most one console_users id. An empty table therefore gives false even when the server
        /// answers.
        /// </summary>
        public bool GetConnect()
        {
            string query = $"SELECT id FROM public.console_users LIMIT 1;";
            return GetSelectCount(query) > 0;
        }
        /// <summary>
        /// Получить  пользователей с правом делегирования указанных ролей
        /// </summary>
        public List<string> GetRoleAdmins(string roleName)
        {
            var res = new List<string>();
            // Selects memberships in the named role whose admin_option is set, meaning the member
            // may grant the role further. roleName goes through SQLEscape before it is placed in
            // the literal.
            var query = $@"SELECT r.rolname as username, r1.rolname as memberOf, grantors.rolname as grantor
                           FROM pg_catalog.pg_roles r 
   	                           JOIN pg_catalog.pg_auth_members m ON (m.member = r.oid)
	                           JOIN pg_roles r1 ON (m.roleid = r1.oid)        
	                           JOIN pg_roles grantors ON m.grantor = grantors.oid WHERE r1.rolname = '{roleName.SQLEscape()}' AND m.admin_option = true ORDER BY 1;";
            var dDS = GetDBData(query, nameof(GetRoleAdmins));
            if ((dDS != null) && (dDS.Count > 0))
            {
                foreach (object[] arr in dDS)
                {
                    // Only the first column, the member name, is kept; memberOf and grantor are
                    // selected but not used.
                    res.Add(arr[0].DBString());
                }
            }
            return res;
        }
        /// <summary>
        /// Удаляет из console_users неактуальные записи
        /// </summary>
        public void RemoveLostUsers()
        {
            // Keeps a console_users row when its id belongs to any row that matches a role by oid
            // or by name, and deletes the rest. A user whose role was dropped, and whose name
            // matches no other role, is removed.
            using (var command = new NpgsqlCommand($@"DELETE FROM console_users WHERE id NOT IN
                      (SELECT usr.id FROM public.console_users usr INNER JOIN pg_roles a ON a.oid = usr.id OR a.rolname = usr.username)"))
            {
                ExecuteNoQuery(command);
            }
        }
        public void UpdateConsoleUsers()
        {
            // Sets console_users.id to the current oid of the role with the same name. The later
            // joins on usr.id = a.oid then still match after a role is recreated under the same
            // name with a new oid.
            using (var command = new NpgsqlCommand($@"UPDATE console_users SET id = uinf.userid
                           FROM 
                              (SELECT a.oid as userid, a.rolname  as rolename
                               FROM pg_roles a) as uinf WHERE console_users.username = uinf.rolename;"))
            {
                ExecuteNoQuery(command);
            }
        }
        
        /// <summary>
        /// Вомзвращает информацию о пользователе
        /// </summary>
        public List<object[]> GetUserInfo(string username)
        {
            // Runs the id resync first, because the query below joins console_users by oid.
            UpdateConsoleUsers();
            // The optional columns are probed so that a console_users table without them still
            // returns the same column layout. The placeholders are 0 for empowerment, '???' for
            // launch_address and null timestamps for sign-in and sign-out; the launch_address
            // probe also decides the two time columns.
            var empowerment = TableContaintColumn("console_users", "empowerment");
            var addressText = TableContaintColumn("console_users", "launch_address");

            // The inner query starts from pg_roles and left-joins console_users, so a role with no
            // console_users row still gives one row, with null profile columns. Single quotes in
            // the name are doubled, and a null username becomes an empty literal that matches no
            // role.
            using (NpgsqlCommand comm = new NpgsqlCommand(@$"SELECT uinf.userid, uinf.rolename, uinf.id, uinf.blocked, uinf.phone, uinf.email, uinf.notes, uinf.settings,
                                  uinf.dbrole, uinf.superuser, uinf.connected, uinf.legalized, {(empowerment ? "uinf.empowerment" : "0 as empowerment")},
                                   {(addressText ? "uinf.launch_address" : "'???' as launch_address")}, 
                                   {(addressText ? "uinf.signin_time" : "null::timestamp without time zone as signin_time")},  
                                   {(addressText ? "uinf.signout_time" : "null::timestamp without time zone as signout_time")}
                            FROM
                              (SELECT a.oid as userid, a.rolname as rolename, a.rolsuper as superuser, usr.* " +
                             $"FROM pg_roles a LEFT OUTER JOIN console_users usr ON a.oid = usr.id WHERE a.rolname = '{username?.Replace("'", "''")}') as uinf "))
            {
                // Each row is an object array in the order of the select list, so readers must
                // index it by position: 0 userid, 4 phone, 5 email, 6 notes, 7 settings, and so
                // on.
                return ExecuteReader(comm, "GetUSerInfo");
            }
        }
        /// <summary>
        /// Sets connected on the console_users row with this name; if no row has the name, nothing
        /// changes.
        /// </summary>
        public void SetUserConnected(string username)
        {
            ExecuteSQL($"UPDATE console_users SET connected = true WHERE username = '{username?.Replace("'", "''")}'", null, null);
        }
        /// <summary>
        /// Sets legalized on the console_users row with this name; quotes are doubled as in
        /// SetUserConnected.
        /// </summary>
        public void LegalizeUser(string username)
        {
            ExecuteSQL($"UPDATE console_users SET legalized = true WHERE username = '{username?.Replace("'", "''")}'", null, null);
        }
        /// <summary>
        /// Builds a batch that removes all privileges on public tables, sequences and the public
        /// schema from the role, and with revokeConnect also CONNECT on the current database.
        /// Identifiers are wrapped in double quotes with inner quotes doubled, so names with
        /// capitals or spaces keep their exact spelling.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> RevokeAllAsync(string username, bool revokeConnect = true, bool noLogError = true)
        {
            // The current database name is read first so that the CONNECT revoke targets the
            // database this engine is connected to.
            var dbname = GetDBName();
            var ident = username?.Replace("\"", "\"\"");
            var batch = new List<string>() 
            {
                @$"REVOKE ALL ON ALL TABLES IN SCHEMA public FROM ""{ident}"";",
                @$"REVOKE ALL ON ALL SEQUENCES IN SCHEMA public FROM ""{ident}"";",
                @$"REVOKE ALL ON SCHEMA public FROM ""{ident}"";",
            };
            if (revokeConnect)
                batch.Add($@"REVOKE CONNECT ON DATABASE ""{dbname?.Replace("\"", "\"\"")}"" FROM ""{ident}"";");
            var res = await ExecuteBatchAsync("RevokeAll", batch);
            // Item2 of the tuple that ExecuteBatchAsync returns is passed back as the result.
            return res.Item2;
        }

        /// <summary>
        /// Asks information_schema whether the public table has the column; a null from GetBool
        /// counts as false. Names are compared as stored, and PostgreSQL stores unquoted
        /// identifiers in lower case, so both arguments must be given that way.
        /// </summary>
        public bool TableContaintColumn(string table, string column)
        {
            string query = $@"SELECT EXISTS (SELECT 1 FROM information_schema.columns WHERE table_schema = 'public' AND table_name = '{table}' AND column_name = '{column}');";
            return GetBool(query) ?? false;
        }

        /// <summary>
        /// Вомзвращает информацию о всех пользователей системы
        /// </summary>
        public List<object[]> GetAllUsers(bool allRoles = false)
        {
            // Both maintenance steps run on every call: ids are first resynced to role oids, then
            // rows for roles that no longer exist are deleted, and only then is the list read.
            UpdateConsoleUsers();
            RemoveLostUsers();
            // By default only users with a console_users row are listed. allRoles switches to
            // pg_roles left-joined to console_users, so roles without a row also appear, with null
            // profile columns.
            string FromSQL = "console_users usr INNER JOIN pg_roles a ON usr.id = a.oid";
            if (allRoles)
            {
                FromSQL = "pg_roles a LEFT OUTER JOIN console_users usr ON a.oid = usr.id";
            }
            var empowerment = TableContaintColumn("console_users", "empowerment");
            var addressText = TableContaintColumn("console_users", "launch_address");

            // Column order differs from GetUserInfo: positions 5 to 7 hold settings, notes and
            // email here, not email, notes and settings. pg_roles shows a stored password as a
            // masked non-empty value and otherwise null, so the filter keeps only roles that have
            // a password. ORDER BY username puts roles without a console_users row last, because
            // ascending order places nulls at the end.
            using (NpgsqlCommand comm = new NpgsqlCommand(@$"SELECT uinf.userid, uinf.rolename, uinf.id, uinf.blocked, uinf.phone, uinf.settings, uinf.notes, uinf.email, 
                                   uinf.dbrole, uinf.superuser, uinf.connected, uinf.legalized, {(empowerment ? "uinf.empowerment" : "0 as empowerment")} ,                              
                                   {(addressText ? "uinf.launch_address" : "'???' as launch_address")}, 
                                   {(addressText ? "uinf.signin_time" : "null::timestamp without time zone as signin_time")},  
                                   {(addressText ? "uinf.signout_time" : "null::timestamp without time zone as signout_time")}
                           FROM
                             (SELECT a.oid as userid, a.rolname as rolename, a.rolsuper as superuser, usr.* " +
                             $" FROM {FromSQL} WHERE coalesce(trim(a.rolpassword),'') <> '') as uinf ORDER BY uinf.username;"))
            {
                return ExecuteReader(comm, nameof(GetAllUsers));
            }
        }

        /// <summary>
        /// Вомзвращает имя владельца текущей базы данных
        /// </summary>
        public string GetDBOwner()
        {
            // pg_get_userbyid turns the datdba oid into a role name, for the database this
            // connection is using.
            string query = @"SELECT pg_catalog.pg_get_userbyid(d.datdba) as dbOwner FROM pg_catalog.pg_database d 
                              WHERE d.datname = current_database();";

            return GetString(query);
        }
        /// <summary>
        /// Вомзвращает имя текущей базы данных
        /// </summary>
        public string GetDBName()
        {
            // RevokeAllAsync uses this value to name the database in REVOKE CONNECT.
            string query = @"SELECT current_database()";
            return GetString(query);
        }

        /// <summary>
        /// Быстрый расчет количества
        /// </summary>
        public long QuickCount(string tableName, NpgsqlConnection conn = null, NpgsqlTransaction trans = null)
        {
            // Reads the planner's row estimate from pg_class instead of counting rows, so it is
            // fast but only as fresh as the last ANALYZE or VACUUM. For a missing table
            // to_regclass gives null, no row matches, ExecuteScalar returns null and the result is
            // 0. The command runs on the given connection, which must be open.
            using (var command = new NpgsqlCommand(@"SELECT reltuples::bigint AS approximate_count FROM pg_class WHERE oid = to_regclass('public." + tableName + "');", conn, trans))
            {
                // Two-minute limit for this one command.
                command.CommandTimeout = 120;
                return ((long?)command.ExecuteScalar()) ?? 0;
            }
        }

        /// <summary>
        /// Проверяет наличие таблицы в БД
        /// </summary>
        public bool TableExists(string tableName, NpgsqlConnection conn = null, NpgsqlTransaction trans = null)
        {
            // Matches the exact stored name in the public schema only; any row returned counts as
            // existing.
            using (var command = new NpgsqlCommand(@"SELECT table_name FROM information_schema.tables WHERE table_name  = '" + tableName + "' AND table_schema = 'public'", conn, trans))
            {
                var dDS = ExecuteReader(command, conn);
                if ((dDS != null) && (dDS.Count() > 0))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Проверяет наличие данных в таблице БД
        /// </summary>
        public bool TableHasData(string tableName, NpgsqlConnection conn = null, NpgsqlTransaction trans = null)
        {
            // The EXISTS over a LIMIT 1 subquery stops at the first row, so the check costs about
            // the same on large tables. The name is inserted as written and resolved through the
            // search path. The command runs directly on the given connection and transaction,
            // which the caller must have opened.
            using (var command = new NpgsqlCommand("SELECT EXISTS(SELECT 1 FROM " + tableName + " LIMIT 1)", conn, trans))
            {
                command.CommandTimeout = 120;
                var res = command.ExecuteScalar();
                // EXISTS yields a single boolean; the null test only covers a scalar call that
                // returns nothing.
                return (res != null) && ((bool)res);
            }
        }
        /// <summary>
        /// Async form of TableHasData, with the same query, the same two-minute limit and the same
        /// result rules.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> TableHasDataAsync(string tableName, NpgsqlConnection conn = null, NpgsqlTransaction trans = null)
        {
            string sql = "SELECT EXISTS(SELECT 1 FROM " + tableName + " LIMIT 1)";
            using (var cmd = new NpgsqlCommand(sql, conn, trans))
            {
                cmd.CommandTimeout = 120;
                var res = await cmd.ExecuteScalarAsync();
                return (res != null) && ((bool)res);
            }
        }

        #region SecurityPolicyMigration
        /// <summary>
        /// Список ошибок при обновлении структуры (для выдачи сообщений в анонсах и логах)
        /// </summary>
        public string GetActualStructureUpdateError()
        {
            // The no-errors text is returned unchanged when the report has no 'E' rows or when
            // ExecuteReader gives null.
            string res = "НЕТ ОШИБОК";
            using (var command = new NpgsqlCommand(@"SELECT table_name, object_name, object_type, report_message FROM public.actual_structure_report WHERE report_type = 'E'"))
            {
                var dDS = ExecuteReader(command, nameof(GetActualStructureUpdateError));
                if ((dDS != null) && (dDS.Count > 0))
                {
                    // ch holds the double-quote character; in report messages it is replaced with
                    // a single quote.
                    var ch = "" + Convert.ToChar(34).ToString();
                    res = "";
                    foreach (object[] arr in dDS)
                    {
                        // Each error row adds one new line with the table, object, type and
                        // message.
                        res += $"\ntable {((arr[0]).DBString())} obj {((arr[1]).DBString())} type {((arr[2]).DBString())} report {((arr[3]).DBString().Replace(ch, "'"))}";
                        // The length is checked after each append, so the text can pass 500
                        // characters by up to one entry plus the '....' marker before the loop
                        // stops.
                        if (res.Length > 500)
                        {
                            res += "\n....";
                            break;
                        }
                    }
                }
                return res;
            }
        }
        #endregion
        #region Миграция данных INSTALLED_PRODUCTS

        /// <summary>
        /// Список обновлений
        /// </summary>
        public List<object[]> GetUpdates()
        {
            // Newest builds come first, ordered by DateBuild.
            using (var command = new NpgsqlCommand(@"SELECT Name, Version, DateBuild FROM UPDATES ORDER BY datebuild DESC"))
            {
                return ExecuteReader(command, nameof(GetUpdates));
            }
        }


        /// <summary>
        /// Decides whether installed-product data still has to be copied from the host_inst* tables
        /// into the installed* tables. It returns false when host_instproduct is gone or empty, and
        /// throws when any of the six target tables is missing. It returns true when a target table
        /// is empty while its source has data, and false otherwise. Any exception is logged,
        /// counted in the error metrics and thrown again.
        /// </summary>
        public bool NeedMigration(NpgsqlConnection conn)
        {
            try
            {
                if (!FoundTable("host_instproduct")) //таблица host_instproduct удалена
                {
                    return false;
                }
                if (!TableHasData("host_instproduct", conn)) //таблица host_instproduct пуста
                {
                    return false;
                }
                using (var command = new NpgsqlCommand(@$"SELECT table_name FROM information_schema.tables 
                                   WHERE table_name IN ('installed', 'installed_patch', 'installed_feature',
                                                 'host_installed_product', 'host_installed_patch', 'host_installed_feature') AND table_schema = 'public'"))
                {
                    // Runs on the given connection; exactly six table names must come back for the
                    // structure to count as current.
                    var dDS = ExecuteReader(command, conn);
                    if ((dDS == null) || (dDS.Count() != 6)) //в системе отсутвует часть таблиц или вообще гол. таблица
                    {
                        throw new Exception("Структура данных устарела и требует немедленного обновления!");
                    }

                    // An empty host_installed_product while host_instproduct holds rows means the
                    // copy has not run yet.
                    if (!TableHasData("host_installed_product", conn)) //в системе не отработан фоновый процесс миграции  
                    {
                        return true;
                    }

                    // Patch targets are required only when the patch source has rows, and feature
                    // targets only when the feature source has rows. A system with no patches or
                    // features is therefore not marked as needing migration because those targets
                    // are empty.
                    if (TableHasData("host_instpatch", conn)) //в системе есть данные о патчах
                    {
                        if (!TableHasData("installed_patch", conn))
                        {
                            return true;
                        }

                        if (!TableHasData("host_installed_patch", conn))
                        {
                            return true;
                        }
                    }

                    if (TableHasData("host_instproduct_feature", conn)) //в системе есть данные о функциональностях, файлах
                    {
                        if (!TableHasData("installed_feature", conn))
                        {
                            return true;
                        }

                        if (!TableHasData("host_installed_feature", conn))
                        {
                            return true;
                        }
                    }
                    CommonData.LogWarning(_logger, "Нет необходимости в миграции данных INSTALLED_PRODUCTS");
                    return false; //нет необходимости
                }
            }
            catch (Exception ex)
            {
                CommonData.LogWarning(_logger, "NeedMigration error: " + ex.Message);
                Common.Metrics.MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_NeedMigration",
                           "command execute error", ex.Message, "", 1);
                // When the first check in InstalledMigrationAsync throws, this reaches its outer
                // handler; when the final check throws, it reaches the inner one.
                throw ex;
            }
        }
        /// <summary>
        /// миграция данных об установленных продуктах из таблиц HOST_INSTPRODUCT, HOST_INSTPATCH, APP_FEATURE в таблицы INSTALLED_PRODUCTS, INSTALLED_PATCHES, INSTALLED_FEATURES
        /// </summary>
        public async Task<(bool, string)> InstalledMigrationAsync(NpgsqlConnection conn, bool? need = null)
        {
            // step names the stage in progress, and every failure message ends with it, so a
            // report shows where the sequence stopped.
            string step = "start";
            try
            {
                bool NeedM;
                // A caller that has already decided can pass need and skip the first NeedMigration
                // query; null runs the check here.
                if (need == null)
                {
                    step = "get NeedMigration";
                    NeedM = NeedMigration(conn);
                }
                else
                {
                    NeedM = need.Value;
                }
                if (NeedM)
                {
                    // Settings are applied before the heavy calls. SetSafeMigrationSettings
                    // catches its own errors, so the migration continues with defaults if they
                    // fail.
                    await SetSafeMigrationSettings(conn);
                    try
                    {
                        // 1. Сначала заполняем installed (самое быстрое)
                        step = "fill_installed()";
                        // fill_installed is a server-side function; the two-hour command timeout
                        // applies to this call only.
                        using (var cmd = new NpgsqlCommand("SELECT fill_installed()", conn))
                        {
                            cmd.CommandTimeout = 60 * 120; // 2 часа
                            await cmd.ExecuteNonQueryAsync();
                        }

                        CommonData.LogInfo(_logger, "InstalledMigration: fill_installed ok");

                        // Принудительный checkpoint после каждого этапа
                        await ForceCheckpoint(conn);
                        // ForceCheckpoint and AnalyzeTablesAsync both log their own failures and
                        // do not throw, so a failed checkpoint or ANALYZE does not stop the
                        // migration.
                        await AnalyzeTablesAsync(conn);

                        // 2. Запускаем миграцию патчей и функциональностей
                        step = "select installed count";
                        var sql = "SELECT COUNT(1) FROM installed";
                        // installed_migration runs only when installed has rows after the fill; a
                        // null from GetInt counts as zero and skips it.
                        if ((GetInt(sql, 0, conn) ?? 0) > 0)
                        {
                            step = "installed_migration()";
                            using (var cmd = new NpgsqlCommand("SELECT installed_migration()", conn))
                            {
                                cmd.CommandTimeout = 60 * 120; // 2 часа
                                await cmd.ExecuteNonQueryAsync();
                            }
                            CommonData.LogInfo(_logger, "InstalledMigration: installed_migration ok");

                            await ForceCheckpoint(conn);
                            await AnalyzeTablesAsync(conn);
                        }
                        // 3. Восстанавливаем временную таблицу

                        try
                        {
                            // refresh_installed failures are only logged. The outcome is decided
                            // by the second NeedMigration check, not by this step.
                            step = "refresh_installed()";
                            sql = @"SELECT refresh_installed();";
                            using (var cmd = new NpgsqlCommand(sql, conn))
                            {
                                cmd.CommandTimeout = 60 * 20; // 20 минут
                                await cmd.ExecuteNonQueryAsync();
                            }
                            await AnalyzeTablesAsync(conn);
                        }
                        catch (Exception ex)
                        {
                            _logger?.LogException(ex);
                        }

                        step = "get NeedMigration(2)";
                        // This re-check decides the result: if a target is still empty, false is
                        // returned with PostgresExceptionMessage and the step name. An exception
                        // thrown here goes to the inner handler, which returns false with its
                        // message.
                        NeedM = NeedMigration(conn);
                        // 4. Проверяем результат
                        if (NeedM)
                        {
                            return (false, PostgresExceptionMessage + "(" + step + ")");
                        }
                        CommonData.LogWarning(_logger, "Успешно выполнена миграция данных об установленном ПО");
                        return (true, "");
                    }
                    catch (Exception ex)
                    {
                        CommonData.LogError(_logger, "Ошибка при выполнении миграции данных об установленном ПО (step " + step + "): " + ex.Message);
                        return (false, ex.Message + "(step " + step + ")");
                    }
                }
                // When no migration is needed, the result counts as success with an empty message.
                return (true, "");
            }
            catch (Exception ex)
            {
                // Errors from the first NeedMigration call end here, because the later steps
                // either sit inside the inner handler or catch their own errors. These errors are
                // also counted in the error metrics.
                LogPgError("InstalledMigration: не выполнена миграция данных INSTALLED_PRODUCTS(" + step + ")!! Данные неактуальны!", ex);
                Common.Metrics.MonitorMetrics.ErrorMetrics.AddError(this.GetType().Name + "_InstalledMigrationAsync",
                            "command execute error", ex.Message, "", 1);
                return (false, ex.Message + "(step " + step + ")");
            }
        }
        /// <summary>
        /// Reads the single result row holding the counts of installed, installed_patch and
        /// installed_feature, and logs them under the given stage label.
        /// </summary>
        private async Task LogProgress(NpgsqlConnection conn, string stage)
        {
            using (var cmd = new NpgsqlCommand(@"
                                                SELECT 
                                                    (SELECT COUNT(*) FROM installed) as installed_count,
                                                    (SELECT COUNT(*) FROM installed_patch) as patch_count,
                                                    (SELECT COUNT(*) FROM installed_feature) as feature_count
                                            ", conn))
            {
                using (var reader = await cmd.ExecuteReaderAsync())
                {
                    if (await reader.ReadAsync())
                    {
                        CommonData.LogInfo(_logger, $"{stage}: installed={reader.GetInt32(0)}, " +
                            $"patches={reader.GetInt32(1)}, features={reader.GetInt32(2)}");
                    }
                }
            }
        }

        /// <summary>
        /// Runs ANALYZE on the six migration tables one by one to refresh planner statistics, with
        /// a one-minute limit each. The first failure ends the loop and is logged as a warning, and
        /// nothing is thrown to the caller.
        /// </summary>
        private async Task AnalyzeTablesAsync(NpgsqlConnection conn)
        {
            try
            {
                string[] tables = ["installed", "installed_patch", "installed_feature",
                                      "host_installed_product", "host_installed_patch", "host_installed_feature"];
                foreach (var table in tables)
                {
                    using (var cmd = new NpgsqlCommand($"ANALYZE " + table, conn))
                    {
                        cmd.CommandTimeout = 60;
                        await cmd.ExecuteNonQueryAsync();
                    }
                }
                CommonData.LogInfo(_logger, $"Analyze completed");
            }
            catch (Exception ex)
            {
                CommonData.LogWarning(_logger, "Analyze failed: " + ex.Message);
            }
        }
        /// <summary>
        /// Асинхронный вариант ForceCheckpoint
        /// </summary>
        private async Task ForceCheckpoint(NpgsqlConnection conn)
        {
            // CHECKPOINT writes dirty pages to disk, and pg_switch_wal starts a new WAL segment so
            // finished segments can be archived or recycled. Both need elevated privileges. A
            // failure in either is only logged as a warning, and a failed checkpoint skips the WAL
            // switch.
            try
            {
                // Checkpoint
                using (var cmd = new NpgsqlCommand("CHECKPOINT", conn))
                {
                    await cmd.ExecuteNonQueryAsync();
                }
                // Переключение WAL
                using (var cmd = new NpgsqlCommand("SELECT pg_switch_wal()", conn))
                {
                    await cmd.ExecuteNonQueryAsync();
                }
                CommonData.LogInfo(_logger, "Checkpoint forced, WAL switched");
            }
            catch (Exception ex)
            {
                _logger?.LogWarning("Force checkpoint failed: " + ex.Message);
            }
        }
        /// <summary>
        /// Асинхронная установка настроек для миграции
        /// </summary>
        private async Task SetSafeMigrationSettings(NpgsqlConnection conn)
        {
            // These are session-level SET commands, so they last only for this connection's
            // session. SqlState 55P02 is PostgreSQL's code for a parameter that cannot be changed
            // at this point; it and any other error are only logged, so the caller continues.
            try
            {
                // Larger work memory, asynchronous commit, no statement timeout (0 means none) and
                // a five-minute lock wait are set for the long bulk calls that follow.
                using (var cmd = new NpgsqlCommand("SET work_mem = '128MB';" +
                                                                " SET maintenance_work_mem = '512MB';" +
                                                                " SET synchronous_commit = OFF;" +
                                                                " SET checkpoint_timeout = '30min';" +
                                                                " SET statement_timeout = '0';" +
                                                                " SET lock_timeout = '5min';", conn))
                {
                    await cmd.ExecuteNonQueryAsync();
                }
                CommonData.LogInfo(_logger, "Migration settings applied");
            }
            catch (PostgresException ex) when (ex.SqlState == "55P02")
            {
                CommonData.LogWarning(_logger, "Some parameters cannot be changed, continuing with defaults");
            }
            catch (Exception ex)
            {
                _logger?.LogWarning("Failed to set migration settings: " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Вомзвращает имя владельца у указанной базы данных
        /// </summary>
        public string GetDBOwner(string dbName)
        {
            // Same as GetDBOwner() but for a named database. Single quotes in the name are
            // doubled, and an unknown name gives whatever GetString returns for an empty result.
            string query = "SELECT pg_get_userbyid(datdba) AS owner FROM pg_database WHERE datname = '" + dbName?.Replace("'", "''") + "';";

            return GetString(query);
        }
        /// <summary>
        /// Возвращает доступное место на диске в ГБ для базы данных
        /// </summary>
        /// <param name="conn">Открытое соединение с базой данных</param>
        /// <returns>Объём доступного места в гигабайтах</returns>
        private async Task<(long bytes, string message)> GetAvailableDiskSpaceGB(NpgsqlConnection conn)
        {
            // Returns the (bytes, message) pair from GetDiskSpaceInfo for the data directory, or
            // for the WAL directory when that has less free space. data_directory is a path on the
            // server, so it is checked with Directory.Exists on the machine running this code; if
            // the path is not visible there, the -1 path is taken. Every path that cannot measure
            // returns -1 with a text message.
            try
            {
                // Проверка данных PostgreSQL и WAL файлов
                var dataDirQuery = @"
                    SELECT 
                        setting as data_directory,
                        pg_database_size(current_database()) as database_size_bytes
                    FROM pg_settings 
                    WHERE name = 'data_directory';
                ";

                using var dataDirCommand = new NpgsqlCommand(dataDirQuery, conn);
                using var dataDirReader = await dataDirCommand.ExecuteReaderAsync();
                if (await dataDirReader.ReadAsync())
                {
                    var dataDirectory = dataDirReader["data_directory"]?.ToString();
                    var databaseSize = Convert.ToDouble(dataDirReader["database_size_bytes"]);
                    // The reader is closed before the next command, because an Npgsql connection
                    // runs one command at a time.
                    await dataDirReader.CloseAsync();

                    // Получаем информацию о WAL директории PostgreSQL
                    var walQuery = "SELECT current_setting('wal_directory', true);";
                    using var walCommand = new NpgsqlCommand(walQuery, conn);
                    var walDirectory = await walCommand.ExecuteScalarAsync() as string;

                    bool paramFound = !string.IsNullOrEmpty(dataDirectory) && Directory.Exists(dataDirectory);
                    // Builds the message for the -1 paths: free space of the data directory if it
                    // exists, otherwise the names of the fixed drives on this machine. When it is
                    // called from the catch below while the directory exists, it calls
                    // GetDiskSpaceInfo again, and a second throw reaches the outer catch.
                    string getPostgreSQLPartitionSpace(string diskDescription)
                    {
                        if (paramFound)
                        {
                            var spaceInfo = GetDiskSpaceInfo(dataDirectory);
                            // Integer division by 1024 cubed truncates, e.g. 5.9 GiB free is
                            // reported as 5.
                            return $"На диске {diskDescription} {dataDirectory} осталось {(spaceInfo.bytes / (1024 * 1024 * 1024))} Гб";
                        }
                        else
                        {
                            var disks = DriveInfo.GetDrives().Where(c => c.DriveType == DriveType.Fixed);
                            return $"Не удалось получить информацию о свободном месте на разделе PostgreSQL для диска {diskDescription} из доступных " + (string.Join(", ", (from drv in disks select drv.Name)));
                        }

                    }
                    // Проверяем доступное место на диске данных
                    if (!string.IsNullOrEmpty(dataDirectory) && Directory.Exists(dataDirectory))
                    {
                        try
                        {
                            var spaceInfo = GetDiskSpaceInfo(dataDirectory);
                            // Проверяем также WAL диск если он настроен
                            if (!string.IsNullOrEmpty(walDirectory) &&
                                Directory.Exists(walDirectory))
                            {
                                var walSpaceInfo = GetDiskSpaceInfo(walDirectory);

                                // Возвращаем минимальное доступное место
                                if (spaceInfo.bytes > walSpaceInfo.bytes)
                                {
                                    return walSpaceInfo;
                                }
                                else
                                {
                                    return spaceInfo;
                                }
                            }
                            else
                            {
                                return spaceInfo;
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger?.LogException(ex);
                            return (-1, getPostgreSQLPartitionSpace("данных"));
                        }
                    }
                    else
                    {
                        return (-1, getPostgreSQLPartitionSpace("данных"));
                    }
                }
                else
                {
                    return (-1,
                            $"Не удалось получить информацию о свободном месте на разделе PostgreSQL {DriveInfo.GetDrives()}");
                }
            }
            catch (Exception ex)
            {
                _logger?.LogException(ex);
                return (-1, $"Не удалось получить информацию о свободном месте на разделе PostgreSQL {DriveInfo.GetDrives()}");
            }
        }

        /// <summary>
        /// Вомзвращает имя конкретного агента по его ID 
        /// </summary>
        public string GetAgentNameByHostID(int HostId)
        {
            // HostId is an int, so the interpolated text is always a number; an unknown id gives
            // GetString's empty-result value.
            string query = $"SELECT hostname FROM host WHERE ID = {HostId}";

            return GetString(query);
        }

        /// <summary>
        /// Получает состояние всех хостов в системе
        /// </summary>
        public List<object[]> GetHostsByStates(int groupId = -1)
        {
            // Counts hosts in state 0 as live and hosts in state -1 as offline, in one row. Other
            // states fall in neither sum, and with no matching hosts both SUMs are null, not 0.
            var sql = "SELECT SUM(CASE WHEN host.state = 0 THEN 1 ELSE 0 END) as liveCount, SUM(CASE WHEN host.state = -1 THEN 1 ELSE 0 END) as offlineCount FROM host ";
            // Only a positive id filters by group; the default -1, or 0, counts all hosts.
            if (groupId > 0)
            {
                sql += $" INNER JOIN public.group_host ON host.id = group_host.hostid WHERE group_host.groupid = {groupId}";
            }
            using (var command = new NpgsqlCommand(sql))
            {
                return ExecuteReader(command, nameof(GetHostsByStates));
            }
        }


        /// <summary>
        /// Проверка на наличие таблицы в системе
        /// </summary>
        public bool FoundTable(string tblName, NpgsqlConnection conn = null)
        {
            // A failed query, a null value, or a value that DBBool cannot convert all give false;
            // conn is passed on to ExecuteScalar.
            using (var command = new NpgsqlCommand("SELECT EXISTS (SELECT * FROM information_schema.tables " +
                                            "WHERE table_name = '" + tblName + "' AND table_schema = 'public') as table_exists"))
            {
                (var res, var success) = ExecuteScalar(command, conn);
                if (success && res != null)
                {
                    try
                    {
                        return CommonFunc.DBBool(res);
                    }
                    catch { }
                }
                return false;
            }

        }
        /// <summary>
        /// Проверка на наличие столбца в таблице (если addNoFoundColumn == true  и столбец не найден, то он добвляется в его описанием)
        /// </summary>
        public bool? FoundColumn(string tblName, string colName, (bool addNoFoundColumn, string describe, bool addIndex)? addNoFoundColumn = null)
        {
            // Finds the table by relname alone, in any schema, and tests attname against the outer
            // pg_attribute row. Names are inserted as written.
            string query = "SELECT EXISTS (SELECT attname FROM pg_attribute " +
                            $"WHERE attrelid = (SELECT oid FROM pg_class WHERE relname = '{tblName}' AND attname = '{colName}')) as col_exists ";
            using (var command = new NpgsqlCommand(query))
            {
                (var res, var success) = ExecuteScalar(command);
                // null means the lookup failed or its value could not be read. false means the
                // column is missing and no add was requested.
                if (success && res != null)
                {
                    try
                    {
                        var Found = CommonFunc.DBBool(res);
                        var addColumn = addNoFoundColumn ?? (false, "", false);

                        if (addColumn.addNoFoundColumn && !Found)
                        {
                            // describe is the text written after the column name, such as a type
                            // and default, e.g. integer DEFAULT 0.
                            query = $"ALTER TABLE {tblName} ADD COLUMN {colName} {addColumn.describe}";
                            if (addColumn.addIndex)
                            {
                                // Spaces in the column name become underscores in the index name;
                                // the index goes into the public schema.
                                string idxName = colName.Replace(" ", "_");
                                query += $"; CREATE INDEX IF NOT EXISTS ix_{idxName} ON public.{tblName} ({colName});";
                            }
                            ExecuteSQL(query);
                            // Checks again without the add option, so the result shows the table
                            // after the ALTER and the recursion goes only one level deep.
                            return FoundColumn(tblName, colName);
                        }
                        else
                        {
                            return Found;
                        }
                    }
                    catch { }
                }
                return null;
            }
        }

        /// <summary>
        /// Список таблиц в БД
        /// </summary>
        public List<string> GetTables()
        {
            var res = new List<string>();
            // Only ordinary tables of the public schema are listed; views are excluded by
            // table_type.
            using (var command = new NpgsqlCommand("SELECT table_name FROM information_schema.tables" +
                                        $" WHERE table_type = 'BASE TABLE' AND table_schema = 'public'"))
            {
                var dDS = ExecuteReader(command, nameof(GetTables));
                if ((dDS != null) && (dDS.Count > 0))
                {
                    foreach (object[] arr in dDS)
                    {
                        res.Add((Convert.ToString(arr[0]) ?? "").Trim());
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Список триггеров в БД
        /// </summary>
        public List<string> GetTriggers()
        {
            var res = new List<string>();
            // tgconstraint = 0 leaves out triggers that PostgreSQL creates for constraints such as
            // foreign keys. The query is not limited to one schema.
            using (var command = new NpgsqlCommand("SELECT tgname FROM pg_class cls INNER JOIN pg_trigger ON cls.oid = pg_trigger.tgrelid WHERE tgconstraint = 0"))
            {
                var dDS = ExecuteReader(command, nameof(GetTriggers));
                if ((dDS != null) && (dDS.Count > 0))
                {
                    foreach (object[] arr in dDS)
                    {
                        res.Add((Convert.ToString(arr[0]) ?? "").Trim());
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Список функций в БД
        /// </summary>
        public List<string> GetFunctions()
        {
            var res = new List<string>();
            // Lists public-schema routines, skipping names that contain db_struct and names that
            // start with dblink or uuid. information_schema.routines has one row per overload, so
            // an overloaded name appears more than once.
            using (var command = new NpgsqlCommand(@"SELECT routine_name FROM information_schema.routines 
                                    WHERE specific_schema = 'public' AND routine_name NOT LIKE '%db_struct%' AND routine_name NOT LIKE 'dblink%' AND routine_name NOT LIKE 'uuid%'"))
            {
                var dDS = ExecuteReader(command, nameof(GetFunctions));
                if ((dDS != null) && (dDS.Count > 0))
                {
                    foreach (object[] arr in dDS)
                    {
                        res.Add((Convert.ToString(arr[0]) ?? "").Trim());
                    }
                }
                return res;
            }
        }
        /// <summary>
        /// Формирует пакет команд вставки для массива значений
        /// </summary>
        public List<NpgsqlBatchCommand> GetBatch_InsertValuesSQLForIntArray(string insertSQL, string valuesPattern, int[] arr, int partSize = 50)
        {
            // Splits arr into chunks of partSize and turns each chunk into one INSERT with a
            // multi-row VALUES list, replacing the text fieldName in valuesPattern with each
            // number. Example: arr {7, 8, 9}, partSize 2 and pattern (fieldName, 1) give INSERT
            // ... VALUES (7, 1),(8, 1); and INSERT ... VALUES (9, 1);. An empty arr gives an empty
            // list, and a partSize of zero or less puts everything in one statement.
            string values = "";
            int i = 0, len = arr.Length;
            var batchList = new List<NpgsqlBatchCommand>();
            foreach (var val in arr)
            {
                // len counts the elements still to come, so the last partial chunk is flushed when
                // it reaches 0.
                len--;
                i++;
                values += "," + valuesPattern.Replace("fieldName", $"{val}");
                if ((i == partSize) || (len == 0))
                {
                    // Substring(1) drops the leading comma that is added before every entry.
                    string sql = insertSQL + " VALUES " + values.Substring(1) + "; ";
                    batchList.Add(new NpgsqlBatchCommand(sql));
                    values = "";
                    i = 0;
                }
            }
            return batchList;
        }
        /// <summary>
        /// Вставка массива значений через batch
        /// </summary>
        public virtual async Task<(int, bool, string, Exception)> InsertValuesSQLForIntArrayAsync(string insertSQL, string valuesPattern, int[] arr, int partSize = 50, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, string owner = "")
        {
            // All chunks are sent to ExecuteBatchAsync as one batch on the given connection and
            // transaction, with 90 passed in the position after trans, and the resulting tuple is
            // returned unchanged.
            var batchList = GetBatch_InsertValuesSQLForIntArray(insertSQL, valuesPattern, arr, partSize);
            return await ExecuteBatchAsync(nameof(InsertValuesSQLForIntArrayAsync), batchList, conn, trans, 90, owner: owner);
        }

        /// <summary>
        /// Uses the same chunking as the insert builder, but each chunk becomes DELETE FROM
        /// public."table" WHERE [condition AND] field IN (list). Example: table host, empty
        /// condition, field id, arr {1, 2, 3}, partSize 50 give DELETE FROM public."host" WHERE id
        /// IN (1,2,3). The table name is double-quoted, so its case must match exactly, while
        /// fieldName and condition go in as written.
        /// </summary>
        public virtual List<NpgsqlBatchCommand> GetBatch_DeleteSQLForIntArrayAsync(string tableName, string condition, string fieldName, int[] arr, int partSize = 50)
        {
            string values = "";
            int i = 0, len = arr.Length;
            var batchList = new List<NpgsqlBatchCommand>();
            foreach (var val in arr)
            {
                len--;
                i++;
                values += $",{val}";
                if ((i == partSize) || (len == 0))
                {
                    // When condition.Empty() is true, no AND is added and only the IN test
                    // remains.
                    string sql = $"DELETE FROM public.\"{tableName}\" WHERE {(condition.Empty() ? "" : condition + " AND ")}{fieldName} IN ({values.Substring(1)})";
                    batchList.Add(new NpgsqlBatchCommand(sql));
                    values = "";
                    i = 0;
                }
            }
            return batchList;
        }
        /// <summary>
        /// Удаление массива значений через batch
        /// </summary>
        public virtual async Task<(int, bool, string, Exception)> DeleteSQLForIntArrayAsync(string tableName, string condition, string fieldName, int[] arr, int partSize = 50, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, string owner = "")
        {
            // Runs all DELETE chunks as one batch through ExecuteBatchAsync on the given
            // connection and transaction, leaving the argument after trans at its default, and
            // returns its tuple unchanged.
            var batchList = GetBatch_DeleteSQLForIntArrayAsync(tableName, condition, fieldName, arr, partSize);
            return await ExecuteBatchAsync(nameof(DeleteSQLForIntArrayAsync), batchList, conn, trans, owner: owner);
        }
    }
}
