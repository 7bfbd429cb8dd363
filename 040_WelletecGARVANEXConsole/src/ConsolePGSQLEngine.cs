/*
 * Extends the shared PostgreSQL engine with the console's data access. It opens and classifies the
 * database connection, then reads and writes users, tasks and their per-host results, groups and
 * saved filters, repository and console settings, installed-product data and the console log.
 * TryConnect decides which connection manager the engine keeps in ConnManager. Most other methods
 * take a connection or ConnectionResult from the caller, or fall back to the base engine's
 * execution helpers. Queries are mostly SQL text with values inlined through SQLEscape or numeric
 * formatting, and rows come back as object arrays mapped by column index, so each SELECT's column
 * order must match the mapping code that reads it. SaveTaskAsync is the one multi-statement write;
 * it runs in a transaction behind an instance-wide semaphore.
 */
using CommonExtensions = Welletec.GARVANEX.Common.CommonExtensions;
using TicketManager2 = Welletec.GARVANEX.Common.Regulator.TicketManager2;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Console.Data.Model;
using Welletec.GARVANEX.Common.Regulator;
using Welletec.GARVANEX.RepoSettings;
using Google.Protobuf.WellKnownTypes;
using Npgsql;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using MudBlazor;
using Welletec.GARVANEX.PGSQL;

namespace Welletec.GARVANEX.Console
{
    public class ConsolePGSQLEngine : PGSQLEngine, IPGSQL
    {
        /// <summary>
        /// An initial count of 1 makes this a mutex for SaveTaskAsync, so only one save per engine
        /// instance runs at a time and other callers queue on WaitAsync. No other method takes it.
        /// </summary>
        private SemaphoreSlim _saveTaskSemaphore = new SemaphoreSlim(1);

        #region Создание объекта

        /// <summary>
        /// Main constructor. It reads the settings section and decrypts it, falling back to an
        /// empty PostgresSettings when the file holds none, so the base always gets a non-null
        /// object. It passes true where the second constructor passes immediatelyConnect, and takes
        /// the last base argument from Program.SimpleConnectionManager.
        /// </summary>
        public ConsolePGSQLEngine(JsonSectionService<PostgresSettings> configFileService, Microsoft.Extensions.Logging.ILoggerFactory loggerFactory, bool fullFunctionally = true)
            : base("main", configFileService.Read().Item1?.Decrypt() ?? new PostgresSettings(), loggerFactory, true, fullFunctionally, Program.SimpleConnectionManager)
        {
            string step = "start";
            try
            {
            }
            catch (Exception ex)
            { CommonData.LogError(_logger, "Ошибка при создании объекта ConsolePGSQLEngine (step " + step + "): " + ex.Message); }
        }

        /// <summary>
        /// Constructor used by the factory methods below. The caller's settings and flags go to the
        /// base unchanged, and false is passed as the last base argument where the main constructor
        /// passes Program.SimpleConnectionManager.
        /// </summary>
        public ConsolePGSQLEngine(string name, PostgresSettings connectParams, Microsoft.Extensions.Logging.ILoggerFactory loggerFactory, bool immediatelyConnect = false, bool fullFunctionally = false)
            : base("main", connectParams, loggerFactory, immediatelyConnect, fullFunctionally, false)
        {
            string step = "start";
            try
            {
            }
            catch (Exception ex)
            { CommonData.LogError(_logger, "Ошибка при создании объекта ConsolePGSQLEngine (step " + step + "): " + ex.Message); }
        }
        #endregion

        #region Engine-Connection

        /// <summary>
        /// Tests the settings by getting a connection and running a probe query, then leaves
        /// ConnManager set to a manager that fits the outcome. The tuple is (success, exception or
        /// null, message). With no manager it opens its own connection; with one it borrows a
        /// connection, and in the finally block it adopts that manager as ConnManager.
        /// </summary>
        protected override (bool, Exception, string) TryConnect(PostgresSettings connectParams, bool asAdmin = false, ConnectionManager? manager = null)
        {
            string appName = "cscconsole";
            // Resetting to an EmptyConnectionManager first means every early return below leaves
            // the engine with a usable empty manager, not a disposed one.
            ConnManager?.Dispose();
            ConnManager = new EmptyConnectionManager(CommonData.AppName, null, string.Empty, this._loggerFactory);
            if (connectParams != null)
            {
                // Database, user name and password must all be non-empty. Host and port are not
                // checked here, and a null host reaches the connection string as an empty string.
                if (!connectParams.Database.Empty() && !connectParams.Username.Empty() && !connectParams.Password.Empty())
                {
                    // Only a fully functional engine clears every Npgsql pool in the process
                    // before reconnecting; a reduced engine leaves existing pools alone.
                    if (FullFunctionally) NpgsqlConnection.ClearAllPools();
                    if (_logger != null) CommonData.LogInfo(_logger, "PGSQLEngine: Выполняется попытка подключения: " + connectParams.Info());

                    string[] arr = CommonData.Hostname.Split('.');
                    // The application name reported to the server is cscconsole, then the first
                    // label of the local hostname, then the connect time as dd.MM.yy_HH.mm. A
                    // hostname like node7.lab.local gives cscconsole.node7. followed by the
                    // timestamp.
                    string appname = appName + "." + arr[0] + "." + DateTime.Now.ToString("dd.MM.yy_HH.mm");

                    // KeepAlive sends a probe every 30 seconds, Timeout caps opening at 15
                    // seconds, IncludeErrorDetail puts server error details into exceptions, and
                    // NoResetOnClose skips the session reset when a pooled connection is closed.
                    NpgsqlConnectionStringBuilder strBuf = new()
                    {
                        KeepAlive = 30,
                        Encoding = "UTF8",
                        Host = connectParams.Host ?? "",
                        Port = connectParams.port,
                        Database = connectParams.Database ?? "",
                        Username = connectParams.Username ?? "",
                        Password = connectParams.Password ?? "",
                        IncludeErrorDetail = true,
                        NoResetOnClose = true,
                        ApplicationName = appname,
                        Timeout = 15
                    };

                    // The engine's own builder copies strBuf with pooling turned off, and the
                    // direct connection below uses it. The managers built in the finally block are
                    // given strBuf's string instead, which keeps the default pooling setting.
                    ConnectionStringBuilder = new NpgsqlConnectionStringBuilder(strBuf.ConnectionString)
                    {
                        Pooling = false,
                    };

                    NpgsqlConnection? conn = null;
                    ConnectionResult? connResult = null;
                    try
                    {
                        // Without a manager the engine opens the connection itself. Open throws on
                        // bad credentials or an unreachable host, and the catch then returns the
                        // exception message.
                        if (manager == null)
                        {
                            conn = new NpgsqlConnection(ConnectionStringBuilder.ConnectionString);
                            conn.Open();
                        }
                        else
                        {
                            // Borrows a connection for up to 90 seconds under a tag made from the
                            // class and method names. A failed rent returns at once with the
                            // manager's error. The finally block still hands connResult back and
                            // adopts the manager, because both are non-null.
                            connResult = manager.GetConnection(nameof(ConsolePGSQLEngine) + "." + nameof(TryConnect), new TimeSpan(0, 0, 90));
                            if (connResult.IsSuccess)
                            {
                                conn = connResult.Connection;
                            }
                            else
                            {
                                return (false, connResult.Error, "Не удалось подключиться к БД");
                            }
                        }

                        string sql = "SELECT 1;";
                        // The admin probe returns a row only for a superuser role. For an ordinary
                        // account obj stays null and val stays 0, so the method reports the
                        // credentials message instead of success.
                        if (asAdmin)
                            sql = "SELECT 1 FROM pg_roles WHERE rolname = '" + connectParams.Username.SQLEscape() + "' AND rolsuper = true";

                        int val = 0;
                        object? obj = null;
                        using (var command = new NpgsqlCommand(sql))
                        {
                            command.Connection = conn;
                            obj = command.ExecuteScalar();
                        }
                        if (obj != null)
                        {
                            // A scalar that cannot convert to an int is swallowed and leaves val
                            // at 0, which counts as failure.
                            try
                            {
                                val = Convert.ToInt32(obj);
                            }
                            catch { }
                        }
                        // Only a positive scalar means success; SELECT 1 yields 1 for any working
                        // login. Enabled is set here, before the finally block installs the
                        // manager.
                        if (val > 0)
                        {
                            if (_logger != null) CommonData.LogWarning(_logger, "TryConnect: УСПЕШНО: " + connectParams.Info());
                            Enabled = true;
                            return (true, null, "OK");
                        }

                        return (false, null, "Неверные данные подключения?");
                    }
                    catch (Exception ex)
                    {
                        if (_logger != null) CommonData.LogError(_logger, "TryConnect " + connectParams.Info(), ex);
                        return (false, ex, ex.Message);
                    }
                    finally
                    {
                        // Borrowed path: the connection goes back to the manager, and
                        // _rentedManager records that ConnManager is now the caller's manager
                        // rather than one built here. The ConnectionResult is disposed after it
                        // has been returned.
                        if (manager != null && connResult != null)
                        {
                            _rentedManager = true;
                            manager.ReturnConnection(connResult, "TryConnect");
                            ConnManager = manager;
                            connResult?.Dispose();
                        }
                        else
                        {
                            // Own-connection path: the manager is chosen from the connection state
                            // alone. A connection that never opened gets an
                            // EmptyConnectionManager. An open one is handed to a new manager,
                            // which takes it over instead of this method closing it.
                            if (conn == null || conn.State != System.Data.ConnectionState.Open)
                            {
                                ConnManager?.Dispose();
                                ConnManager = new EmptyConnectionManager(appName, null, string.Empty, this._loggerFactory);
                            }
                            else
                            {
                                // A fully functional engine gets a multi-connection manager,
                                // advanced or simple depending on _simpleManager. The manager is
                                // wired to this engine's disconnect, reconnect and
                                // too-many-clients handlers and gets three named reserves.
                                if (FullFunctionally)
                                {
                                    ConnManager?.Dispose();
                                    if (!_simpleManager)
                                        ConnManager = new AdvancedConnectionManager(appName, conn, strBuf.ConnectionString, _loggerFactory);
                                    else
                                        ConnManager = new SimpleConnectionManager(appName, conn, strBuf.ConnectionString, _loggerFactory);

                                    ConnManager.DisconnectNotify += Disconnect;
                                    ConnManager.ReconnectNotify += Reconnect;
                                    ConnManager.TooManyClientNotify += OnTooManyClient;
                                    // Reserves named dbe, composite and task are registered with
                                    // the number pairs 5/1, 7/3 and 10/2 at low priority; the
                                    // manager decides what those numbers limit.
                                    ConnManager.AddReserve("dbe", 5, 1, true, TicketManager2.Invader.LowPriority);
                                    ConnManager.AddReserve("composite", 7, 3, true, TicketManager2.Invader.LowPriority);
                                    ConnManager.AddReserve("task", 10, 2, true, TicketManager2.Invader.LowPriority);
                                }
                                else
                                {
                                    ConnManager?.Dispose();
                                    // A reduced engine keeps just this one connection in a
                                    // SingleConnectionManager and subscribes to no events.
                                    ConnManager = new SingleConnectionManager(appName, conn, strBuf.ConnectionString, _loggerFactory);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // недостаточно данных для подключения
                    ConnManager?.Dispose();
                    // Missing credentials are logged and returned as a failure before any contact
                    // with the server.
                    ConnManager = new EmptyConnectionManager(appName, null, string.Empty, this._loggerFactory);
                    if (_logger != null) CommonData.LogError(_logger, "TryConnect: недостаточно данных для подключения: " + connectParams.Info());
                    return (false, null, "Недостаточно данных для подключения: " + connectParams.Info());
                }
            }

            // Reached only when connectParams is null. ConnManager stays the empty manager set at
            // the top.
            return (false, null, "Недостаточно данных для подключения: connectParams is null");
        }

        /// <summary>
        /// Builds a reduced engine that does not connect in its constructor, then probes the
        /// settings with its own connection, so on success ConnManager is a
        /// SingleConnectionManager. The engine is returned either way. Callers must check
        /// errorMessage, which stays empty only on success, or Enabled.
        /// </summary>
        public static ConsolePGSQLEngine CreatePGEngine(string name, PostgresSettings connectParams, Microsoft.Extensions.Logging.ILoggerFactory loggerFactory, out string errorMessage)
        {
            errorMessage = "";
            ConsolePGSQLEngine engine = new(name, connectParams, loggerFactory, false, false);
            (bool, Exception, string) result = engine.TryConnect(connectParams);
            if (result.Item1)
            {
                engine.Enabled = true;
                return engine;
            }
            else
            {
                errorMessage = result.Item3;
                return engine;
            }
        }

        /// <summary>
        /// Same as CreatePGEngine but runs the superuser probe, so an error message comes back
        /// unless the login is a PostgreSQL superuser. The defaulted constructor flags make this a
        /// reduced, single-connection engine as well.
        /// </summary>
        public static ConsolePGSQLEngine CreatePGAdminEngine(string name, PostgresSettings connectParams, Microsoft.Extensions.Logging.ILoggerFactory loggerFactory, out string errorMessage)
        {
            errorMessage = "";
            ConsolePGSQLEngine engine = new(name, connectParams, loggerFactory);
            (bool, Exception, string) result = engine.TryConnect(connectParams, true);
            if (result.Item1)
            {
                engine.Enabled = true;
                return engine;
            }
            else
            {
                errorMessage = result.Item3;
                return engine;
            }
        }

        /// <summary>
        /// Listening starts only on fully functional engines and runs in a discarded task. This
        /// override therefore returns before any channel is subscribed, and exceptions inside
        /// StartListeningAsync never reach the caller.
        /// </summary>
        protected override void OpenListeners()
        {
            if (FullFunctionally)
            {
                // Eight channel names, covering task step, command, composite and result status,
                // database errors and warnings, and host state and inserts.
                string[] channels = { "task_next_step_enabled", "task_command_state", "task_composite_status", "task_result_status", "db_error", "db_warning", "host_state", "host_insert" };
                _ = Task.Run(() => StartListeningAsync(channels));
            }
        }
        #endregion

        /// <summary>
        /// Maps the first row of GetUserInfo to a UserInfo, or returns null for an unknown user.
        /// Column order is fixed: 0 id, 1 name, 2 console flag as a number, 3 blocked, 4 phone, 5
        /// email, 6 notes, 7 settings, 8 roles, 9 superuser, 10 connected, 11 legalized.
        /// </summary>
        public Data.UserInfo GetThisUserInfo(string username)
        {
            List<object[]>? s = GetUserInfo(username);
            if (s != null && s.Count > 0)
            {
                object[] mass = s[0];
                Data.UserInfo userInfo = new()
                {
                    UserId = CommonFunc.DBInt(mass[0], 0),
                    Username = CommonFunc.DBString(mass[1], ""),

                    ConsoleUser = CommonFunc.DBInt(mass[2], 0) != 0,
                    Blocked = CommonFunc.DBBool(mass[3], false),
                    Phone = CommonFunc.DBString(mass[4], ""),
                    Email = CommonFunc.DBString(mass[5], ""),
                    Notes = CommonFunc.DBString(mass[6], ""),
                    Settings = CommonFunc.DBString(mass[7], ""),
                    PostgreSuperuser = CommonFunc.DBBool(mass[9], false),
                    Connected = CommonFunc.DBBool(mass[10], false),
                    Legalized = CommonFunc.DBBool(mass[11], false),
                    NewData = false
                };
                // Roles arrive as one string in column 8, and SplitRoles turns that string into
                // the user's role list.
                string? dbRoles = CommonFunc.DBString(mass[8], "");
                userInfo.SplitRoles(dbRoles);

                return userInfo;
            }
            return null;
        }

        /// <summary>
        /// Applies the same mapping to every row of GetAllUsers(true), except that columns 5 to 7
        /// are read as settings, notes and email, the reverse of GetThisUserInfo. Each reader must
        /// stay aligned with its own query. No rows gives an empty list, never null.
        /// </summary>
        public List<Data.UserInfo> GetAllUsersInfo()
        {
            List<Data.UserInfo> result = [];
            List<object[]>? s = GetAllUsers(true);
            if (s != null && s.Count > 0)
            {
                s.ForEach(delegate (object[] u)
                {
                    Data.UserInfo userInfo = new()
                    {
                        UserId = CommonFunc.DBInt(u[0], 0),
                        Username = CommonFunc.DBString(u[1], ""),
                        ConsoleUser = CommonFunc.DBInt(u[2], 0) != 0,
                        Blocked = CommonFunc.DBBool(u[3], false),
                        Phone = CommonFunc.DBString(u[4], ""),
                        Settings = CommonFunc.DBString(u[5], ""),
                        Notes = CommonFunc.DBString(u[6], ""),
                        Email = CommonFunc.DBString(u[7], ""),
                        PostgreSuperuser = CommonFunc.DBBool(u[9], false),
                        Connected = CommonFunc.DBBool(u[10], false),
                        Legalized = CommonFunc.DBBool(u[11], false),
                        NewData = false
                    };
                    string? dbRoles = CommonFunc.DBString(u[8], "");
                    userInfo.SplitRoles(dbRoles);
                    result.Add(userInfo);
                });
            }
            return result;
        }

        /// <summary>
        /// Inserts the auto task when its ID is 0 and updates it otherwise, always on the caller's
        /// connection. It returns the new id after an insert, the existing ID after an update
        /// whatever the row count, or 0 when the insert returned no row.
        /// </summary>
        public int SaveAutoTask(AutoTaskData autotask, ConnectionResult con)
        {
            if (autotask.ID == 0)
            {
                // The insert writes the full record with started and cancelled forced to false.
                // RETURNING puts the new id in the first column of the first row.
                string sql = "INSERT INTO public.auto_task(filepath, name, productcode, upgradecode, patchcode, packagecode,\n" +
                                    "productname, productversion, detected, repoid, reponame, run_allow, started, cancelled, notes, regdate)\n" +
                                    "\tVALUES(@filepath,@name, @productcode, @upgradecode, @patchcode, @packagecode, @productname, @productversion, \n" +
                                       "@detected, @repoid, @reponame, @run_allow, @started, @cancelled, @notes, @regdate) \n" +
                               "RETURNING public.auto_task.id";
                using (var command = new NpgsqlCommand(sql))
                {
                    command.Parameters.AddWithValue("name", autotask.Name);

                    command.Parameters.AddWithValue("filepath", autotask.ShareFilePath);
                    command.Parameters.AddWithValue("productcode", autotask.ProductCode);
                    command.Parameters.AddWithValue("upgradecode", autotask.UpgradeCode);
                    command.Parameters.AddWithValue("patchcode", autotask.PatchCode);
                    command.Parameters.AddWithValue("packagecode", autotask.PackageCode);
                    command.Parameters.AddWithValue("productname", autotask.ProductName);
                    command.Parameters.AddWithValue("productversion", autotask.ProductVersion?.ToString() ?? "");
                    command.Parameters.AddWithValue("detected", autotask.Detected);
                    command.Parameters.AddWithValue("repoid", autotask.RepoID);
                    command.Parameters.AddWithValue("reponame", autotask.RepoName);
                    command.Parameters.AddWithValue("run_allow", autotask.RunAllow);
                    command.Parameters.AddWithValue("started", false);
                    command.Parameters.AddWithValue("cancelled", false);
                    command.Parameters.AddWithValue("notes", autotask.Notes);
                    command.Parameters.AddWithValue("regdate", autotask.RegDate);
                    List<object[]>? s = ExecuteReader(command, con.Connection);
                    if (s != null && s.Count > 0)
                    {
                        int val = CommonFunc.DBInt(s[0][0], 0);
                        // The id is written back into the caller's object, so a later call with
                        // the same object takes the update branch.
                        autotask.ID = val;
                        return val;
                    }
                }
            }
            else
            {
                // The update touches only the run-state flags, notes and taskid. Product and
                // repository fields written at insert are never changed here.
                string sql = "UPDATE auto_task \n" +
                               "SET run_allow = @run_allow, started = @started, cancelled = @cancelled, notes = @notes, taskid = @taskid " +
                             $"WHERE id = {autotask.ID}";
                using (var command = new NpgsqlCommand(sql))
                {
                    command.Parameters.AddWithValue("run_allow", autotask.RunAllow);
                    command.Parameters.AddWithValue("started", autotask.Started);
                    command.Parameters.AddWithValue("cancelled", autotask.Cancelled);
                    command.Parameters.AddWithValue("notes", autotask.Notes);
                    command.Parameters.AddWithValue("taskid", autotask.TaskID);
                    var answ = ExecuteNoQuery(command, con.Connection);
                }
            }
            return autotask.ID;
        }

        #region Task
        /// <summary>
        /// Returns the newest task_result row for the host and task, by highest id. It returns null
        /// when taskId is not positive or no row exists. The result text is trimmed.
        /// </summary>
        public TaskResult GetTaskResult(int hostId, int taskId)
        {
            if (taskId > 0)
            {
                string SQL = $"SELECT id, status, requestat, result FROM public.task_result WHERE taskid = {taskId} AND hostid = {hostId} ORDER BY id DESC";
                List<object[]>? s = ExecuteReader(new NpgsqlCommand(SQL), nameof(GetTaskResult));
                if (s != null && s.Count > 0)
                {
                    TaskResult answ = new(Convert.ToInt32(s[0][0]), taskId, hostId,
                               CommonFunc.DBInt(s[0][1], 0),
                               CommonFunc.DBDate(s[0][2], null),
                               CommonFunc.DBString(s[0][3], "").Trim());
                    return answ;
                }
            }
            return null;
        }

        /// <summary>
        /// Async form of GetTaskResult with the same newest-row rule. It reads the row id through
        /// DBInt, with 0 as the fallback.
        /// </summary>
        public async Task<TaskResult?> GetTaskResultAsync(int hostId, int taskId)
        {
            if (taskId > 0)
            {
                string SQL = $"SELECT id, status, requestat, result FROM public.task_result WHERE taskid = {taskId} AND hostid = {hostId} ORDER BY id DESC";
                var lObj = await ExecuteReaderAsync(new NpgsqlCommand(SQL)) ?? [];
                if (lObj != null && lObj.Count > 0)
                {
                    object[] o = lObj[0];
                    TaskResult res = new(CommonFunc.DBInt(o[0], 0), taskId, hostId,
                               CommonFunc.DBInt(o[1], 0),
                               CommonFunc.DBDate(o[2], null),
                               CommonFunc.DBString(o[3], "").Trim());
                    return res;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up results for a set of (hostId, taskId) pairs, running one query per distinct
        /// task; a nonzero lookForTaskId limits the work to that task. Every matching row is
        /// returned, not only the newest per host, in descending id order within each task.
        /// </summary>
        public async Task<List<TaskResult>> GetTaskResultAsync(HashSet<(int, int)> results, int lookForTaskId = 0)
        {
            List<TaskResult> ret = [];
            IEnumerable<int> tasks = results.ToList().Select(r => r.Item2).Distinct().Where(taskId => lookForTaskId == 0 || taskId == lookForTaskId);
            foreach (var taskId in tasks)
            {
                // Example: the pairs (7,42), (9,42) and (7,50) give task 42 with hosts 7 and 9 and
                // task 50 with host 7, so two queries run.
                var hosts = results.ToList().Where(r => r.Item2 == taskId).Select(r => r.Item1).Distinct();
                if (hosts.Any())
                {
                    // The list is built with a leading comma that hostIds[1..] drops, so hosts 7
                    // and 9 give ,7,9 and then 7,9. hosts.Any() ensures the string is not empty
                    // before slicing.
                    string hostIds = "";
                    foreach (var hostId in hosts)
                        hostIds += $",{hostId}";

                    string SQL = $"SELECT id, hostid, status, requestat, result FROM public.task_result WHERE taskid = {taskId} AND hostid IN ({hostIds[1..]}) ORDER BY id DESC";
                    var lObj = await ExecuteReaderAsync(new NpgsqlCommand(SQL)) ?? [];
                    if (lObj != null && lObj.Count > 0)
                    {
                        foreach (var o in lObj)
                        {
                            TaskResult res = new(CommonFunc.DBInt(o[0], 0), taskId, CommonFunc.DBInt(o[1], 0),
                                       CommonFunc.DBInt(o[2], 0),
                                       CommonFunc.DBDate(o[3], null),
                                       CommonFunc.DBString(o[4], "").Trim());
                            ret.Add(res);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns every task_result row whose status is outside the listed codes, across all tasks
        /// and hosts. Columns map as id, taskid, hostid, status, requestat, result. The list is
        /// empty, never null, when nothing matches.
        /// </summary>
        public List<TaskResult> GetAllIncompletedTaskResult()
        {
            string SQL = "SELECT id, taskid, hostid, status, requestat, result FROM public.task_result WHERE status NOT IN (4,5,6,9,10)";
            List<object[]>? s = ExecuteReader(new NpgsqlCommand(SQL), "GetAllIncompletedTaskResult");
            List<TaskResult> answ = [];
            if (s != null && s.Count > 0)
            {
                foreach (object[] o in s)
                {
                    answ.Add(new TaskResult(CommonFunc.DBInt(o[0], 0), CommonFunc.DBInt(o[1], 0), CommonFunc.DBInt(o[2], 0),
                               CommonFunc.DBInt(o[3], 0),
                               CommonFunc.DBDate(o[4], null),
                               CommonFunc.DBString(o[5], "").Trim()));
                }
            }
            return answ;
        }

        /// <summary>
        /// Returns one row per host with results for steps of composite head: id, hostname,
        /// platformid, state, a busy flag and an array of [stepnum, taskid, commandtype, status]
        /// arrays in step order. A host is busy when any of its task_result rows, in any task, has
        /// status 0 to 3. hostId 0 means all hosts.
        /// </summary>
        public List<object[]>? GetCompositeSweep(int head, ConnectionResult con, int hostId = 0)
        {
            string ofHostID = hostId == 0 ? "" : $" AND r.hostid = {hostId}";
            string SQL = $"SELECT host.id, host.hostname, host.platformid,  host.state, CASE WHEN busyHosts.hostid IS NULL THEN false ELSE true END as busy, cr.steps\n" +
                            $"FROM host INNER JOIN\n" +
                              $"(SELECT hostid,  array_agg(step) as steps\n" +
                               $"FROM\n\t" +
                            $"(SELECT  r.hostid,  ARRAY[composite.stepnum, r.taskid, task.commandtype, r.status] as step\n\t" +
                             $"FROM public.composite \n\t " +
                                   $"INNER JOIN task ON composite.taskid = task.id \n\t" +
                                   $"INNER JOIN task_result r ON task.id = r.taskid\t\t\n\t" +
                             $"WHERE composite.composite_id = {head} {ofHostID}\n\t" +
                             $"ORDER BY stepnum) data GROUP BY hostid) as cr\t \t \n\t" +
                             $"ON host.id = cr.hostid\t\n\t\t" +
                            $"LEFT OUTER JOIN (SELECT hostid FROM task_result WHERE status in (0, 1, 2, 3) GROUP BY hostid) busyHosts ON host.id = busyHosts.hostid ";
            // The command is bound to the caller's connection and disposed once the reader helper
            // has returned its rows.
            using (var command = new NpgsqlCommand(SQL, con.Connection))
            {
                return ExecuteReader(command, "GetCompositeSweep");
            }
        }

        /// <summary>
        /// Writes the four next-step columns of one task. A null conditions object is replaced by a
        /// default one, so the columns are reset rather than skipped. The status list goes as an
        /// integer-array parameter. The optional connection and transaction let SaveTaskAsync
        /// include this write in its own transaction.
        /// </summary>
        public async Task SaveNextStepStartConditionAsync(int taskId, CompositeNextStepConditions conditions, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            if (conditions == null) { conditions = new(); }
            var SQL = "UPDATE public.task SET next_step_enable_percento = @nextStepPercento, next_step_enable_status = @nextStepStatus, next_step_time_offset = @nextStepTimeOffset, next_step_enabled = @nextStepEnabled " +
                     $"WHERE task.id = {taskId}";
            var command = new NpgsqlCommand(SQL);
            command.Parameters.AddWithValue("nextStepPercento", NpgsqlTypes.NpgsqlDbType.Integer, conditions.NextStepEnablePercento);
            command.Parameters.AddWithValue("nextStepStatus", NpgsqlTypes.NpgsqlDbType.Array | NpgsqlTypes.NpgsqlDbType.Integer, conditions.NextStepEnableStatus);
            command.Parameters.AddWithValue("nextStepTimeOffset", NpgsqlTypes.NpgsqlDbType.Integer, conditions.NextStepTimeOffset);
            command.Parameters.AddWithValue("nextStepEnabled", NpgsqlTypes.NpgsqlDbType.Boolean, conditions.NextStepEnabled);
            await ExecuteNoQueryAsync(command, conn, trans);
        }

        /// <summary>
        /// Creates or updates a task and its per-host result rows in one transaction. It returns
        /// the task id, or 0 on any failure. TaskId 0 on job.task means insert, and the new id is
        /// then written back into job.task.TaskId. force decides whether an existing task's host
        /// list is reconciled.
        /// </summary>
        public async Task<int> SaveTaskAsync(ConnectionResult connResult, TaskModel job, string? desc, bool force = true)
        {
            // Released in the outer finally, so an exception anywhere below still lets the next
            // waiting save proceed.
            await _saveTaskSemaphore.WaitAsync();
            try
            {
                NpgsqlTransaction? trans = null;
                int taskId = 0;
                NpgsqlConnection conn = connResult.Connection;

                try
                {
                    trans = await conn.BeginTransactionAsync();
                    string? taskSQL, GetSQL;

                    Grpc.TASK taskInfo = job.task;
                    if (taskInfo.TaskId == 0)
                    {
                        // The insert returns no id, so the method first remembers this admin's
                        // newest task id and later selects the first id above it. Example: the
                        // admin's latest task is 41, the insert creates 42, and GetSQL finds 42.
                        // With no earlier task the base is 0.
                        int prevTaskId = await GetIntAsync("SELECT id FROM public.task WHERE adminname = '" + taskInfo.AdminName.SQLEscape() + "' ORDER BY id DESC", null, conn, trans) ?? 0;
                        // Platform id and the sample flag are written as literals. startat uses
                        // LOCALTIMESTAMP when no start time is given, and a new task's
                        // command_state starts at -1.
                        taskSQL = "INSERT INTO public.task (platformid, displayname, commandtype, parameters, immediately, startat, \n" +
                                                         "hide_gray, hide_inapplicable, adminname, comments, command_state, prev_id, sample)                        \n" +
                                                "VALUES(" + (!job.CommandPlatformID.HasValue ? "null" : (object)(int)job.CommandPlatformID.Value) + ", @displayname, @commandtype, @parameters,\n" +
                                                        "@immediately, " + (taskInfo.StartAt == null ? "LOCALTIMESTAMP" : "@startat") + ", @hide_gray, @hide_inapplicable, \n" +
                                                        "@adminname, @desc, -1, @prev_id, \n" +
                                                        "" + (job.Sample ? "true" : "false") + ")";

                        GetSQL = "SELECT id FROM public.task WHERE adminname = '" + taskInfo.AdminName.SQLEscape() + "' AND task.id > " + prevTaskId + " ORDER BY id DESC;";
                    }
                    else
                    {
                        taskSQL = "UPDATE public.task SET platformid = " + (!job.CommandPlatformID.HasValue ? "null" : (object)(int)job.CommandPlatformID.Value) + ",\n" +
                                     "displayname = @displayname, commandtype = @commandtype, parameters = @parameters,  \n" +
                                     $"immediately = @immediately, startat = " + (taskInfo.StartAt == null ? "LOCALTIMESTAMP" : "@startat") + ", \n" +
                                     "hide_gray = @hide_gray, hide_inapplicable = @hide_inapplicable,\n" +
                                     "comments = @desc, prev_id = @prev_id, sample = " + (job.Sample ? "true" : "false") + "                       \n" +
                                     $"WHERE task.id = {taskInfo.TaskId}";
                        GetSQL = $"SELECT id FROM public.task WHERE task.id = {taskInfo.TaskId} ";
                    }

                    // The @startat parameter is added only when StartAt is set, matching the SQL
                    // text, which refers to it only then. immediately is true exactly when StartAt
                    // is null.
                    var command = new NpgsqlCommand(taskSQL);
                    command.Parameters.AddWithValue("displayname", NpgsqlTypes.NpgsqlDbType.Varchar, 256, taskInfo.Displayname);
                    command.Parameters.AddWithValue("commandtype", NpgsqlTypes.NpgsqlDbType.Integer, (int)taskInfo.Type);
                    command.Parameters.AddWithValue("parameters", NpgsqlTypes.NpgsqlDbType.Text, taskInfo.Parameters);
                    command.Parameters.AddWithValue("immediately", NpgsqlTypes.NpgsqlDbType.Boolean, taskInfo.StartAt == null);
                    command.Parameters.AddWithValue("hide_gray", NpgsqlTypes.NpgsqlDbType.Boolean, job.HideGray);
                    command.Parameters.AddWithValue("hide_inapplicable", NpgsqlTypes.NpgsqlDbType.Boolean, job.HideInapplicable);
                    if (taskInfo.StartAt != null)
                        command.Parameters.AddWithValue("startat", NpgsqlTypes.NpgsqlDbType.Timestamp, taskInfo.StartAt.ToDateTimeOffset().LocalDateTime);
                    command.Parameters.AddWithValue("adminname", NpgsqlTypes.NpgsqlDbType.Varchar, 30, taskInfo.AdminName);
                    // A null description is stored as SQL NULL. adminname and displayname are
                    // declared with sizes 30 and 256.
                    command.Parameters.AddWithValue("desc", NpgsqlTypes.NpgsqlDbType.Text, 500, (object?)desc ?? DBNull.Value);
                    command.Parameters.AddWithValue("prev_id", NpgsqlTypes.NpgsqlDbType.Integer, job.PrevTaskId);

                    // Runs the insert or update through ExecuteNoQueryLoopAsync with the arguments
                    // shown. The follow-up steps run only when it reports success and a
                    // non-negative row count; otherwise taskId stays 0 and control goes straight
                    // to the validity check.
                    var res = await ExecuteNoQueryLoopAsync(command, conn, trans, nameof(SaveTaskAsync), QueryPriority.clientBufferAccess, 240, 500, 60, 120);
                    if (res.Item2 && res.Item1 >= 0)
                    {
                        taskId = await GetIntAsync(GetSQL, null, conn, trans) ?? 0;

                        await SaveNextStepStartConditionAsync(taskId, job.NextStepStartConditions, conn, trans);

                        // Host rows are written when the job lists hosts and the task is new or
                        // force is set. The single | evaluates both sides, which has no effect
                        // because neither side has side effects.
                        if ((taskInfo.Hosts.Count() > 0 && (taskInfo.TaskId == 0 | force)))
                        {
                            int count;
                            count = taskInfo.Hosts.Count();
                            if (taskInfo.TaskId > 0)
                            {
                                bool needStar = false;
                                int[]? arr = null;

                                // For an existing task, this reads the hosts that already have
                                // result rows as one aggregated int array.
                                GetSQL = $"SELECT array_agg(hostid)::int[] as ids FROM task_result WHERE taskid = {taskId};";
                                var res1 = await ExecuteReaderAsync(new NpgsqlCommand(GetSQL), conn, trans);
                                if (res1 != null && res1.Count > 0)
                                {
                                    var o = res1.First();
                                    arr = CommonFunc.DBIntArray(o[0], 0);
                                }

                                if (arr != null && arr.Length > 0)
                                {
                                    // needStar becomes true only when the stored and requested
                                    // host sets have the same size and the same members; in that
                                    // case nothing is written.
                                    if (arr.Length == count)
                                    {
                                        needStar = new HashSet<int>(arr).SetEquals(taskInfo.Hosts);
                                    }
                                    if (!needStar)
                                    {
                                        // Otherwise rows for hosts no longer listed are deleted
                                        // and rows for new hosts are inserted with status -1, both
                                        // in batches of 50. Example: stored 1,2,3 and requested
                                        // 2,3,4 delete host 1 and insert host 4, and hosts 2 and 3
                                        // keep their status.
                                        var needDelHere = arr.Except(taskInfo.Hosts.ToArray());
                                        var needDelThere = taskInfo.Hosts.ToArray().Except(arr);
                                        if (needDelHere.Count() > 0)
                                        {
                                            await DeleteSQLForIntArrayAsync("task_result", $"taskid = {taskId}", "hostid", needDelHere.ToArray(), 50, conn, trans);
                                        }
                                        if (needDelThere.Count() > 0)
                                        {
                                            string command2 = "INSERT INTO task_result (taskid, hostid, status)";
                                            string values = $"({taskId}, fieldName, -1)";
                                            await InsertValuesSQLForIntArrayAsync(command2, values, needDelThere.ToArray(), 50, conn, trans);
                                        }
                                    }
                                }
                                else
                                {
                                    // An existing task with no result rows yet gets a status -1
                                    // row for every listed host, inserted in batches of 100.
                                    string command1 = "INSERT INTO task_result (taskid, hostid, status)";
                                    string values = $"({taskId}, fieldName, -1)";
                                    await InsertValuesSQLForIntArrayAsync(command1, values, taskInfo.Hosts.ToArray(), 100, conn, trans);
                                }
                            }
                            else
                            {
                                // A new task gets the same status -1 row per listed host, in
                                // batches of 100.
                                string command1 = "INSERT INTO task_result (taskid, hostid, status)";
                                string values = $"({taskId}, fieldName, -1)";
                                await InsertValuesSQLForIntArrayAsync(command1, values, taskInfo.Hosts.ToArray(), 100, conn, trans);
                            }
                        }

                        // старт задачи если не было расчета расписания
                        if (taskInfo.TaskId == 0)
                        {
                            // The new id is written back into job.task. The update then sets
                            // command_state to its own value, so the task row is written again
                            // inside the transaction without any column changing.
                            taskInfo.TaskId = taskId;
                            await ExecuteNoQueryAsync(new NpgsqlCommand("UPDATE TASK SET command_state = command_state WHERE id = " + taskInfo.TaskId), conn, trans);
                        }
                    }

                    // The commit happens only when IsTransactionValidAsync accepts the
                    // transaction. Otherwise the thrown exception sends control to the rollback
                    // below.
                    if (await IsTransactionValidAsync(trans))
                    {
                        trans.Commit();
                        return taskId;
                    }
                    else
                        throw new Exception("Ошибки при сохранении задачи");

                }
                catch (Exception)
                {
                    // Every failure, including a rejected transaction, becomes a return value of 0
                    // after a best-effort rollback. The exception is neither logged nor passed on.
                    try
                    {
                        if (trans != null)
                            await trans.RollbackAsync();
                    }
                    catch { }
                    return 0;
                }
                finally
                {
                    // Only the transaction is disposed here. The connection belongs to connResult
                    // and stays open for the caller.
                    trans?.Dispose();
                }
            }
            finally
            {
                _saveTaskSemaphore.Release();
            }
        }

        /// <summary>
        /// Reads the task's command state and start time on the caller's connection. A missing task
        /// yields (cmdstFinalState, null), which callers cannot tell apart from a task in that
        /// state with no start time.
        /// </summary>
        public async Task<(TaskState, DateTime?)> GetTaskCommandStateAsync(int taskId, ConnectionResult con)
        {
            string SQL = $"SELECT command_state, startat FROM public.task WHERE id = {taskId}";
            var lObj = await GetDBDataAsync(SQL, con.Connection) ?? [];
            if (lObj != null && lObj.Count > 0)
            {
                var obj = lObj[0];

                TaskState state = (TaskState)CommonFunc.DBInt(obj[0], 0);
                DateTime? startat = CommonFunc.DBDate(obj[1], null);
                return (state, startat);
            }
            return (TaskState.cmdstFinalState, null);
        }

        /// <summary>
        /// Builds the standard task select from TaskInfo and appends one host's result columns. The
        /// WHERE on task_result.hostid means only tasks with a result row for that host come back,
        /// despite the outer join.
        /// </summary>
        public List<object[]>? GetHostTaskInfo(int TaskId, int HostId)
        {
            string fields = ", task_result.id, task_result.status, task_result.requestat, task_result.result ";
            string condition = $" WHERE task.id = {TaskId} AND task_result.hostid = {HostId} ";
            string join = " LEFT OUTER JOIN task_result ON task.id = task_result.taskid ";

            string SQL = TaskInfo.GetTaskInfoSelect(fields, condition, join);

            return ExecuteReader(new NpgsqlCommand(SQL), nameof(GetHostTaskInfo));
        }

        /// <summary>
        /// Returns task rows for the console list, with filter.TaskSQL acting as a cache. SQL is
        /// rebuilt when there is no filter, when filter.Updated is not false, or when explicit task
        /// ids are given. The rebuilt SQL is cached in the filter unless explicit ids were used.
        /// </summary>
        public async Task<List<object[]>> GetAllTasks(ConnectionResult con, Data.TaskFilterModel? filter, int[] tasks)
        {
            if (filter == null || filter.Updated != false || tasks.Length > 0)
            {
                List<string> conditions = [];
                List<string> join = [];

                string DateCondition = string.Empty;
                // Explicit task ids become an IN list, and the leading comma is stripped as in
                // GetTaskResultAsync; this is valid because tasks.Length is positive.
                if (tasks.Length > 0)
                {
                    string taskIds = "";
                    foreach (var taskId in tasks)
                        taskIds += $",{taskId}";
                    taskIds = taskIds[1..];
                    conditions.Add("task.id IN (" + taskIds + ")");
                }
                if (filter != null)
                {
                    DateCondition = BuildDateCondition(filter.dateInterval.BegDateTime, filter.dateInterval.EndDateTime, "task.startat");
                    if (!string.IsNullOrEmpty(DateCondition)) conditions.Add(DateCondition);

                    if (filter.CommandTypeFilter.Where(f => f.IsSelected == true).Count() > 0)
                    {
                        string? sList = "";
                        foreach (SelectData<ConsoleCommandType> f in filter.CommandTypeFilter.Where(f => f.IsSelected == true))
                        {
                            if (!String.IsNullOrEmpty(sList)) sList += ",";
                            sList += ((int)f.Data).ToString();
                        }
                        conditions.Add("task.commandtype in (" + sList + ")");
                    }

                    if (filter.Archive != null)
                        conditions.Add("task.archive = " + (filter.Archive == true ? "true" : "false"));

                    if (filter.CommandStateFilter.Where(f => f.IsSelected == true).Count() > 0)
                    {
                        string? sList = "";
                        foreach (SelectData<TaskCommandState> f in filter.CommandStateFilter.Where(f => f.IsSelected == true))
                        {
                            if (!String.IsNullOrEmpty(sList)) sList += ",";
                            sList += ((int)f.Data).ToString();
                        }

                        // A result-status filter is not a column of task, so it becomes a subquery
                        // of task ids that is inner-joined later. A task passes when any of its
                        // hosts has one of the selected statuses.
                        join.Add("(SELECT taskid FROM public.task_result WHERE task_result.status in (" + sList + ") GROUP BY taskid)");
                    }

                    if (filter.SelectedOS != null)
                    {
                        // The display text Linux selects command types 4 to 14; any other selected
                        // OS selects 15 to 22.
                        if (filter.SelectedOS.Display.Equals("Linux"))
                        {
                            conditions.Add("task.commandtype BETWEEN 4 AND 14");
                        }
                        else
                        {
                            conditions.Add("task.commandtype BETWEEN 15 AND 22");
                        }
                    }

                    if (!string.IsNullOrEmpty(filter.HostName))
                    {
                        // The host name is matched with ~*, PostgreSQL's case-insensitive
                        // regular-expression operator, so the text acts as a pattern and partial
                        // names match.
                        join.Add("(SELECT taskid FROM public.task_result INNER JOIN public.host ON task_result.hostid = host.id WHERE host.hostname ~* '" + filter.HostName.SQLEscape() + "' GROUP BY taskid) ");
                    }

                    if (filter.UserFilter.Where(f => f.IsSelected == true).Count() > 0)
                    {
                        string? sList = "";
                        foreach (SelectData<string> f in filter.UserFilter.Where(f => f.IsSelected == true))
                        {
                            if (!String.IsNullOrEmpty(sList)) sList += ",";
                            sList += "'" + f.Data.ToString().SQLEscape() + "'";
                        }
                        conditions.Add("task.adminname in (" + sList + ")");
                    }

                    if (!string.IsNullOrEmpty(filter.ProductName))
                    {
                        // The product name is found by a case-insensitive regex search in the
                        // task's parameters text.
                        conditions.Add("task.parameters ~* '" + filter.ProductName.SQLEscape() + "'");
                    }
                }
                string taskCondition = string.Empty;
                string taskJoin = string.Empty;

                taskCondition = ConcatConditions(conditions);

                // The task number is OR-ed onto the combined condition, and only when some other
                // condition exists; with no other condition every task is selected anyway.
                if (filter != null && filter.TaskNumber != null)
                {
                    if (!taskCondition.Empty())
                    {
                        taskCondition += $" OR (task.id = {filter.TaskNumber})";
                    }
                }

                if (join.Count() > 0)
                {
                    int idx = 0;
                    foreach (var str in join)
                    {
                        // Each join subquery gets its own alias, cond0, cond1 and so on, so
                        // several can be joined at once: a status filter and a host filter give
                        // cond0 and cond1.
                        taskJoin += $"INNER JOIN {str} as cond{idx} ON task.id = cond{idx}.taskid ";
                        idx++;
                    }
                }

                string taskSQL = TaskInfo.GetTaskInfoSelect("", taskCondition, taskJoin);

                // Only filter-driven lists are cached. A call with explicit ids leaves the cached
                // SQL and the Updated flag untouched.
                if (filter != null && tasks.Length == 0)
                {
                    filter.TaskSQL = taskSQL;
                    filter.Updated = false;
                }

                (var ret, _, _) = await GetAllTasks(con, taskSQL);
                return ret;
            }
            else
            {
                // Cached path: reruns filter.TaskSQL. When the helper's second value is false,
                // Updated is set to true and the method calls itself once; that call takes the
                // rebuild branch and refreshes the cache.
                if (filter != null)
                {
                    (var ret, var needToCalculate, _) = await GetAllTasks(con, filter.TaskSQL);
                    if (!needToCalculate)
                    {
                        filter.Updated = true;
                        return await GetAllTasks(con, filter, tasks);
                    }
                    else
                        return ret;
                }
                else
                    return [];
            }
        }

        /// <summary>
        /// Reads timing figures for one task from the task_time function, mapped by column index. A
        /// failed or empty call returns a TaskTime with default values, not null.
        /// </summary>
        public TaskTime GetTaskTime(int taskId)
        {
            TaskTime res = new();
            string SQL = $"SELECT *  FROM public.task_time({taskId});";
            (List<object[]>? s, bool success, _) = ExecuteReader(SQL);
            if (success && s != null && s.Count > 0)
            {
                object[] mass = s[0];
                res.StartTime = CommonFunc.DBDate(mass[0], null);
                res.FirstStepStartTime = CommonFunc.DBDate(mass[1], null);
                res.FinishTime = CommonFunc.DBDate(mass[2], null);
                res.CommonFinishTime = CommonFunc.DBDate(mass[3], null);
                res.Seconds = CommonFunc.DBInt(mass[4], 0);
                res.Minutes = CommonFunc.DBDouble(mass[5], 0.0);
                res.TotalSeconds = CommonFunc.DBInt(mass[6], 0);
                res.TotalMinutes = CommonFunc.DBDouble(mass[7], 0.0);
                res.IsComposite = CommonFunc.DBBool(mass[8], false);
                res.IsHead = CommonFunc.DBBool(mass[9], false);
            }
            return res;
        }

        #endregion

        /// <summary>
        /// Creates a login role with its console_users row, or, with legalize, adopts an existing
        /// role by setting its password. It returns success when a console_users row linked to the
        /// role exists at the end, together with the batch's message.
        /// </summary>
        public async Task<(bool, string)> AddUserAsync(Data.UserInfo uInfo, bool legalize)
        {
            bool roleFound = false;
            UpdateConsoleUsers();

            // The role search ignores case, so a role differing only in case counts as found.
            // Without legalize, a found role ends the call with an error.
            int count = GetSelectCount("SELECT a.oid as userid FROM pg_roles a WHERE lower(a.rolname) = lower('" + uInfo.Username.SQLEscape() + "')");
            if (count > 0)
            {
                roleFound = true;
                if (!legalize)
                {
                    return (false, "Уже есть пользователь " + uInfo.Username);
                }
            }

            List<string> SQLs = [];
            // A new role gets login and database-connect rights only: no superuser, database or
            // role creation, and no connection limit.
            if (!legalize)
            {
                // нужно создать роль
                SQLs.Add("CREATE ROLE " + QuoteIdentifier(uInfo.Username) + " WITH LOGIN NOSUPERUSER NOCREATEDB NOCREATEROLE INHERIT\n" +
                      "NOREPLICATION\n" +
                      "CONNECTION LIMIT -1 PASSWORD '" + uInfo.Password.SQLEscape() + "';");
                SQLs.Add($"GRANT CONNECT ON DATABASE {QuoteIdentifier(ConnectSettings.Database)} TO {QuoteIdentifier(uInfo.Username)};");
            }
            else
            {
                SQLs.Add($"ALTER ROLE {QuoteIdentifier(uInfo.Username)} WITH LOGIN PASSWORD '{uInfo.Password.SQLEscape()}';");
                SQLs.Add($"GRANT CONNECT ON DATABASE {QuoteIdentifier(ConnectSettings.Database)} TO {QuoteIdentifier(uInfo.Username)};");
            }

            string SQLRoles = "";
            // Roles are stored as one comma-separated string: roles A and B give ,A,B, which is
            // trimmed to A,B. An empty role list leaves an empty string.
            uInfo.Roles.ForEach(delegate (UserRole r) { SQLRoles += "," + r.ToString(); });
            if (!SQLRoles.Empty())
            { // выкидываем первую запятую
                SQLRoles = SQLRoles[1..];
            }

            // The row is inserted from pg_roles, so its id is the role's oid. NOT EXISTS means a
            // repeated call adds nothing for a user name that is already registered. legalized
            // records whether the role existed before this call.
            SQLs.Add($"INSERT INTO console_users (id, username, phone, settings, notes, email, dbrole, legalized, empowerment)  \n" +
                     $"     SELECT a.oid, '{uInfo.Username.SQLEscape()}', '{uInfo.Phone.SQLEscape()}','{uInfo.Settings.SQLEscape()}', \n" +
                     $"     '{uInfo.Notes.SQLEscape()}','{uInfo.Email.SQLEscape()}','{SQLRoles}',{(roleFound ? "true" : "false")}, {uInfo.Empowerment}  \n" +
                     $"     FROM pg_roles a WHERE a.rolname = '{uInfo.Username.SQLEscape()}' AND NOT EXISTS (SELECT id FROM console_users WHERE username = '{uInfo.Username.SQLEscape()}');");


            var result = await ExecuteBatchAsync("", SQLs);
            // Success is judged from the database afterwards, not from the batch result. A null
            // from GetIntAsync compares as false.
            int? intRes = await GetIntAsync("SELECT a.oid as userid FROM pg_roles a INNER JOIN console_users u ON a.oid = u.id WHERE a.rolname = '" + uInfo.Username.SQLEscape() + "'");
            return (intRes > 0, result.Item3);
        }

        /// <summary>
        /// Quotes a PostgreSQL identifier by wrapping it in double quotes and doubling any inner
        /// quote, so a"b becomes "a""b". A null name becomes the empty quoted identifier.
        /// </summary>
        private static string QuoteIdentifier(string? name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Adds a group unless one with the same name exists, and returns (id, message). The
        /// connection comes from GetConnection and is disposed by using when the method ends.
        /// </summary>
        public (int, string) AddNewGroup(GroupModel group, ConnectionResult? sourceCon = null)
        {
            using var connResult = GetConnection(nameof(AddNewGroup), sourceCon);
            if (connResult.IsSuccess)
            {
                var noEmpty = GetGroupIdByName(group.Name, connResult.Connection);
                if (noEmpty == 0)
                {
                    string json = group.Filter?.Json ?? "";
                    // Personal goes through C#'s bool formatting, which yields True or False;
                    // PostgreSQL reads both as boolean keywords. Isolated is written explicitly as
                    // true or false.
                    var SQL = $"INSERT INTO public.group (name, description, author, personal, filter, isolated) " +
                        $"VALUES ('{group.Name.SQLEscape()}','{group.Description.SQLEscape()}', '{group.Author?.SQLEscape()}', {group.Personal}, " +
                        $"'{json.SQLEscape()}', {(group.Isolated ? "true" : "false")}) " +
                        $"RETURNING public.group.ID;";
                    var res = ExecuteReader(SQL, connResult.Connection);
                    // The new id is stored in group.Id. If no row comes back, the group's previous
                    // Id is returned unchanged.
                    if (res.Item1 != null && res.Item1.Count > 0) group.Id = CommonFunc.DBInt(res.Item1[0][0], 0);
                    return (group.Id, "");
                }
                return (0, "Такая группа уже есть");
            }
            else
                return (0, "Соединение с БД не установлено");
        }

        /// <summary>
        /// Writes the edited values from buf onto the row identified by group.Id, so buf can be an
        /// edited copy while group keeps the identity. It returns true only when at least one row
        /// changed.
        /// </summary>
        public bool UpdateGroup(GroupModel buf, GroupModel group)
        {
            var SQL = $"UPDATE public.group SET name = '{buf.Name?.SQLEscape()}', description='{buf.Description.SQLEscape()}', personal = {buf.Personal}, isolated =  {(buf.Isolated ? "true" : "false")} " +
                      $"WHERE id = {group.Id}";
            if (ExecuteNoQuery(SQL).Item1 > 0) return true;
            else return false;
        }

        #region save
        /// <summary>
        /// Inserts repository settings when Id is 0 and returns the new id. Otherwise it updates
        /// and returns Id, or 0 when no row changed. The repository type is set at insert and never
        /// changed by the update.
        /// </summary>
        public int SaveRepositorySettings(RepositorySettings repoSettings, string username)
        {
            string SQL;
            string param = repoSettings.GetParameters();
            if (repoSettings.Id == 0)
            {
                // Insert notes record the adding user and the local time in dd.MM.yy HH:mm format.
                string notes = "Добавил " + username + " " + DateTime.Now.ToString("dd.MM.yy HH:mm");
                SQL = "INSERT INTO public.repos(name, repotype, unixdata, parameters, use, notes) " +
                             $"VALUES('{repoSettings.Name.SQLEscape()}', {(int)repoSettings.Repotype}, {(repoSettings.Unixdata ? "true" : "false")}, " +
                             $"'{param.SQLEscape()}', {(repoSettings.Use ? "true" : "false")}, '{notes.SQLEscape()}');";
                ExecuteNoQuery(SQL);

                // The insert returns no id, so the newest row with the same type and name is
                // taken. When two repositories share a type and name, the most recent one is
                // returned.
                SQL = $"SELECT id FROM public.repos WHERE repotype = {(int)repoSettings.Repotype} AND name = '{repoSettings.Name.SQLEscape()}' ORDER BY id DESC LIMIT 1";

                return GetInt(SQL) ?? 0;
            }
            else
            {
                SQL = "UPDATE repos SET Name = '" + repoSettings.Name.SQLEscape() + "', unixdata = " + (repoSettings.Unixdata ? "true" : "false") + ", " +
                         $"parameters = '{param.SQLEscape()}', use = {(repoSettings.Use ? "true" : "false")} " +
                         $"WHERE id = {repoSettings.Id};";
                if (ExecuteNoQuery(SQL).Item1 > 0) return repoSettings.Id;
                else return 0;
            }
        }
        #endregion

        #region Filter


        /// <summary>
        /// Reads a group's stored filter JSON and deserialises it. A missing group, empty text or
        /// invalid JSON gives null.
        /// </summary>
        public FilterModel? GetDynamicGroupSearchConditions(int groupId, NpgsqlConnection? conn = null)
        {
            FilterModel? searchQuery = null;
            string SQL = $"SELECT filter FROM public.group WHERE id = {groupId}";
            List<object[]>? res = ExecuteReader(SQL, conn).Item1;
            if (res != null && res.Count > 0)
            {
                string JSON = CommonFunc.DBString(res[0][0], "");
                try
                {
                    searchQuery = JsonSerializer.Deserialize<FilterModel>(JSON, CommonSerializeOptions.Get());
                }
                catch { }
            }
            return searchQuery;
        }

        /// <summary>
        /// Saves a new search query and returns its id, or 0 when the insert returned nothing.
        /// After the insert the filter gets its ID and is serialised again, and that second JSON
        /// replaces the first in the filter column.
        /// </summary>
        public int SaveHostFilter(ConnectionResult con, FilterModel filter, string Username)
        {
            string queryBase = $"INSERT INTO console_searchqueries (queryname, queryuser, querycreatetime, content, filter) " +
                               $"VALUES ('{filter.Name.SQLEscape()}', '{Username?.SQLEscape()}', now(), '{filter.Content.SQLEscape()}', '{filter.Json.SQLEscape()}') " +
                               $"RETURNING ID";

            List<object[]>? s = ExecuteReader(queryBase, con.Connection).Item1;
            if (s != null && s.Count > 0)
            {
                int id = CommonFunc.DBInt(s[0][0], 0);
                if (id > 0)
                {
                    filter.ID = id;
                    queryBase = $"UPDATE console_searchqueries SET filter = '{filter.Serialize().SQLEscape()}' WHERE id = {id}";
                    ExecuteSQL(queryBase, con.Connection);
                }
                return id;
            }
            else
                return 0;
        }

        public List<object[]>? GetSavedFilters(NpgsqlConnection conn)
        {
            string SQL = $"SELECT id, queryuser, queryname, content, querycreatetime, os_conditions, product_conditions, filter                                   \n" +
                              $"FROM public.console_searchqueries ORDER BY id DESC";
            using (var command = new NpgsqlCommand(SQL))
            {
                return ExecuteReader(command, conn);
            }
        }

        public string GetFilterJson(int filterId, NpgsqlConnection conn)
        {
            string SQL = $"SELECT filter FROM public.console_searchqueries WHERE id = {filterId}";
            return GetString(SQL, conn);
        }

        /// <summary>
        /// Deletes one filter and confirms by reading it back. GetInt's default of 0 for a missing
        /// row makes res 0, which is the success case.
        /// </summary>
        public bool DeleteHostFilter(int FilterId, NpgsqlConnection? conn = null)
        {
            ExecuteSQL($"DELETE FROM public.console_searchqueries WHERE id = {FilterId}", conn);
            int? res = GetInt($"SELECT id FROM public.console_searchqueries WHERE id = {FilterId}", 0, conn);
            if (res == 0) return true;
            return false;
        }

        public List<int> DeleteHostFilter(string FilterIds, NpgsqlConnection? conn = null)
        {
            // Keeps only the comma-separated tokens that parse as integers: the input 5, x,7 gives
            // 5,7.
            string ids = string.Join(",", (FilterIds ?? "").Split(',').Select(id => id.Trim()).Where(id => int.TryParse(id, out _)));
            ExecuteSQL($"DELETE FROM public.console_searchqueries WHERE id IN ({ids})", conn);
            List<int> noDeleted = [];
            string SQL = $"SELECT id FROM public.console_searchqueries WHERE id IN ({ids})";
            // Ids still present after the delete are returned, so an empty list means every
            // requested filter is gone.
            List<object[]>? res = ExecuteReader(new NpgsqlCommand(SQL), conn);
            if (res.Count() > 0) res.ForEach(o => noDeleted.Add(Convert.ToInt32(o[0])));
            return noDeleted;
        }

        #endregion

        /// <summary>
        /// Creates or updates one console setting and returns whether its row exists afterwards.
        /// The value, and for selectable settings the choice list, are serialised to JSON first.
        /// Personal settings are looked up per user; others are shared by name. With NotExistsOnly,
        /// an existing setting is left as it is and true is returned without writing.
        /// </summary>
        public bool SaveConsoleParam(Data.ConsoleParam prm, string username, bool NotExistsOnly, bool SignRequired = false, NpgsqlConnection? conn = null)
        {
            if (prm.Selectable)
            {
                prm.SelectSourceToJson();
            }
            prm.ValueToJson();

            string userFilter = prm.Personal ? " AND username = '" + username.SQLEscape() + "' " : "";
            string SQL = "SELECT ID FROM public.console_settings WHERE parameter = '" + prm.Name.SQLEscape() + "'" + userFilter;
            int intRes = GetInt(SQL, 0, conn) ?? 0;
            string action = "";
            if (intRes > 0)
            {
                if (NotExistsOnly) return true;
                action = $@"UPDATE console_settings SET parametervalue = '{prm.ValueJson.SQLEscape()}', changeusername = '{username.SQLEscape()}', changedate = NOW() " +
                         $@"WHERE parameter = '{prm.Name.SQLEscape()}' {userFilter} ";
            }
            else
            {
                action = "INSERT INTO public.console_settings(parameter, typedesc, parametervalue, displayname,  description, selectable, clearable, select_source, personal, username,  superuseronly, invisible, platformid, changeusername ) " +
                             $"VALUES ('{prm.Name.SQLEscape()}', '{prm.Typedesc.SQLEscape()}', '{prm.ValueJson.SQLEscape()}','{prm.Displayname.SQLEscape()}', '{prm.Description.SQLEscape()}', " +
                             $"{(prm.Selectable ? "true" : "false")}, {(prm.Clearable ? "true" : "false")}, '{prm.SelectSourceJson.SQLEscape()}', " +
                             $"{(prm.Personal ? "true" : "false")}, '{username.SQLEscape()}',{(prm.SuperuserOnly ? "true" : "false")}, {(prm.Invisible ? "true" : "false")},{(prm.PlatformID == null ? " null" : (object)prm.PlatformID)}, '{username.SQLEscape()}')";

            }
            var res = ExecuteNoQuery(action, "SaveConsoleParam", "", conn);
            if (res.Item1 > 0)
            {
                // After an insert the id is looked up again with the same query; after an update
                // it is already known.
                if (intRes == 0)
                {
                    intRes = GetInt(SQL, 0, conn) ?? 0;
                }
                // The single & evaluates both operands, which makes no difference here. With
                // SignRequired, the stored value is signed against the row id through
                // DataSign.Set.
                if (intRes > 0 & SignRequired)
                {
                    DataSign.Set(this, "console_settings", prm.Name, prm.Value, intRes, conn);
                }
                return intRes > 0;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the distinct patches that have a patch code for an installed product, optionally
        /// on one host. A list of installed ids takes precedence over the single InstalledId.
        /// Callers must supply a positive hostId or at least one installed id, because whereSQL is
        /// placed directly after WHERE and followed by AND.
        /// </summary>
        public List<object[]>? GetProductPatches(int hostId, ProductInfo product, NpgsqlConnection? conn = null)
        {
            string whereSQL = string.Empty;
            if (hostId > 0)
            {
                whereSQL = $"(hip.hostid = {hostId})";
            }

            if (product.InstalledIds != null && product.InstalledIds.Count() > 0)
            {
                string installedIds = string.Join(",", product.InstalledIds);
                whereSQL += (string.IsNullOrEmpty(whereSQL) ? "" : " AND ") + $"i.id IN ({installedIds}) ";
            }
            else if (product.InstalledId != 0)
            {
                whereSQL += $"{(string.IsNullOrEmpty(whereSQL) ? "" : " AND ")}i.id = {product.InstalledId}";
            }

            string sql = $"SELECT DISTINCT     \n                                p.patch_hash,\n                                p.DisplayName,\n                                p.PatchCode,\n                                i.ProductVersion \n                            FROM installed AS i INNER JOIN installed_patch p ON i.id = p.installed_id \n                                   INNER JOIN host_installed_patch AS hip ON hip.installed_id = i.id AND hip.patch_hash = p.patch_hash \n                            WHERE {whereSQL} AND p.PatchCode IS NOT NULL\n                            GROUP BY p.patch_hash, p.DisplayName, p.PatchCode, i.ProductVersion \n                            ORDER BY i.ProductVersion, p.DisplayName";

            var command = new NpgsqlCommand(sql);
            return ExecuteReader(command, conn);
        }

        /// <summary>
        /// Builds product tree items from installed_total_table. With taskId 0 all products are
        /// read with a 120-second timeout. Otherwise only products on hosts with a result for that
        /// task are read, with a 60-second timeout, and the installer and quiet-uninstall values
        /// come from the host rows.
        /// </summary>
        public async Task<List<ProductTreeItem>> ReadAllProductsAsync(int taskId = 0)
        {
            List<ProductTreeItem> Products = [];

            int timeoutSec = 120;            
            string SQL = "SELECT ids, hashes,\n" +
                             "productName, productCode, upgradeCode, versionMajor, versionMinor, versionBuild, versionRevision, \n" +
                             "version_major_minor, productVersion, isX64, language, isUnix, manyLang, featureCount, patchCount, IsWelletecProduct, installer, quiet_uninstall,\n" +
                             "one_productcode_for_mm, one_productcode_for_isx64\n" +
                      "FROM installed_total_table\n" +
                      "ORDER BY productname, versionMajor, versionMinor, isX64, language";

            if (taskId != 0)
            {
                SQL = $"SELECT DISTINCT i.ids, i.hashes, i.productName, i.productCode, i.upgradeCode, i.versionMajor, i.versionMinor, i.versionBuild, i.versionRevision, \n" +
                            "i.version_major_minor, productVersion, i.isX64, i.language, i.isUnix, i.manyLang, i.featureCount, i.patchCount, i.IsWelletecProduct, hip.installer, hip.quiet_uninstall,\n" +
                            "i.one_productcode_for_mm, i.one_productcode_for_isx64\n" +
                    "FROM installed_total_table i INNER JOIN host_installed_product hip ON hip.installed_id = ANY(i.ids) INNER JOIN task_result r ON r.hostid = hip.hostid\n" +
                    $"WHERE r.taskid = {taskId} \n" +
                    "ORDER BY i.productname, i.versionMajor, i.versionMinor, i.isX64, i.language;";
                timeoutSec = 60;
            }

            // 90 and timeoutSec go to the reader helper along with a null connection and
            // transaction, so the base engine supplies the connection.
            var lObj = await ExecuteReaderAsync(new NpgsqlCommand(SQL), null, null, 90, timeoutSec) ?? [];
            if (lObj != null)
            {
                try
                {
                    foreach (var o in lObj)
                    {
                        // A row that fails to map is skipped silently, so one bad row does not
                        // lose the rest. The outer catch likewise returns whatever was collected
                        // before a failure.
                        try
                        {
                            bool isUnix = CommonFunc.DBBool(o[13], false);
                            var ids = CommonFunc.DBIntArray(o[0], 0);
                            var hashes = CommonFunc.DBLongArray(o[1], 0);

                            // Indices follow the SELECT list: 0 ids, 1 hashes, 2 name, 3 product
                            // code, 4 upgrade code, 9 version_major_minor, 5 to 8 version parts.
                            // Changing the SELECT order means changing these indices too.
                            ProductInfo product = new(ids, hashes,
                                              CommonFunc.DBString(o[2], ""),
                                              CommonFunc.DBString(o[3], ""),
                                              CommonFunc.DBString(o[4], ""),
                                              CommonFunc.DBString(o[9], ""),
                                              CommonFunc.DBInt(o[5], 0),
                                              CommonFunc.DBInt(o[6], 0),
                                              CommonFunc.DBInt(o[7], 0),
                                              CommonFunc.DBInt(o[8], 0));
                            product.IsX64 = CommonFunc.DBBool(o[11], false);
                            product.Language = CommonFunc.DBInt(o[12], 0);
                            product.IsUnix = isUnix;
                            product.ManyLang = CommonFunc.DBBool(o[14], false);
                            product.IsWelletecProduct = CommonFunc.DBBool(o[17], false);
                            product.OneProductCodeForMultipleMajorMinor = CommonFunc.DBBool(o[20], false);
                            product.OneProductCodeForIsX64 = CommonFunc.DBBool(o[21], false);

                            ProductTreeItem productItem = new(product, InstallTreeIcon.Product)
                            {
                                IsUnix = isUnix,
                                IsWelletecProduct = product.IsWelletecProduct,
                                HasFeatures = CommonFunc.DBInt(o[15], 0) > 0,
                                HasPatches = CommonFunc.DBInt(o[16], 0) > 0,
                                Installer = CommonFunc.DBInt(o[18], 0),
                                QuietUninstall = CommonFunc.DBBool(o[19], false)
                            };

                            Products.Add(productItem);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return Products;
        }

        /// <summary>
        /// Returns every task that has a result row for the host, with the result and run-state
        /// columns, newest start time first. Optional filters add a task id, a date range, an admin
        /// and a command type, each appended after the host condition.
        /// </summary>
        public List<object[]> GetHostTaskInfo(int hostId, DateRange? dateRange, string admin, ConsoleCommandType? commandTypeOnly, int taskId = 0)
        {
            string SQL = $"SELECT task.id, task.commandid, task.commandtype, task.startat, task.really_started, task.displayname, task.adminname, task.parameters, task.comments, \n" +
                                $"task.command_state, r.executiontime, r.status, r.requestat, r.result, r.id, \n" +
                                $"task_runstate.composite_id, task_runstate.stepnum, task_runstate.composite_status, task_runstate.runstate                                \n" +
                         $"FROM task INNER JOIN task_result r ON task.id = r.taskid \n" +
                                   $"LEFT OUTER JOIN task_runstate ON task.id = task_runstate.taskid \n" +
                         $"WHERE r.hostid = {hostId} ";
            if (taskId > 0)
            {
                SQL += $" AND task.id = {taskId}";
            }

            List<string> conditions = [];
            string DateCondition = string.Empty;

            if (dateRange != null)
            {
                DateCondition = BuildDateCondition(dateRange.Start, dateRange.End, "task.startat");
                if (!string.IsNullOrEmpty(DateCondition)) conditions.Add(DateCondition);
            }

            if (!admin.Empty())
            {
                conditions.Add("task.adminname = '" + admin.SQLEscape() + "'");
            }

            if (commandTypeOnly != null)
            {
                conditions.Add($"task.commandtype = {(int)commandTypeOnly}");
            }

            if (conditions.Count > 0)
            {
                SQL += " AND " + ConcatConditions(conditions, false);
            }

            SQL += " ORDER BY task.StartAt DESC, task.id, r.id";
            return ExecuteReader(new NpgsqlCommand(SQL), MethodBase.GetCurrentMethod()?.Name ?? "", "");
        }

        /// <summary>
        /// Returns id and hostname of hosts that have (set true) or lack (set false) an installed
        /// product matching the conditions. Installed hashes take precedence; installed ids are
        /// used only when the hash list is empty.
        /// </summary>
        public List<object[]>? SearchProduct(ProductConditions prodConditions, bool set, bool logIt = false)
        {
            string installedJoin = "";
            string joinCondition = "WHERE i.installed_hash IN (" + String.Join(",", prodConditions.InstalledHashes) + ") ";
            if (prodConditions.InstalledHashes.Length == 0)
                joinCondition = "WHERE i.id IN (" + String.Join(",", prodConditions.InstalledIds) + ") ";

            CommonExtensions.NumberSet? nSet;
            if (!String.IsNullOrEmpty(prodConditions.VersionBuild))
            {
                // Build and revision are number sets in the text form NumberSet.TryParse accepts.
                // Text that does not parse leaves nSet null and adds no condition.
                CommonExtensions.NumberSet.TryParse(prodConditions.VersionBuild, out nSet);
                if (nSet != null)
                {
                    joinCondition += " AND (" + nSet.ToSqlCondition("i.versionBuild", true) + ") ";
                }
            }
            if (!String.IsNullOrEmpty(prodConditions.VersionRevision))
            {
                CommonExtensions.NumberSet.TryParse(prodConditions.VersionRevision, out nSet);
                if (nSet != null)
                {
                    joinCondition += " AND (" + nSet.ToSqlCondition("i.versionRevision", true) + ") ";
                }
            }

            if (set)
            {
                installedJoin = "SELECT DISTINCT h.id, h.hostname FROM host AS h" +
                    " INNER JOIN (" + "SELECT hip.* FROM host_installed_product hip INNER JOIN installed i ON hip.installed_id = i.id ";
                installedJoin += joinCondition;
                installedJoin += ") AS instP ON h.id = instP.hostid ";
            }
            else
            {
                // Lacking mode left-joins the matching installs and keeps hosts that have none, so
                // hosts with nothing installed at all are included.
                installedJoin = "SELECT DISTINCT h.id, h.hostname FROM host AS h" +
                    " LEFT OUTER JOIN (" + "SELECT hip.* FROM host_installed_product hip INNER JOIN installed i ON hip.installed_id = i.id ";
                installedJoin += joinCondition;
                installedJoin += ") AS instP ON h.id = instP.hostid WHERE instP.id IS NULL";
            }

            if (logIt)
                _logger?.LogInformation("SearchProduct.SQL: \n {sql}", installedJoin);
            return ExecuteReader(installedJoin).Item1;
        }

        /// <summary>
        /// Returns hosts whose installation of a product meets patch and feature conditions.
        /// joinConditionsAND decides whether every listed item must hold or, for required items,
        /// whether one is enough. Conditions with type none or hash 0 are ignored.
        /// </summary>
        public List<object[]>? SearchProductComponents(ConnectionResult con, ProductConditions productConditions, bool joinConditionsAND, bool logIt = false)
        {
            List<long> patchSet = [];
            List<long> patchNotSet = [];
            List<long> featureSet = [];
            List<long> featureNotSet = [];

            List<string> joins = [];
            List<string> filters = [];
            List<NpgsqlParameter> @params = [];

            var valueConditions = productConditions.Items.ToList().Where(cond => cond.ComponentType != ProductComponentType.none);

            foreach (var cond in valueConditions)
            {
                if (cond.ComponentType == ProductComponentType.patch)
                {
                    if (cond.Hash != 0)
                    {
                        if (cond.Set)
                            patchSet.Add(cond.Hash);
                        else
                            patchNotSet.Add(cond.Hash);
                    }
                }
                if (cond.ComponentType == ProductComponentType.feature)
                {
                    if (cond.Hash != 0)
                    {
                        if (cond.Set)
                            featureSet.Add(cond.Hash);
                        else
                            featureNotSet.Add(cond.Hash);
                    }
                }
            }

            if (patchSet.Count > 0)
            {
                if (joinConditionsAND)
                {
                    // All-of mode adds one inner join per required patch, aliased hipaOn0, hipaOn1
                    // and so on, so a host passes only if it has every patch. Patches 11 and 12
                    // give two joins.
                    int idx = 0;
                    foreach (var hash in patchSet)
                    {
                        joins.Add("INNER JOIN host_installed_patch hipaOn" + idx + " ON hip.installed_id = hipaOn" + idx + ".installed_id AND hip.hostid = hipaOn" + idx + ".hostid AND " +
                                  $"hipaOn{idx}.patch_hash = {hash}");
                        idx++;
                    }

                    // присутствуют патчи и с каждым патчем отдельный join
                }
                else
                {
                    // Any-of mode uses a single join with IN, so a host passes with at least one
                    // of the patches. DISTINCT in the final select removes duplicate host rows.
                    joins.Add("INNER JOIN host_installed_patch hipaOn ON hip.installed_id = hipaOn.installed_id AND hip.hostid = hipaOn.hostid " +
                              " AND  hipaOn.patch_hash IN (" + String.Join(",", patchSet) + ")");
                }
            }

            if (patchNotSet.Count > 0)
            {
                if (joinConditionsAND)
                {
                    // All-of mode for unwanted patches: the host passes only when it has none of
                    // them.
                    filters.Add("NOT EXISTS (SELECT id FROM host_installed_patch as hipaOff \n" +
                                             "WHERE hipaOff.hostid = hip.hostid AND hipaOff.installed_id = hip.installed_id AND \n" +
                                                   "hipaOff.patch_hash IN (" + String.Join(",", patchNotSet) + "))");
                }
                else
                {
                    // Any-of mode for unwanted patches: the host passes when at least one listed
                    // patch is absent, checked by unnesting the array parameter.
                    filters.Add("EXISTS (SELECT 1 FROM unnest(@patchHashes) AS required_patch " +
                                       "WHERE required_patch NOT IN (SELECT patch_hash FROM host_installed_patch hipa WHERE hipa.hostid = hip.hostid AND hipa.installed_id = hip.installed_id))");
                    var param = new NpgsqlParameter<long[]>("@patchHashes", patchNotSet.ToArray());
                    @params.Add(param);
                }
            }

            // For required features, @> demands that feature_on contain every hash, while &&
            // demands that it share at least one.
            if (featureSet.Count() > 0)
            {
                if (joinConditionsAND)
                    joins.Add("INNER JOIN host_installed_feature hifOn ON hip.installed_id = hifOn.installed_id AND hip.hostid = hifOn.hostid " +
                              "AND hifOn.feature_on @> ARRAY[" + String.Join(",", featureSet) + "]");
                else
                    joins.Add("INNER JOIN host_installed_feature hifOn ON hip.installed_id = hifOn.installed_id AND hip.hostid = hifOn.hostid " +
                          "AND hifOn.feature_on && ARRAY[" + String.Join(",", featureSet) + "]");
            }
            // For unwanted features, both modes keep only hosts whose feature_on holds none of the
            // listed hashes. One mode uses a left join with a NULL test, the other NOT EXISTS.
            if (featureNotSet.Count > 0)
            {
                if (joinConditionsAND)
                {
                    joins.Add("LEFT JOIN host_installed_feature hifOff ON hip.installed_id = hifOff.installed_id AND hip.hostid = hifOff.hostid " +
                          "AND hifOff.feature_on && ARRAY[" + String.Join(",", featureNotSet) + "]");
                    filters.Add("hifOff.id is NULL");
                }
                else
                    filters.Add("NOT EXISTS (SELECT id FROM host_installed_feature as hifOff \n" +
                                   "WHERE hip.installed_id = hifOff.installed_id AND hip.hostid = hifOff.hostid AND hifOff.feature_on && ARRAY[" + String.Join(",", featureNotSet) + "])");
            }

            string whereSQL = "";
            // Products are selected by the first available of: hash list, single hash, id list,
            // single id. One of them must be present, because the filters below start with AND and
            // assume a WHERE already exists.
            if (productConditions.InstalledHashes != null && productConditions.InstalledHashes.Count() > 0)
                whereSQL = " WHERE hip.installed_hash IN (" + String.Join(",", productConditions.InstalledHashes) + ")";
            else if (productConditions.InstalledHash > 0)
                whereSQL = $" WHERE hip.installed_hash = {productConditions.InstalledHash}";
            else if (productConditions.InstalledIds != null && productConditions.InstalledIds.Count() > 0)
                whereSQL = " WHERE hip.installed_id IN (" + String.Join(",", productConditions.InstalledIds) + ")";
            else if (productConditions.InstalledId > 0)
                whereSQL = $" WHERE hip.installed_id = {productConditions.InstalledId}";

            foreach (var f in filters)
                whereSQL += " AND (" + f + ") ";

            string sql = "\n                SELECT DISTINCT h.id, h.hostname\n                FROM host h INNER JOIN \n" +
            "                   (SELECT p.*, i.installed_hash FROM host_installed_product p INNER JOIN installed i ON p.installed_id = i.id) as hip \n" +
            "                    ON hip.hostid = h.id ";

            foreach (var j in joins)
                sql += " " + j + " ";
            sql += whereSQL;

            if (logIt)
                _logger?.LogInformation("SearchProductComponents.SQL: \n " + sql);

            var command = new NpgsqlCommand(sql);
            // The command, with any array parameter, runs on the caller's connection and is
            // disposed in finally even if the reader throws.
            try
            {
                if (@params.Count > 0)
                {
                    foreach (var p in @params)
                        command.Parameters.Add(p);
                }
                return ExecuteReader(command, con.Connection);
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
        }


        /// <summary>
        /// Returns the host's actual command state: the task_result row picked by GetActualSQL's
        /// subquery, which is joined under the alias actual. No row gives null.
        /// </summary>
        public ActualHostCommandState? GetActualHostCommandState(int HostId)
        {
            string SQL = "SELECT r.id, r.taskid, r.status, r.requestat, r.result FROM task_result as r INNER JOIN " + GetActualSQL(HostId) + "ON r.id = actual.id";
            List<object[]>? s = ExecuteReader(new NpgsqlCommand(SQL), MethodBase.GetCurrentMethod()?.Name ?? "");
            if (s.Count() == 0) return null;

            object[] mass = s[0];
            return new ActualHostCommandState(CommonFunc.DBInt(mass[0], 0), CommonFunc.DBInt(mass[1], 0), HostId,
                       CommonFunc.DBInt(mass[2], 0),
                       CommonFunc.DBDate(mass[3], null),
                       CommonFunc.DBString(mass[4], "").Trim());

        }

        /// <summary>
        /// Sets the status of one host's result row. When Output has text, it is stored wrapped in
        /// a serialised CommandResult with the value 1; blank output leaves the result column
        /// untouched. By default recalc_task(false) runs afterwards.
        /// </summary>
        public void SetHostState(int TaskId, int HostId, int CommandState, string Output = "", bool recalcTask = true)
        {
            string SQL;
            if (string.IsNullOrWhiteSpace(Output))
                SQL = $"UPDATE public.task_result SET status = {CommandState} WHERE taskid = {TaskId} AND hostid = {HostId}";
            else
            {
                var cr = new Grpc.CommandResult(Output, 1);
                string sstr = cr.Serialize();
                SQL = $"UPDATE public.task_result SET status = {CommandState}, result = '{sstr.SQLEscape()}' WHERE taskid = {TaskId} AND hostid = {HostId}";
            }

            ExecuteNoQuery(new NpgsqlCommand(SQL));

            if (recalcTask)
            {
                ExecuteSQL("SELECT * FROM recalc_task(false);");
            }
        }

        /// <summary>
        /// Moves every result with status 1 whose task started at least unlockHours ago to status 4
        /// with a fixed message, then runs recalc_task(false) and returns the number of rows
        /// changed. With unlockHours 24, a task started 25 hours ago is reset and one started 23
        /// hours ago is not. A null status counts as 0 and is left alone.
        /// </summary>
        public int FaultyDelayedTasks(int unlockHours)
        {
            string SQL;
            string senversionoutput = "Сброшено автоматически по таймауту";
            var cr = new Grpc.CommandResult(senversionoutput, 1);
            string sstr = cr.Serialize();
            // UPDATE ... FROM joins task_result to itself by id so the WHERE can reach the task's
            // start time through r.
            SQL = $"UPDATE task_result SET status = 4, result = '{sstr}' " +
                $"FROM task_result r INNER JOIN task ON r.taskid = task.id WHERE task_result.id = r.id AND coalesce(r.status,0) = 1 AND (task.startat + interval '{unlockHours} hour') <= Now()";
            var Cnt = ExecuteNoQuery(new NpgsqlCommand(SQL)).Item1;

            ExecuteSQL("SELECT * FROM recalc_task(false);");
            return Cnt;
        }

        #region LOG

        /// <summary>
        /// Appends one console log entry stamped with the server's NOW(). The text is cut to its
        /// first 512 characters; the event data is stored in full.
        /// </summary>
        public void Log(ConsoleCommon.CONSOLE_EVENT eventLog, string logText, string eventData, string username)
        {
            string SQL = $"INSERT INTO console_log (eventid, logdate, logtext, eventdata, username) " +
                     $"VALUES ({(int)eventLog}, NOW(), '{logText.Left(512).SQLEscape()}', '{eventData.SQLEscape()}', '{username.SQLEscape()}');";
            ExecuteSQL(SQL);
        }

        /// <summary>
        /// Returns the most recent log entry by id, or null when the log is empty or the row cannot
        /// be mapped.
        /// </summary>
        public LogDataModel? LastLog()
        {
            string SQL = $"SELECT id, eventid, logdate, logtext, username FROM console_log ORDER BY id DESC LIMIT 1 ;";
            List<object[]> obj = ExecuteReader(new NpgsqlCommand(SQL), nameof(LastLog));
            if (obj != null && obj.Count() > 0)
            {
                object[] mass = obj[0];
                try
                {
                    LogDataModel answ = new()
                    {
                        Id = CommonFunc.DBInt(mass[0], 0),
                        LogEvent = CommonFunc.DBInt(mass[1], 0),
                        LogDate = CommonFunc.DBDate(mass[2], null),
                        LogText = CommonFunc.DBString(mass[3], ""),
                        Username = CommonFunc.DBString(mass[4], "")
                    };
                    return answ;
                }
                catch { }
            }
            return null;
        }

        #endregion

        #region LINUX_PWSH

        /// <summary>
        /// Возвращает данные по установленным продуктам 
        /// </summary>
        /// <param name="hostId">ID хоста</param>
        /// <returns>Возвращает данные о продуктах и их патчах и фичах</returns>
        public Grpc.INSTALLED_PRODUCTS GetInstalledProducts(int hostId, ConnectionResult? sourceConnResult = null)
        {
            // DateTime.MinValue stands in for any missing install or obtained date below, so every
            // timestamp field gets a value.
            DateTime dateTime = DateTime.MinValue;

            Grpc.INSTALLED_PRODUCTS products = new Grpc.INSTALLED_PRODUCTS();
            // The connection comes from GetConnection with sourceConnResult. A failure throws
            // before the try, so nothing is handed back. Every query below runs on this
            // connection, and the finally block returns it to ConnManager.
            ConnectionResult connResult = GetConnection(nameof(GetInstalledProducts), sourceConnResult);
            if (connResult.IsSuccess == false)
            {
                throw new Exception("Не удалось получить подключение к БД");
            }

            try
            {
                // Reads the host's products. For each product, two more queries fetch its patches
                // and features, so a host with n products costs 2n + 1 queries.
                string SQL = $"SELECT id" +
                               $", ProductCode" +
                               $", UpgradeCode" +
                               $", PackageCode" +
                               $", ProductName" +
                               $", ProductVersion" +
                               $", IsX64" +
                               $", InstallDate" +
                               $", Language" +
                               $", InstallLocation" +
                               $", InstallSource" +
                               $", LocalPackage" +
                               $", VersionMajor" +
                               $", VersionMinor" +
                               $", VersionBuild" +
                               $", VersionRevision" +
                               $", IsWelletecProduct" +
                               $", ManagedBy" +
                               $", ObtainedAt " +
                               $"FROM HOST_INSTPRODUCT WHERE hostid = {hostId}";

                var lObj = ExecuteReader(new NpgsqlCommand(SQL), connResult.Connection);
                if (lObj != null && lObj.Count() > 0)
                {
                    var welletecProducts = new WinRepo.Common.WelletecProducts();
                    foreach (var p in lObj)
                    {
                        int prodId = CommonFunc.DBInt(p[0], 0);

                        Grpc.INSTALLED_PRODUCT prod = new Grpc.INSTALLED_PRODUCT();

                        prod.ProductCode = CommonFunc.DBString(p[1], "");
                        prod.UpgradeCode = CommonFunc.DBString(p[2], "");
                        prod.PackageCode = CommonFunc.DBString(p[3], "");
                        prod.ProductName = CommonFunc.DBString(p[4], "");
                        prod.ProductVersion = CommonFunc.DBString(p[5], "");
                        prod.IsX64 = CommonFunc.DBBool(p[6], false);
                        var dbdate = p[7];
                        var n = CommonFunc.DBDate(dbdate, null) ?? dateTime;
                        // ToUniversalTime gives a UTC DateTime, which Timestamp.FromDateTime
                        // requires.
                        prod.InstallDate = Timestamp.FromDateTime(n.ToUniversalTime());
                        prod.Language = CommonFunc.DBInt(p[8], 0);
                        prod.InstallLocation = CommonFunc.DBString(p[9], "");
                        prod.InstallSource = CommonFunc.DBString(p[10], "");
                        prod.LocalPackage = CommonFunc.DBString(p[11], "");
                        prod.IsWelletecProduct = CommonFunc.DBBool(p[16], false);
                        // HOST_INSTPRODUCT keeps no complex-product flag; it follows from the name, as the agent sets it.
                        prod.IsWelletecComplexProduct = welletecProducts.IsWelletecComplex(prod.ProductName);
                        prod.ManagedBy = CommonFunc.DBString(p[17], "");
                        var dbobt = p[18];
                        n = CommonFunc.DBDate(dbobt, null) ?? dateTime;
                        prod.ObtainedAt = Timestamp.FromDateTime(n.ToUniversalTime());

                        Grpc.INSTALLED_PATCHES patches = new Grpc.INSTALLED_PATCHES();
                        SQL = $"SELECT PatchCode, DisplayName, InstallDate, LocalPackage, State, IsObsoleted, IsSuperseded " +
                              $"FROM HOST_INSTPATCH WHERE hostid = {hostId} AND productid = {prodId};";

                        var lPatches = ExecuteReader(new NpgsqlCommand(SQL), connResult.Connection);
                        if (lPatches != null && lPatches.Count() > 0)
                        {
                            foreach (var pa in lPatches)
                            {
                                Grpc.INSTALLED_PATCH patch = new Grpc.INSTALLED_PATCH();
                                patch.PatchCode = CommonFunc.DBString(pa[0], "");
                                patch.DisplayName = CommonFunc.DBString(pa[1], "");
                                var dbpatdate = pa[2];
                                n = CommonFunc.DBDate(dbpatdate, null) ?? dateTime;
                                patch.InstallDate = Timestamp.FromDateTime(n.ToUniversalTime());
                                patch.LocalPackage = CommonFunc.DBString(pa[3], "");
                                // Stored integers are cast straight to the protobuf enum. A value
                                // with no named member passes through as an unnamed enum value.
                                patch.State = (Grpc.PatchStates)CommonFunc.DBInt(pa[4], 0);
                                patch.IsObsoleted = CommonFunc.DBBool(pa[5], false);
                                patch.IsSuperseded = CommonFunc.DBBool(pa[6], false);

                                patches.Items.Add(patch);
                            }
                        }

                        Grpc.INSTALLED_FEATURES features = new Grpc.INSTALLED_FEATURES();
                        SQL = $"SELECT Name, Display, ParentName, InstallState " +
                              $"FROM HOST_INSTPRODUCT_FEATURE WHERE hostId = {hostId} AND productId = {prodId}";

                        var lFeature = ExecuteReader(new NpgsqlCommand(SQL), connResult.Connection);
                        if (lFeature != null && lFeature.Count() > 0)
                        {
                            foreach (var f in lFeature)
                            {
                                Grpc.INSTALLED_FEATURE feature = new Grpc.INSTALLED_FEATURE();
                                feature.Name = CommonFunc.DBString(f[0], "");
                                feature.Display = CommonFunc.DBString(f[1], "");
                                feature.ParentName = CommonFunc.DBString(f[2], "");
                                feature.State = (Grpc.InstallState)CommonFunc.DBInt(f[3], 0);

                                features.Items.Add(feature);
                            }
                        }

                        prod.Patches = patches;
                        prod.Features = features;

                        products.Items.Add(prod);
                    }
                }
                return products;
            }
            finally
            {
                // The connection goes back under a tag naming this method, whether the loop
                // finished or threw.
                ConnManager.ReturnConnection(connResult, "ConsolePGSQEngine." + nameof(GetInstalledProducts));
            }
        }

        /// <summary>
        /// Возвращает данные REGISTER по хосту из БД
        /// </summary>
        /// <param name="hostId">ID хоста</param>
        /// <returns>Возвращает данные о регистрации Агента</returns>
        public Grpc.REGISTER? GetRegister(int hostId, NpgsqlConnection? conn = null)
        {
            // Reads the registration columns of one host by id, on the given connection or one
            // chosen by the helper.
            string SQL = $"SELECT agentid, agentversion, hostname, platformid, state, statechangedat, statechangereason, lastreportat " +
                                  $"FROM host WHERE id = {hostId}";

            List<object[]>? s = ExecuteReader(new NpgsqlCommand(SQL), conn, null, 60, 60, MethodBase.GetCurrentMethod()?.Name ?? "");
            if (s != null && s.Count() > 0)
            {
                // Only the first row is used. StateChangeAt is set to the current UTC time rather
                // than read from the row, and OnStarup is always set to true.
                foreach (var o in s)
                {
                    Grpc.REGISTER register = new Grpc.REGISTER();
                    register.AgentId = CommonFunc.DBString(o[0], "");
                    register.VersionCurrent = CommonFunc.DBString(o[1], "");
                    register.HostName = CommonFunc.DBString(o[2], "");
                    register.PlatformID = CommonFunc.DBInt(o[3], 0);
                    register.State = (Grpc.HostState)CommonFunc.DBInt(o[4], 0);
                    register.StateChangeAt = Timestamp.FromDateTime(DateTime.Now.ToUniversalTime());
                    register.StateChangeReason = CommonFunc.DBString(o[6], "");
                    register.OnStarup = true;
                    return register;
                }
            }
            return null;
        }
        #endregion
    }
}
