/*
 * Gives a monitoring service its PostgreSQL access through Npgsql: connecting, listening to
 * database notifications, caching agent-to-host mappings, and storing agent reports (registration,
 * system, network, video, installed software, events) and task state. Most statements run through
 * ExecuteNoQuery, ExecuteScalar or ExecuteReader, which get a connection from OpenConnection; a
 * third failed open turns Enabled off and starts the disconnect timer, and a later successful open
 * calls Reconnect, which reruns OnConnect. Cache reloads hold the static locker, Enabled changes
 * under connectLocker, and the recount timer under timerLock. A caller passing its own connection
 * and transaction keeps ownership of both, and failures are then rethrown so the caller can roll
 * back.
 */
#pragma warning disable CS8604
#pragma warning disable CS8601
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.Regulator;
using Welletec.GARVANEX.Grpc;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Npgsql;
using Welletec.GARVANEX.PGSQL;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
namespace Welletec.GARVANEX.MonitorService
{
    /// <summary>
    /// One instance owns the connection settings, the listener connection, the host caches and
    /// three waiting queues. The constructor makes the first connection attempt, and Dispose
    /// releases the pools and the listener connection.
    /// </summary>
    public class PGSQLEngine
    {   

        /// <summary>
        /// Built by TryConnect once Database, Username and Password are all non-empty, and null
        /// before that. Every statement helper creates a fresh NpgsqlConnection from its
        /// ConnectionString and relies on Npgsql pooling to reuse physical connections.
        /// ListenNotify and GetConnectionString also read it.
        /// </summary>
        private NpgsqlConnectionStringBuilder? BConnectionString;
        /// <summary>
        /// Read and decrypted once in the constructor. Connect falls back to it when it is called
        /// without settings, for example from the ban handler when a ban is lifted.
        /// </summary>
        private PostgresSettings? ConnectSettings { get; set; }
        /// <summary>
        /// Set from the constructor argument. When false, OpenListener only logs, so no LISTEN
        /// connection is opened and DBNotify is not raised.
        /// </summary>
        private bool ActivateListeners { get; set; } = true;
        /// <summary>
        /// Holds the text of the last failure. ResetError and the start of each OpenConnection
        /// clear it; LogError, Disconnect and several catch blocks set it. RegisterProduct puts it
        /// into its own error log.
        /// </summary>
        public string PostgresExceptionMessage { get; set; } = "";
        private readonly ILogger? logger;
        public bool Enabled { get; private set; } = false;
        /// <summary>
        /// Changed only by the CommonData.BannNotify handler. While true, both OpenConnection
        /// overloads return at once without touching the database, and OnConnect skips its start-up
        /// queries.
        /// </summary>
        private bool Banned { get; set; } = false;
        /// <summary>
        /// A dedicated long-lived connection that carries LISTEN and waits for notifications. It is
        /// kept apart from the short-lived pooled connections used by queries. CloseListeners sets
        /// it back to null so the next ListenNotify opens a new one.
        /// </summary>
        private NpgsqlConnection? ListenerConn = null;
        /// <summary>
        /// Its token is handed to WaitAsync in the listen loop, so cancelling it ends the wait with
        /// an exception, and the catch block in ListenNotify logs that exception.
        /// </summary>
        private CancellationTokenSource cancelListenersTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Maps agentid to (host id, live), where live is true when the host row's state column is
        /// 0. ReloadHostCaches fills and repairs it while holding the static locker. The Get*
        /// lookups read it without taking the lock.
        /// </summary>
        public Dictionary<string, (int hostId, bool live)> CacheAgentId_HostId = new Dictionary<string, (int hostId, bool live)>();
        /// <summary>
        /// Maps host id to host name. It is filled together with CacheAgentId_HostId, so a host id
        /// found in one map normally has an entry in the other.
        /// </summary>
        public Dictionary<int, string> CacheHostId_HostName = new Dictionary<int, string>();

        /// <summary>
        /// Per-day counters keyed by exception HResult. LogError uses them to stop logging an error
        /// after it has repeated many times on the same day.
        /// </summary>
        public List<ErrorStat> err = new List<ErrorStat>();   

        /// <summary>
        /// Keyed by host id. RegisterInstallations takes a ticket with WaitBusy before it opens its
        /// transaction and releases it with Complete, so installed-software batches for the same
        /// host do not run at the same time.
        /// </summary>
        private ConcurrentWaitingQueue<int> InstallRegulator;
        /// <summary>
        /// Keyed by agent id. RegisterAgent holds the agent's slot while it writes the host row.
        /// The Register*Info and RegisterInstallations methods call WaitComplete for an agent that
        /// is not yet cached, so they can wait until a registration in progress has finished.
        /// </summary>
        private ConcurrentWaitingQueue<string> RegisterRegulator;
        /// <summary>
        /// Keyed by (host id, product id). UpdatePatch uses it only when
        /// WaitingQueueSettings.UseHostInstPathCrunch is set, and then wraps the HOST_INSTPATCH
        /// update in a WaitBusy/Complete pair.
        /// </summary>
        private ConcurrentWaitingQueue<(int HostId, int ProductId)> HostInstPathCrunch;

        /// <summary>
        /// Exists while the database is unreachable. SetDisconnectTimer creates it and stops any
        /// earlier instance first. OnConnect and CheckupConnect stop it once Enabled is true again.
        /// </summary>
        private SimpleTimer? disconnectTimer;
        /// <summary>
        /// Interval for the next TaskResultTimer run. SetTaskResultTimer steps it up from 0 to 500
        /// and then by 500 up to 3000. UpdateTaskTotal sets it back to 0 when no task still needs a
        /// recount.
        /// </summary>
        private int TimerInterval;
        /// <summary>
        /// Makes the Enabled transitions in Disconnect and Reconnect atomic, so a burst of failing
        /// or succeeding opens on several threads raises DisconnectNotify or ReconnectNotify once
        /// per transition.
        /// </summary>
        private object connectLocker = new object();
        /// <summary>
        /// Drives UpdateTaskTotal after task_recount notifications. It is started only when it is
        /// not already running; see SetTaskResultTimer.
        /// </summary>
        private SimpleTimer TaskResultTimer = new SimpleTimer("TaskResultTimer");
        
        /// <summary>
        /// One row of error statistics: the day it applies to, the exception HResult, and how many
        /// times that error was seen that day.
        /// </summary>
        public class ErrorStat
        {
            public DateTime ErrorDate { get; set; } = DateTime.Today;
            public long ErrorCode { get; set; }
            public int ErrorCount { get; set; } = 0;
        }

        /// <summary>
        /// Each stage records its name in step, so the catch block can report where construction
        /// stopped. A failure there is logged and swallowed, which leaves the object with the
        /// fields assigned up to that point and Enabled false.
        /// </summary>
        public PGSQLEngine(JsonSectionService<PostgresSettings> configFileService, ILoggerFactory loggerFactory, bool activateListeners = true)
        {
            string step = "start";
            logger = loggerFactory.CreateLogger<PGSQLEngine>();
            try
            {
                step = "get connect settings";
                // When the config section yields no settings object, an empty PostgresSettings is
                // used instead. TryConnect then rejects it because Database, Username and Password
                // are empty.
                ConnectSettings = configFileService.Read().Item1?.Decrypt() ?? new PostgresSettings();
                this.ActivateListeners = activateListeners;
                logger?.LogWarning($"PGEngine created: conectSettings: {ConnectSettings.Info()} activateListeners {activateListeners}");
                // The sender carries the new ban flag and is ignored unless it is a bool. Nothing
                // happens unless the flag actually changes. Lifting a ban reconnects with the
                // stored settings, while setting one only raises the flag, which then blocks
                // OpenConnection and OnConnect.
                CommonData.BannNotify += (sender, eargs) =>
                {
                    if (sender is bool)
                    {
                        bool banned = (bool)sender;
                        if (this.Banned != banned)
                        {
                            this.Banned = banned;
                            if (!banned)
                                Connect();
                        }
                    }

                };
                // The regulators are created before Connect, so RegisterAgent and
                // RegisterInstallations find them in place once the engine is connected.
                step = "create regulators";
                // The name passed as the fourth argument matches the console_settings parameter
                // that OnConnect reads. OnConnect passes that value to
                // WaitingQueueSettings.SetBufferSize under the same name.
                InstallRegulator = new ConcurrentWaitingQueue<int>("RegInstall", 0, 300, "parallel_installed_products", loggerFactory);
                RegisterRegulator = new ConcurrentWaitingQueue<string>("REGISTER", 0, 630, "", loggerFactory);
                HostInstPathCrunch = new ConcurrentWaitingQueue<(int HostId, int ProductId)>("host_instpath", 0, 10, "", loggerFactory);
                step = "connect";
                // Connect runs TryConnect and, on success, OnConnect. If it fails, the disconnect
                // timer is started below, so the service keeps reporting that no connection
                // exists.
                Connect(ConnectSettings);
                if (!this.Enabled)
                    SetDisconnectTimer();
            }
            catch(Exception ex)
            {
                CommonData.LogError(logger, $"Ошибка при создании объекта PGSQLEngine (step {step}): {ex.Message}");
            }            
        }

        /// <summary>
        /// Runs after Connect succeeds and again from Reconnect. It rebuilds both host caches
        /// first, then reopens the notification listener, fills missing product hashes, and finally
        /// applies the parallel_installed_products buffer size. A failure in any step is logged and
        /// the later steps are skipped.
        /// </summary>
        private void OnConnect()
        {
            if (!Banned)
            {
                try
                {
                    ReloadHostCaches();
                    // OpenListener calls the async ListenNotify without awaiting it. The LISTEN
                    // commands run on this thread up to the first WaitAsync, and the rest of the
                    // wait loop then continues in the background.
                    OpenListener();
                    ComputeEmptyHashForProduct();
                    string installed_var = GetString("SELECT parametervalue FROM console_settings WHERE parameter = 'parallel_installed_products'");
                    // GetString returns an empty string when the setting row is missing. That text
                    // is converted with DBInt before it reaches the waiting-queue settings.
                    WaitingQueueSettings.SetBufferSize("parallel_installed_products", installed_var.DBInt());
                }
                catch (Exception ex)
                {
                    logger?.LogError($"PGEngine.OnConnect error: {ex.Message}");
                }
            }
            // Runs whether or not the engine is banned, so a successful connect always ends the
            // periodic not-connected warning.
            this.disconnectTimer?.Stop("PGEngine.OnConnect");
        }

        /// <summary>
        /// Falls back to ConnectSettings when none are passed. Enabled is set from TryConnect
        /// without taking connectLocker. Only a successful probe runs OnConnect and raises
        /// ConnectNotify, and the return value is the new Enabled.
        /// </summary>
        public bool Connect(PostgresSettings? connectSettings = null)
        {
            connectSettings ??= this.ConnectSettings;
            logger?.LogInformation("********************************************************************");
            logger?.LogWarning("Выполняется подключение : " + connectSettings.Info());
            logger?.LogInformation("********************************************************************");

            // TryConnect opens and closes a throwaway connection, so success here means the server
            // accepted the credentials at that moment and nothing more.
            this.Enabled = TryConnect(connectSettings);
            if (this.Enabled)
            {
                this.OnConnect();
                this.ConnectNotify?.Invoke(this, EventArgs.Empty);
                logger?.LogInfo($"Подключение выполнено: DB-Host {BConnectionString?.Host ?? "??"} DB {BConnectionString?.Database ?? "??"} User {BConnectionString?.Username ?? "??"}");
            }
            else
                logger?.LogError("Подключение не выполнено: " + connectSettings.FullInfo());
            return this.Enabled;
        }

        /// <summary>
        /// ClearAllPools drops the idle pooled connections of every connection string in the
        /// process, not just this engine's. The listener connection is closed before it is
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            Npgsql.NpgsqlConnection.ClearAllPools();
            this.CloseListeners();
            this.ListenerConn?.Dispose();
        }

        /// <summary>
        /// Errors from Close are swallowed. Setting ListenerConn to null makes the next
        /// ListenNotify open a new connection instead of reusing the old one.
        /// </summary>
        public void CloseListeners()
        {
            try
            {
                if (this.ListenerConn != null)
                {
                    if (this.ListenerConn.State != ConnectionState.Closed)
                    {
                        try
                        {
                            this.ListenerConn.Close();
                        }
                        catch { }

                    }
                    this.ListenerConn = null;
                }
            }
            catch { }

        }

        /// <summary>
        /// Closes any existing listener before ListenNotify opens a new one, because ListenNotify
        /// keeps a connection that is still Open and only adds another handler to it.
        /// </summary>
        private void OpenListener()
        {
            if (ActivateListeners)
            {
                this.CloseListeners();
                this.ListenNotify();
            }
            else
            {
                logger?.LogWarning("OpenListener: listening to DB-notify not allowed: ActivateListeners false");
            }
            
        }

        /// <summary>
        /// Issues LISTEN on ListenerConn for one channel. The channel name goes into the command
        /// text as given, and only the fixed names in ListenNotify() are passed here.
        /// </summary>
        private void ListenNotify(string notifyName)
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand("LISTEN " + notifyName, ListenerConn))
                cmd.ExecuteNonQuery();

        }

        /// <summary>
        /// Reuses ListenerConn only when its state is Open or Fetching and otherwise rebuilds it
        /// from BConnectionString. It then attaches the notification handler, subscribes to seven
        /// task channels and waits for notifications while Enabled is true. Errors are logged
        /// rather than thrown, because callers do not await this method.
        /// </summary>
        public async Task ListenNotify()
        {
            try
            {
                // A broken or closed listener is discarded here so that the check below opens a
                // new one.
                if (ListenerConn != null && ListenerConn.State != ConnectionState.Open && ListenerConn.State != ConnectionState.Fetching)
                    this.CloseListeners();
                if  (this.ListenerConn == null && BConnectionString != null)
                {
                    this.ListenerConn = new NpgsqlConnection(BConnectionString.ConnectionString);
                    this.ListenerConn.Open();
                    CommonData.LogWarning(logger, "ListenNotify: ListenerConn state: " + ListenerConn.State.ToString());
                }
                else
                    logger?.LogError("ListenNotify: connection cancelled:  " + (ListenerConn == null ? "" : "ListenerConn != null") + (BConnectionString == null ? "BConnectionString is null" : ""));
            }
            catch (Exception ex)
            {
                logger?.LogError("ListenNotify: open connection error :  " + ex.Message);
            }

            var StopListenToken = cancelListenersTokenSource.Token;
            if (ListenerConn != null)

            {
                // db_error and db_warning payloads go to the error log and are not forwarded.
                // Every other channel is raised through DBNotify with a DBMessage as the sender.
                // task_recount additionally schedules UpdateTaskTotal through SetTaskResultTimer.
                this.ListenerConn.Notification += (object o, NpgsqlNotificationEventArgs e) =>
                {
                    DBMessage message = new DBMessage(e.Channel, e.Payload);
                    CommonData.LogInfo(logger, $"DBNotify {e.Channel }: {e.Payload}");
                    if (e.Channel == "db_error" || e.Channel == "db_warning")
                    {
                        logger?.LogError(e.Payload);
                    }
                    else
                        DBNotify?.Invoke(message, EventArgs.Empty);
                    if (e.Channel == "task_recount")
                    {
                        this.SetTaskResultTimer();
                    }
                };
                try
                {
                    this.ListenNotify("task_next_step_enabled");
                    this.ListenNotify("task_composite_status");
                    this.ListenNotify("task_composite_restart");
                    this.ListenNotify("task_command_state");
                    this.ListenNotify("task_recount");
                    this.ListenNotify("task_result_cancelled");
                    this.ListenNotify("task_result_hopeless");
                    
                    logger?.LogWarning("ListenerNotify: listening to DB-notify started");
                    // WaitAsync returns after each notification has been dispatched to the handler
                    // above, so the loop checks Enabled once per notification. A broken connection
                    // or a cancelled token throws, and that ends the loop through the catch block.
                    while (this.Enabled)
                        await this.ListenerConn.WaitAsync(StopListenToken);
                }
                catch (Exception ex)
                {
                    logger?.LogError($"ListenNotify: start listening to DB-notify fatal error: " + ex.Message);
                }
            }
            else
                logger?.LogError("ListenNotify.Error: not listening to: ListenerConn is null");
        }

        /// <summary>
        /// Every pooled connection is cleared first, so connections built from earlier settings are
        /// not reused. Host and port are not validated here. The method returns true only when a
        /// test connection opens, and that connection is closed and disposed in the finally block
        /// either way.
        /// </summary>
        private bool TryConnect(PostgresSettings connectSettings)
        {
            try
            {
                Npgsql.NpgsqlConnection.ClearAllPools();
                if (connectSettings != null)
                {
                    if ( (!connectSettings.Database.Empty()) && (!connectSettings.Username.Empty()) && (!connectSettings.Password.Empty()))
                    {
                        // Pool settings: at least 20 and at most 1024 connections. Idle
                        // connections are pruned after 10 seconds, keepalive runs every 10
                        // seconds, and commands time out after 100 seconds unless a helper
                        // overrides that. With NoResetOnClose, pooled connections are not reset
                        // when they are returned.
                        this.BConnectionString = new NpgsqlConnectionStringBuilder { Host = connectSettings.Host, Port = connectSettings.port, Database = connectSettings.Database, Username = connectSettings.Username, Password = connectSettings.Password,
                            Pooling = true, MinPoolSize = 20, MaxPoolSize = 1024, ConnectionIdleLifetime = 10, ConnectionPruningInterval = 10, KeepAlive = 10,
                            Encoding = "UTF8", IncludeErrorDetail = true, CommandTimeout = 100, NoResetOnClose = true};
                        BConnectionString.ApplicationName = "Welletec GARVANEX Monitor PGSQLClient";
                        NpgsqlConnection? TestConnection = null;
                        try
                        {
                            TestConnection = new NpgsqlConnection(BConnectionString.ConnectionString);
                            TestConnection.Open();
                            return true;
                        }
                        catch (Exception ex)
                        {
                            logger?.LogError("TryConnect " + connectSettings.Info(), ex);
                            return false;
                        }
                        finally
                        {
                            TestConnection?.Close();
                            TestConnection?.Dispose();
                        }
                    }
                    else
                        logger?.LogError("TryConnect: Недостаточно параметров для подключения: " + connectSettings.FullInfo());
                }
            }
            catch (Exception ex)
            {
                logger?.LogError("TryConnect: ошибка при попытке подключения " + ex.Message + "\n" + ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Sets PostgresExceptionMessage, then logs the message with the target host, database and
        /// user, the command text, and every parameter value. Parameters without a value are shown
        /// as "???" and get a separate error line. Logging of repeated errors is throttled per day
        /// and HResult.
        /// </summary>
        private void LogError(string msg, Exception? ex = null, NpgsqlCommand? command = null)
        {

            PostgresExceptionMessage = ex == null ? msg : $"{ex.Message} Код ошибки: {ex.HResult}";
            string connect_info;
            if (ex != null)
            {
                // Throttle trace: the first occurrence creates a counter of 1 and is logged. Each
                // later one increments the counter while it is at most 100, so 101 occurrences are
                // logged, and the 102nd and later ones that day return early.
                // PostgresExceptionMessage has already been updated by then.
                ErrorStat? e = err.Find(e => e.ErrorDate == DateTime.Today && 
                                             e.ErrorCode == ex.HResult);
                if (e != null)
                {
                    if (e.ErrorCount > 100)
                        return;
                    e.ErrorCount++;
                }   
                else
                {
                    e = new ErrorStat() { ErrorCode = ex.HResult, ErrorCount = 1 };
                    err.Add(e);
                }
            }
            connect_info = "";
            if (BConnectionString == null)
                connect_info = "нет подключения";
            else
                connect_info = $"DB-Host {BConnectionString?.Host ?? ""} DB {BConnectionString?.Database ?? ""} User {BConnectionString?.Username ?? ""}";

            if (ex != null)
                msg = $"{msg} : {ex.Message}\n Код ошибки:{ex.HResult}  Подключение: {connect_info} \n{ex.StackTrace}";
            else
                msg = msg + "\nПодключение: " + connect_info;
            // Each parameter is appended as "name [value]", which gives the log enough to replay
            // the failing statement.
            if (command != null)
            {
                msg = msg + "\nCommand: " + (command.CommandText ?? "???");
                if (command.Parameters != null && command.Parameters.Count > 0)
                {
                    foreach (NpgsqlParameter p in command.Parameters)
                    {
                        if (p.Value == null)
                        {
                            logger?.LogError("Не задано значение параметра " + p.ParameterName + " в команде " + (command.CommandText ?? "???"));
                        }
                        msg += $"\r\n{p.ParameterName ?? ""} [{(p.Value == null ? "???" :  $"{p.Value}")}]";
                    }
                }
            }

            logger?.LogError(msg);
        }

        /// <summary>
        /// Clears only the message. The error statistics in err are kept.
        /// </summary>
        private void ResetError()
        {
            this.PostgresExceptionMessage = string.Empty;
        }

        /// <summary>
        /// Returns the builder's string form. BConnectionString is null until TryConnect has seen a
        /// complete set of settings.
        /// </summary>
        public string GetConnectionString()
        {
            return BConnectionString.ToString();
        }

        /// <summary>
        /// Raised by Disconnect when Enabled goes from true to false.
        /// </summary>
        public event EventHandler? DisconnectNotify;
        /// <summary>
        /// Raised by Reconnect after OnConnect, when a pooled open succeeds while Enabled was
        /// false.
        /// </summary>
        public event EventHandler? ReconnectNotify;
        /// <summary>
        /// Raised by Connect after a successful TryConnect and OnConnect.
        /// </summary>
        public event EventHandler? ConnectNotify;
        /// <summary>
        /// Raised by the listener handler for every channel except db_error and db_warning. The
        /// sender is a DBMessage built from the channel and payload, and the event arguments are
        /// empty.
        /// </summary>
        public event EventHandler? DBNotify;

        /// <summary>
        /// Acts only on the true-to-false transition, so concurrent failing calls raise
        /// DisconnectNotify and restart the disconnect timer once.
        /// </summary>
        private void Disconnect(string disconnectSource)
        {
            lock (connectLocker)
            {
                if (this.Enabled)
                {
                    this.Enabled = false;
                    this.PostgresExceptionMessage = "Соединение с БД потеряно";
                    DisconnectNotify?.Invoke(this, EventArgs.Empty);
                    this.SetDisconnectTimer();
                }
            }

        }

        /// <summary>
        /// Stops the previous timer before creating the new one, so only one disconnect timer runs
        /// at a time.
        /// </summary>
        private void SetDisconnectTimer()
        {
            this.disconnectTimer?.Stop("PGSQLEngine.SetDisconnectTimer");
            this.disconnectTimer = new SimpleTimer("disconnectTimer", 600, CheckupConnect, true);
        }

        /// <summary>
        /// Timer callback. While disconnected it logs a warning once the timer's LastTime reaches
        /// 30 minutes, and once Enabled is true it stops the timer. Reconnection itself happens in
        /// the next OpenConnection that opens a connection and calls Reconnect.
        /// </summary>
        private void CheckupConnect()
        {
            
            if (!this.Enabled)
            {
                if (this.disconnectTimer.LastTime.TotalMinutes >= 30)
                {
                    this.logger?.LogWarning("Соединение с БД пока не установлено");
                }
            }
            else
                this.disconnectTimer?.Stop("PGSQLEngine.CheckupConnect");
        }

        /// <summary>
        /// Enabled is set before OnConnect runs. OnConnect's own queries go back through
        /// OpenConnection and call Reconnect again; the lock is re-entered on the same thread, sees
        /// Enabled true and returns, so no recursion follows.
        /// </summary>
        private void Reconnect(bool unifiedReconnect = false)
        {
            
            lock (connectLocker)
            {
                if (!this.Enabled)
                {
                    this.Enabled = true;
                    this.OnConnect();
                    this.ReconnectNotify?.Invoke(this, EventArgs.Empty);

                }
            }
        }

        /// <summary>
        /// Makes up to three attempts and sleeps 100 ms after the first failure and 200 ms after
        /// the second. A missing BConnectionString counts as a failure. On success the connection
        /// is attached to Command. The third failure is logged only if Enabled is still true, which
        /// gives one log per outage, and then calls Disconnect.
        /// </summary>
        private bool OpenConnection( NpgsqlCommand? Command = null, NpgsqlConnection? conn = null)
        {
            if (Banned)
                return false;
            int sleepy = 100;
            this.PostgresExceptionMessage = String.Empty;
            for (int i = 3; i > 0; i--)
            {
                try
                {
                    // With no caller connection, a new pooled connection is created on each
                    // attempt. The caller's connection is used as is, and if it is already open
                    // the open and Reconnect steps are skipped.
                    NpgsqlConnection cconn = conn ?? (BConnectionString == null ? throw new Exception("Подключение к БД не установлено") : new NpgsqlConnection(BConnectionString.ConnectionString));
                    
                    if (cconn.State != ConnectionState.Open)
                    {
                        cconn.Open();
                        this.Reconnect();
                    }
                    if (Command != null)
                        Command.Connection = cconn;
                    return true;
                }
                catch (Exception ex)
                {
                    // Only a connection this method created and already attached is closed and
                    // disposed here. A caller's connection is left for the caller to handle.
                    if (conn == null && Command != null && Command.Connection != null)
                    {
                        if (Command.Connection.State == ConnectionState.Open)
                            Command.Connection.Close();
                        Command.Connection.Dispose();
                    }

                    if (i == 1)
                    {
                        if (this.Enabled)
                            this.LogError("GetCommandConnection", ex, Command);
                        this.Disconnect(Command?.CommandText ?? "OpenConnection");
                        return false;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(sleepy);
                        sleepy += 100;
                        continue;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same three-attempt retry and disconnect rule as the overload above, but it returns the
        /// connection itself, or null on the third failure or while banned. ExecuteBatch uses it.
        /// </summary>
        private NpgsqlConnection? OpenConnection(NpgsqlConnection? conn = null)
        {
            if (Banned)
                return null;
            int sleepy = 100;
            this.PostgresExceptionMessage = String.Empty;
            for (int i = 3; i > 0; i--)
            {
                try
                {
                    NpgsqlConnection cconn = conn ?? new NpgsqlConnection(BConnectionString.ConnectionString);
                    if (cconn.State != ConnectionState.Open)
                    {
                        cconn.Open();
                        this.Reconnect();
                    }
                    return cconn;
                }
                catch (Exception ex)
                {
                    if (i == 1)
                    {
                        if (this.Enabled)
                            this.LogError("OpenConnection", ex, null);
                        this.Disconnect("OpenConnection");
                        return null;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(sleepy);
                        sleepy += 100;
                        continue;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns (rows, true, "") on success, (-1, false, "No connection") when no connection
        /// opens, and (-1, false, message) on a database error. With a transaction the error is
        /// rethrown after logging instead. The command is disposed in every case, so a command must
        /// not be reused after this call.
        /// </summary>
        public (int RowCount, bool Executed, string message) ExecuteNoQuery(NpgsqlCommand Command, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            this.ResetError();
            try
            {
                if (!this.OpenConnection(Command, conn))
                    return (-1, false, "No connection");
                        int RowCount = -1;
                        // Sets a 100-second timeout on the command, overriding whatever the caller
                        // set.
                        Command.CommandTimeout = 100;
                        if (trans != null)
                            Command.Transaction = trans;
                        RowCount = Command.ExecuteNonQuery();
                        // A negative count from Npgsql is reported as 0, so callers can test
                        // RowCount > 0 directly.
                        return (RowCount < 0 ? 0 : RowCount, true, "");
            }
            catch (Exception ex)
            {   
                this.LogError("ExecuteNoQuery", ex, Command);
                if (trans != null)
                    throw ex;
                return (-1, false, ex.Message);
            }
            finally
            {
                // The connection is closed and disposed only when this call created it (conn is
                // null). A caller-supplied connection stays open for further statements in its
                // transaction.
                if (conn == null && Command.Connection != null)
                {
                    if (Command.Connection.State == ConnectionState.Open)
                        Command.Connection.Close();
                    Command.Connection.Dispose();
                }
                Command?.Dispose();
            }


        }

        /// <summary>
        /// Adds the given batch commands to one NpgsqlBatch, prepares it and executes it on the
        /// caller's connection or a new one. Unlike the other helpers it does not reset the error
        /// first and does not rethrow when a transaction is given. A connection it created is
        /// closed and disposed in the finally block.
        /// </summary>
        public (int RowCount, bool Executed, string message) ExecuteBatch(string source, IEnumerable<NpgsqlBatchCommand> batchCommands, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            bool dispose = conn == null;
            conn = this.OpenConnection(conn);
            if (conn != null && conn.State == ConnectionState.Open)
            {
                using (var batch = new NpgsqlBatch(conn, trans))
                {
                    try
                    {
                        foreach (NpgsqlBatchCommand nbc in batchCommands)
                        {
                            batch.BatchCommands.Add(nbc);
                        }
                        batch.Prepare();
                        var RowCount = batch.ExecuteNonQuery();
                        return (RowCount, true, "");
                    }
                    catch (Exception ex)
                    {
                        this.LogError("ExecuteBatch " + source, ex, null);
                        this.PostgresExceptionMessage = ex.Message;
                        return (-1, false, ex.Message);
                    }
                    finally
                    {
                        if (dispose && conn != null)
                        {
                            if (conn.State == ConnectionState.Open)
                                conn.Close();
                            conn.Dispose();
                        }
                    }
                }
            }
            return (-1, false, "No connection");

        }

        /// <summary>
        /// Static, so every engine instance shares it. All three ReloadHostCaches overloads hold it
        /// while they change the caches.
        /// </summary>
        static public object locker = new object();

        /// <summary>
        /// The SQL text is run as is. A SQL NULL arrives as DBNull, and Convert.ToInt32 throws on
        /// DBNull; that is caught, as are other conversion errors and failed executions, and all of
        /// them yield defaultValue. For example, a COUNT(*) of 5 comes back as a long and converts
        /// to 5.
        /// </summary>
        public int? GetInt(string SQL, int? defaultValue = null, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            (object? Value, bool Retval) = ExecuteScalar( new NpgsqlCommand(SQL), conn, trans);
            if (Retval && Value != null)
                try
                {
                    return Convert.ToInt32(Value);
                }
                catch
                {
                }
            return defaultValue;
        }

        /// <summary>
        /// The same conversion for a prepared command, so values can be passed as parameters.
        /// </summary>
        private int? GetInt(NpgsqlCommand Command, int? defaultValue = null, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            (object? Value, bool Retval) = ExecuteScalar(Command, conn, trans);
            if (Retval && Value != null)
                try
                {
                    return Convert.ToInt32(Value);
                }
                catch
                {
                }
            return defaultValue;
        }

        /// <summary>
        /// Sends the string with NpgsqlDbType.Unknown, so PostgreSQL resolves its type from the
        /// column or comparison it is used in. A null string is sent as an empty string, not as SQL
        /// NULL.
        /// </summary>
        private static NpgsqlParameter LiteralParameter(string name, string? value)
        {
            return new NpgsqlParameter(name, NpgsqlTypes.NpgsqlDbType.Unknown) { Value = value ?? string.Empty };
        }

        /// <summary>
        /// A SQL NULL, a missing row, an unconvertible value or a failed execution gives
        /// defaultValue.
        /// </summary>
        public bool? GetBool(string SQL, bool? defaultValue = null, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            (object? Value, bool Retval) = ExecuteScalar( new NpgsqlCommand(SQL), conn, trans);
            if ( Retval && Value != null )
                try
                {
                    return Convert.ToBoolean(Value);
                }
                catch
                {
                }
            return defaultValue;
        }

        /// <summary>
        /// The result is trimmed. A missing row, a SQL NULL or a failure gives an empty string,
        /// never null.
        /// </summary>
        public string GetString(string SQL, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            (object? Value, bool Retval) = ExecuteScalar( new NpgsqlCommand(SQL), conn, trans);
            if ( Retval && Value != null )
                try
                {
                    return (Convert.ToString(Value) ?? "").Trim();
                }
                catch
                {
                }
            return string.Empty;
        }

        /// <summary>
        /// Returns (first column of the first row, true), where a missing row gives a null value
        /// and a SQL NULL gives DBNull. A failure gives (null, false), or is rethrown when a
        /// transaction was passed. The error message is cleared by OpenConnection, not by
        /// ResetError.
        /// </summary>
        public (object? Value, bool Retval) ExecuteScalar(NpgsqlCommand Command, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {

            try
            {
                if (!this.OpenConnection(Command, conn))
                    return (null, false);

                        if (trans != null)
                            Command.Transaction = trans;

                        Command.CommandTimeout = 100;

                        var result = Command.ExecuteScalar();
                        return (result, true);
            }
            catch (Exception ex)
            {
                this.LogError("ExecuteScalar", ex, Command);
                this.PostgresExceptionMessage = ex.Message;
                if (trans != null)
                    throw ex;
                return (null, false);
            }
            finally
            {
                // An engine-created connection is closed and disposed here only while it is still
                // open.
                if (conn == null && Command.Connection != null)
                    if (Command.Connection.State == ConnectionState.Open)
                    {
                        Command.Connection.Close();
                        Command.Connection.Dispose();
                    }
                Command.Dispose();
            }
        }

        /// <summary>
        /// Fills a DataSet and returns the rows of its first table as object arrays, with DBNull
        /// for SQL NULLs. The timeout is raised to 300 seconds for these reads. Without a
        /// transaction, errors are logged and an empty list is returned; the result is never null.
        /// </summary>
        public List<object[]> ExecuteReader(NpgsqlCommand Command, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            this.ResetError();
            DataSet fDataSet = new DataSet();
            try
            {
                if (!this.OpenConnection(Command, conn))
                    return new List<object[]>();

                        if (trans != null)
                            Command.Transaction = trans;
                        Command.CommandTimeout = 300;
                        NpgsqlDataAdapter da = new NpgsqlDataAdapter(Command);
                        da.Fill(fDataSet);
                        return ConvertFromDataSet(fDataSet);
            }
            catch (Exception ex)
            {   
                this.LogError("ExecuteReader", ex, Command);
                if (trans != null)
                    throw ex;
            }
            finally
            {
                if (conn == null  && Command.Connection != null)
                    if (Command.Connection.State == ConnectionState.Open)
                    {
                        Command.Connection.Close();
                        Command.Connection.Dispose();
                    }
                Command.Dispose();
            }

            // Reached only after a caught error without a transaction. The DataSet is normally
            // still empty at that point.
            return ConvertFromDataSet(fDataSet);

        }

        /// <summary>
        /// Read helper for plain SQL text with no parameters, connection or transaction.
        /// </summary>
        public List<object[]> GetDBData(string SQL)
        {
            return this.ExecuteReader(new NpgsqlCommand(SQL));
        }

        /// <summary>
        /// Runs a statement and discards its result. Failures are logged by ExecuteNoQuery and not
        /// reported to the caller.
        /// </summary>
        public void ExecuteSQL(string SQL, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            this.ExecuteNoQuery(new NpgsqlCommand(SQL), conn, trans);
        }

        /// <summary>
        /// Only Tables[0] is used, so when the SQL holds several statements, the result sets after
        /// the first are dropped.
        /// </summary>
        private List<object[]> ConvertFromDataSet(DataSet? DSet)
        {
            List<object[]> Lst = new List<object[]>();
            if (DSet != null && DSet.Tables.Count > 0)
                foreach (DataRow RV in DSet.Tables[0].Rows)
                    Lst.Add(RV.ItemArray);
            return Lst;
        }

        /// <summary>
        /// Counts rows by fetching them all. Because ExecuteReader catches database errors and
        /// returns an empty list, a failed query reports 0 here; -1 appears only when something
        /// else throws.
        /// </summary>
        public int GetSelectCount(string SQL)
        {
            try
            {
                List<object[]>? Lst = this.ExecuteReader(new NpgsqlCommand(SQL));
                return Lst != null ? Lst.Count() : 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Each row is [id, name, parameters, black_label] for repositories with repotype 3 and use
        /// set, ordered by id.
        /// </summary>
        public List<object[]> GetAllRepository()
        {
            string SQL = "SELECT id, name, parameters, black_label FROM public.repos WHERE repotype = 3 AND use = true ORDER BY id;";
            return this.ExecuteReader(new NpgsqlCommand(SQL));
        }

        /// <summary>
        /// The text is meant for the log. The agent map is cut off once the text passes 1000
        /// characters and the name map once the whole text passes 2000, each followed by ".....".
        /// Every entry starts with a comma, for example "CacheAgentId_HostId(2): ,a1=5,a2=7".
        /// </summary>
        public string CachesInfo(bool AgentIdHostIdOnly)
        {
            string result = $"CacheAgentId_HostId({this.CacheAgentId_HostId.Count}): ";
            foreach (var (key, value) in this.CacheAgentId_HostId)
            {
                result += $",{key}={value.hostId}";
                if (result.Length > 1000)
                {
                    result += ".....";
                    break;
                }
            }
            
            if (!AgentIdHostIdOnly)
            {
                result += $"\nCacheHostId_HostName({this.CacheHostId_HostName.Count}): ";
                foreach (var (key, value) in this.CacheHostId_HostName)
                {
                    result += $",{key}={value}";
                    if (result.Length > 2000)
                    {
                        result += ".....";
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Clears both caches and refills them from every host row under the lock. If the query
        /// fails the caches stay empty, and lookups fall back to the per-agent and per-host
        /// reloads. The agent count is passed on after the lock is released.
        /// </summary>
        public void ReloadHostCaches()
        {
            lock (locker)
            {
                this.CacheAgentId_HostId.Clear();
                this.CacheHostId_HostName.Clear();
                List<object[]>? HostList = this.ExecuteReader(new NpgsqlCommand("SELECT agentid, id, hostname, state FROM host"));
                if (HostList != null && HostList.Count > 0)
                {
                    foreach (object[] host in HostList)
                    {
                        // live is true when state is 0. DBString and DBInt replace NULL columns
                        // with "" and 0.
                        var (agentId, id, hostName, state) = ( agentId: host[0].DBString(""), id: host[1].DBInt(0), hostName: host[2].DBString(""), state: host[3].DBInt(0) == 0);
                        try
                        {
                            // Dictionary.Add throws on a duplicate key, and that is logged per
                            // row. If only the host id repeats, the agent entry is still added
                            // while the name map keeps the earlier host's name.
                            this.CacheAgentId_HostId.Add(agentId, (id, state));
                            this.CacheHostId_HostName.Add(id, hostName);
                        }
                        catch (Exception e)
                        {
                            this.LogError($"ReloadHostCaches error (agentId {agentId} HostId {id} Hostname {hostName})", e);
                        }
                    }
                }
            }
            WaitingQueueSettings.SetAgentCount(this.CacheAgentId_HostId.Count);
        }

        /// <summary>
        /// Возвращает данные по одному хосту из кэша агентов. Обновляет кэш, если данные не актуальны
        /// </summary>
        /// <param name="hostId"></param>
        /// <returns></returns>
        public (int HostId, string Hostname, bool Live) ReloadHostCaches(int hostId)
        {
            // Brings the cache entry for one host id in line with its host row. If the id is
            // cached under exactly one agent and the row exists, only the live flag is refreshed
            // and the row's values are returned. Otherwise the old entries are removed and the
            // row, if there is one, is added again. The final return reads the caches.
            lock (locker)
            {
                var  casheHost = (hostId: 0, live: false); //по данным кэша
                string? hostName = null;
                string? agentid = null; 
                try
                {
                    // a)
                    var (agentId, id, hostname, state) = (agentId: string.Empty, id: 0, hostname: string.Empty, state: false);
                    // At most the first returned row is used. id stays 0 when the host row does
                    // not exist, which tells the later steps that the database has no such host.
                    List<object[]>? data = this.ExecuteReader(new NpgsqlCommand($"SELECT agentid, id, hostname, state FROM host WHERE id = '{hostId}'"));
                    if (data != null && data.Count > 0)
                    {
                        foreach (object[] host in data)
                        {
                            (agentId, id, hostname, state) = (agentId: host[0].DBString(""), id: host[1].DBInt(0), hostname: host[2].DBString(""), state: host[3].DBInt(0) == 0);
                            break;
                        }
                    }
                    // b)
                    if (this.CacheHostId_HostName.TryGetValue(hostId, out hostName))
                    {
                        // A linear scan for agents mapped to this host id. More than one match is
                        // logged and leads to the rebuild below instead of a quick return.
                        IEnumerable<KeyValuePair<string, (int hostId, bool state)>> foundhosts = this.CacheAgentId_HostId.Where(h => h.Value.hostId == hostId);
                        KeyValuePair<string, (int hostId, bool state)> found;
                        if (foundhosts != null && foundhosts.Count() > 0)
                        {
                            if (foundhosts.Count() > 1)
                            {
                                this.logger?.LogError($"Дублируются в кэше агенты с hostId {hostId}");
                            }
                            else
                            {
                                found = foundhosts.First();
                                agentid = found.Key;
                                if (this.CacheAgentId_HostId.TryGetValue(agentid, out casheHost))
                                {
                                    if (id != 0)
                                    {
                                        // Only the live flag is compared and written back. The
                                        // returned host name comes from the database row, while
                                        // the name map is left as it was.
                                        if (casheHost.live != state)
                                        {
                                            this.CacheAgentId_HostId[agentid] = (id, state);
                                            CommonData.LogInfo(logger, $"Обновлена в кэше информация о статусе Host {id} ({agentid}) live = {state}");
                                        }
                                        return (id, hostname, state);
                                    }
                                }
                            }
                        }
                    }

                    //требуется обновление кэша данного агента
                    CommonData.LogWarning(logger, $"Требуется обновить данные кэша для {hostId}");
                    if (agentid != null)
                        this.CacheAgentId_HostId.Remove(agentid, out casheHost);
                    // Removes the stale entries before step c adds the current row, so that Add
                    // does not throw on an existing key.
                    this.CacheHostId_HostName.Remove(hostId, out hostName);

                    //c)
                    if (id != 0)
                    {
                        this.CacheAgentId_HostId.Add(agentId, (id, state));
                        this.CacheHostId_HostName.Add(id, hostname);

                    }
                }
                catch (Exception e)
                {
                    this.LogError($"ReloadHostCaches({hostId}) error", e);
                }
                WaitingQueueSettings.SetAgentCount(this.CacheAgentId_HostId.Count);
                // Returns cached values only when the host id has a name and agentid, which is set
                // only in step b, maps to an agent entry. Otherwise (0, "", false) is returned,
                // with a log line if a cached host was dropped.
                if (this.CacheHostId_HostName.TryGetValue(hostId, out hostName) && agentid != null && this.CacheAgentId_HostId.TryGetValue(agentid, out var foundcacheHost))
                    return (foundcacheHost.hostId, hostName, foundcacheHost.live);
                //cобираем в кучу данные об удаленном из базы агенте (данные кэша были удалены/обновлены)
                if (casheHost.hostId > 0)
                    this.logger?.LogInformation($"Удален из кэша агент hostId {casheHost.hostId} agentId {agentid ?? "???"} hostname {hostName ?? "???"}");
                return (0, "", false);
            }
            
        }

        /// <summary>
        /// Возвращает данные по одному хосту из кэша агентов. Обновляет кэш, если данные не актуальны
        /// </summary>
        /// <param name="agentId"></param>
        /// <returns></returns>
        public (int HostId, string Hostname, bool Live) ReloadHostCaches(string agentId)
        {
            // Brings the cache entry for one agent in line with the host table. When the cached
            // host id and name still match a database row, only the live flag is refreshed and
            // that row is returned. Otherwise the agent's entries are replaced with the first
            // database row, or removed if the agent has no row.
            lock (locker)
            {
                var  casheHost = (hostId: 0, loggedOn: false); //по данным кэша
                string? hostName = null;
                int doubles = 0;
                try
                {
                    // a)
                    if (this.CacheAgentId_HostId.TryGetValue(agentId, out casheHost))
                    {
                        this.CacheHostId_HostName.TryGetValue(casheHost.hostId, out hostName);
                     }

                    // b)
                    var data = new List<(string AgentId, int Id, string Hostname, bool State)>();

                    // The agent id is passed as a parameter through LiteralParameter, so a null id
                    // is sent as an empty string.
                    var hostCommand = new NpgsqlCommand("SELECT agentid, id, hostname, state FROM host WHERE agentId = @AgentId");
                    hostCommand.Parameters.Add(LiteralParameter("AgentId", agentId));
                    List<object[]>? hostList = this.ExecuteReader(hostCommand);
                    if (hostList != null && hostList.Count > 0)
                    {
                        foreach (object[] host in hostList)
                        {
                            data.Add((agentId: host[0].DBString(""), id: host[1].DBInt(0), hostname: host[2].DBString(""), state: host[3].DBInt(0) == 0));
                            // doubles counts the rows already read, so every row after the first
                            // is logged as a duplicate. Only data.First() is cached later.
                            if (doubles > 0)
                                logger?.LogError($"!!Дублируются записи в БД для {agentId}: HostId {data.Last().Id} HostName {data.Last().Hostname}");
                            doubles++;
                        }
                    }
                    if (data.Count > 0 && casheHost.hostId != 0)
                    {
                        // Find on a list of value tuples returns a default tuple with Id 0 when
                        // nothing matches, hence the Id != 0 test. Example: cached (7, live) with
                        // name "pc1", and a row of id 7, "pc1", state 1, gives live false, updates
                        // the cache and returns (7, "pc1", false).
                        var db_host = data.Find(h => h.Id == casheHost.hostId && h.Hostname == hostName);
                        if (db_host.Id != 0)
                        {
                            if (casheHost.loggedOn != db_host.State)
                            {
                                this.CacheAgentId_HostId[agentId] = (db_host.Id, db_host.State);
                                CommonData.LogInfo(logger, $"Обновлена в кэше информация о статусе Host {db_host.Id} ({agentId}) live = {db_host.State}");
                            }
                            return (db_host.Id, db_host.Hostname, db_host.State);
                        }
                    }

                    //требуется обновление кэша данного агента
                    CommonData.LogWarning(logger, $"ReloadHostCaches: Требуется обновить данные кэша для " + agentId);
                    // A changed name or id lands here. For example, if host 7 has been renamed
                    // "pc2", the old entries are removed and (7, state) with "pc2" is added from
                    // the first row.
                    this.CacheAgentId_HostId.Remove(agentId, out casheHost);
                    if (casheHost.hostId > 0)
                        this.CacheHostId_HostName.Remove(casheHost.hostId, out hostName);
                    if (data.Count > 0)
                    {
                        var host = data.First();
                        this.CacheAgentId_HostId.Add(host.AgentId, (host.Id, host.State));
                        this.CacheHostId_HostName.Add(host.Id, host.Hostname);
                    }
                    else
                    {
                        CommonData.LogWarning(logger, $"ReloadHostCaches: в БД нет информации об агенте " + agentId);
                    }
                }
                catch (Exception e)
                {
                    this.LogError($"ReloadHostCaches({agentId}) error", e);
                }
                WaitingQueueSettings.SetAgentCount(this.CacheAgentId_HostId.Count);
                // Returns from the cache after the repair. An agent missing from the database
                // returns (0, "", false), and a log line is written if it had been cached before.
                if (this.CacheAgentId_HostId.TryGetValue(agentId, out var hostInfo) && this.CacheHostId_HostName.TryGetValue(hostInfo.hostId, out hostName))
                    return (hostInfo.hostId, hostName ?? "???", hostInfo.live);
                //cобираем в кучу данные об удаленном из базы агенте (данные кэша были удалены/обновлены)
                if (casheHost.hostId > 0)
                    this.logger?.LogInformation($"Удален из кэша агент hostId {casheHost.hostId} agentId {agentId} hostname {hostName ?? "???"}");
                return (0, "", false);
            }
        }

        #region Cache Functions
        /// <summary>
        /// Функция возвращает Id агента по HostId из кэша CacheAgentId_HostId. !!!Обновление кэша НЕ выполняется!!!
        /// </summary>
        /// <param name="hostId"></param>
        /// <returns></returns>
        public string? GetAgentIdByHostId(int? hostId)
        {
            // Searches the cache only, with a linear scan. FirstOrDefault over no matches gives a
            // default pair whose Key is null, so an unknown host id returns null, and so does a
            // null argument.
            if (hostId.HasValue)
            {
                IEnumerable<KeyValuePair<string, (int hostId, bool state)>> hosts = this.CacheAgentId_HostId.Where(v => v.Value.hostId == hostId);
                if (hosts != null)
                    return hosts.FirstOrDefault().Key;
            }
            return null;
        }

        /// <summary>
        /// Функция возвращает Id хоста по AgentId из кэша CacheAgentId_HostId. !!!Обновление кэша НЕ выполняется!!!
        /// </summary>
        /// <param name="agentId"></param>
        /// <returns></returns>
        public int GetHostId(string agentId)
        {
            // Reads the cache only and returns 0 when the agent is not cached. The Register*Info
            // methods use this first and fall back to GetHostIdByAgentId, which queries the
            // database.
            if (this.CacheAgentId_HostId.TryGetValue(agentId, out (int hostId, bool state) result))
            {
                return result.hostId;
            }
            return 0;
        }

        /// <summary>
        /// Функция возвращает (Id agentId) из кэша CacheAgentId_HostId. Обновляет кэш, если данные в кэше не актуальны
        /// </summary>
        /// <param name="agentId"></param>
        /// <returns></returns>
        public (int Id, string? Name, bool Live) GetHost(string agentId)
        {
            // A cache hit does not check the database for the host id or live flag. The name comes
            // through GetHostNameByHostId, which may itself reload by host id. A miss reloads this
            // agent from the host table.
            if (this.CacheAgentId_HostId.TryGetValue(agentId, out (int hostId, bool state) result))
            {
                string? name = this.GetHostNameByHostId(result.hostId);
                return (result.hostId, name, result.state);
            }
            return this.ReloadHostCaches(agentId);
        }

        /// <summary>
        /// Функция возвращает Id хоста по AgentId из кэша CacheAgentId_HostId. Обновляет кэш, если данные в кэше не актуальны
        /// </summary>
        /// <param name="agentId"></param>
        /// <returns></returns>
        public int GetHostIdByAgentId(string agentId)
        {
            try
            {
                // When the agent is in neither the cache nor the database, GetHost has already
                // reloaded once and the call below reloads again, so the host table is queried
                // twice before 0 is returned.
                int id = this.GetHost(agentId).Id;
                if (id > 0)
                    return id;

                var (newId, newName, newLive) = this.ReloadHostCaches(agentId);
                return newId;
            }
            catch (Exception e)
            {
                this.LogError("GetCacheAgentId_HostId error", e);
            }
            return 0;
        }

        /// <summary>
        ///  Функция возвращает HostName по HostId из кэша CacheHostId_HostName. Обновляет кэш, если данные в кэше не актуальны
        /// </summary>
        /// <param name="hostId"></param>
        /// <returns></returns>
        public string GetHostNameByHostId(int hostId)
        {
            // Host id 0 is never looked up and gives an empty string. A cache miss falls through
            // to ReloadHostCaches(hostId), whose Hostname may also be empty.
            if (hostId != 0)
                try
                {
                    if (this.CacheHostId_HostName.TryGetValue(hostId, out string result))
                    {
                        return result ?? string.Empty;
                    }
                    else
                    {
                        var (id, hostName, live) = this.ReloadHostCaches(hostId);
                        return hostName;
                    }
                }
                catch (Exception e)
                {
                    this.logger?.LogError("GetCacheHostId_HostName error: " + e.Message);
                }
            return string.Empty;
        }

        /// <summary>
        ///  Функция возвращает HostName по agentId из кэша CacheAgentId_HostId и CacheHostId_HostName. Обновляет кэш, если данные в кэше не актуальны
        /// </summary>
        /// <param name="agentId"></param>
        /// <returns></returns>
        public string GetHostNameByAgentId(string agentId)
        {
            // GetHost can return a null name; IsNullOrEmpty covers that before the fallback reload
            // by agent id.
            string result = this.GetHost(agentId).Name;
            if (!string.IsNullOrEmpty(result))
                return result;
            return this.ReloadHostCaches(agentId).Hostname;
        }

        /// <summary>
        /// Возвращает наилучший вариант адреса по hostname. Если hostname IP, то сам hostname. Если hostname домен, то IP по данным БД
        /// </summary>
        /// <param name="hostName"></param>
        /// <param name="agentId"></param>
        /// <returns></returns>
        public string GetHostAddressByAgentId(string hostName, string agentId)
        {
            // Returns hostName unchanged unless DomainUsername finds no domain part in it and the
            // agent has a non-empty preferredip in host_netsettings; in that case the IP is
            // returned.
            string result = hostName;
            DomainUsername d = new DomainUsername(hostName);
            if (d.Domain.Empty() )
            {
                int id = this.GetHostIdByAgentId(agentId);
                if (id > 0)
                {
                    string ip = this.GetHostIP(id);
                    if (!ip.Empty())
                        result = ip;
                }
            }
            return result;
        }
        
        #endregion

        /// <summary>
        /// Sets the host Online with the given reason and the current local time in statechangedat.
        /// lastreportat is not written here. The host id goes into the SQL text; the other values
        /// are parameters.
        /// </summary>
        public void VivifyHost(int hostId, string reason)
        {
            string SQL = $"UPDATE HOST SET statechangedat=@LastReportAt, state=@State, statechangereason=@StateChangeReason WHERE ID = {hostId}";
            var Command = new NpgsqlCommand(SQL);
            Command.Parameters.AddWithValue("LastReportAt", DateTime.Now);
            Command.Parameters.AddWithValue("State", (int)HostState.Online);
            Command.Parameters.AddWithValue("StateChangeReason", reason);
            this.ExecuteNoQuery(Command);
        }

        /// <summary>
        /// Upserts the agent's host row while holding the agent's RegisterRegulator slot. A new row
        /// gets reason "INew". An existing row is fully rewritten only when the reported state
        /// differs from the stored one; otherwise only lastreportat changes. The third result value
        /// tells the caller whether the row changed in a way that needs a reload.
        /// </summary>
        public (bool Result, string? Message, bool update) RegisterAgent(REGISTER data)
        {
            //в таблице host в является уникальным полем agentid

            // Т.к. заранее не известны сколько раз за цикл агент может обратиться к CSRV CLIENT и CONSOLE, то выполняем проверку наличия в БД
            if (!RegisterRegulator.WaitBusy(data.AgentId, "RegisterAgent").signaled)
                return (false, "Не удалось дождаться очереди обработки", false);

            // needReload is true for an insert and for a state change, and false when only
            // lastreportat is touched.
            bool needReload = false;
            NpgsqlCommand select = new NpgsqlCommand("SELECT id FROM host WHERE agentid=@AgentId");
            select.Parameters.Add(LiteralParameter("AgentId", data.AgentId));
            int id = this.GetInt(select) ?? 0;
            NpgsqlCommand? command = new NpgsqlCommand();
            if (id == 0)
            {
                command = new NpgsqlCommand(@"
                    INSERT INTO HOST
                        (
                            agentid,
                            agentversion,
                            hostname,
                            platformid,
	                        state,
	                        statechangedat,
	                        statechangereason,
                            lastreportat
                        )
                    VALUES
                        (
                            @AgentID,
                            @AgentVersion,
                            @HostName,
                            @PlatformID,
	                        @State,
	                        @StateChangedAt,
	                        @StateChangeReason,
                            @LastReportAt
                        )");
                command.Parameters.AddWithValue("AgentID", data.AgentId);
                command.Parameters.AddWithValue("AgentVersion", data.VersionCurrent);
                command.Parameters.AddWithValue("HostName", data.HostName);
                command.Parameters.AddWithValue("PlatformID", data.PlatformID);
                command.Parameters.AddWithValue("State", (int)data.State);
                command.Parameters.AddWithValue("StateChangedAt", data.StateChangeAt.ToDateTimeOffset().LocalDateTime);
                command.Parameters.AddWithValue("StateChangeReason", "INew");
                command.Parameters.AddWithValue("LastReportAt", data.StateChangeAt.ToDateTimeOffset().LocalDateTime);
                needReload = true;
            }
            else
            {
                // The stored state is read in a separate query. A NULL or missing state gives 0,
                // which is then compared with the reported state.
                var dbState = this.GetInt($"SELECT state FROM host WHERE id={id}", 0);

                if (dbState != (int)data.State)
                {
                    command = new NpgsqlCommand($@"
                            UPDATE HOST SET 
                                lastreportat=@LastReportAt,
                                statechangedat=@LastReportAt,
    	                        state=@State,
                                statechangereason=@StateChangeReason,
                                hostname=@HostName,
                                platformid=@PlatformID,
                                agentversion=@AgentVersion
                            WHERE ID = {id}");

                    command.Parameters.AddWithValue("LastReportAt", data.StateChangeAt.ToDateTimeOffset().LocalDateTime);
                    command.Parameters.AddWithValue("State", (int)data.State);
                    command.Parameters.AddWithValue("StateChangeReason", data.StateChangeReason);
                    command.Parameters.AddWithValue("HostName", data.HostName);
                    command.Parameters.AddWithValue("PlatformID", data.PlatformID);
                    command.Parameters.AddWithValue("AgentVersion", data.VersionCurrent);
                    needReload = true;
                }
                else
                {
                    command = new NpgsqlCommand($@"
                            UPDATE HOST SET 
                                lastreportat=@LastReportAt
                            WHERE ID = {id}");

                    command.Parameters.AddWithValue("LastReportAt", data.StateChangeAt.ToDateTimeOffset().LocalDateTime);
                }
            }
            // Complete is called after the write, so a Register*Info call waiting in WaitComplete
            // for this agent goes on only after the host row exists. The cache reload that follows
            // lets GetHostId find the agent without another query.
            var reg_result = this.ExecuteNoQuery(command);
            RegisterRegulator.Complete(data.AgentId);
            this.ReloadHostCaches(data.AgentId); //update cache
            // For a new agent the id is read again only to log whether the insert produced a row.
            // The return value takes no part in this.
            if (id == 0)
            {
                select = new NpgsqlCommand("SELECT id FROM host WHERE agentid=@AgentId");
                select.Parameters.Add(LiteralParameter("AgentId", data.AgentId));
                id = this.GetInt(select) ?? 0;
                if (id == 0)
                    CommonData.LogError(logger, "НЕ зарегистрирован новый агент: agentId " + data.AgentId);
                else
                    CommonData.LogWarning(logger, $"Зарегистрирован новый агент: agentId {data.AgentId} hostId {id}");
            }
            return (reg_result.Executed, reg_result.message, needReload);
        }

        /// <summary>
        /// Проверка живости агентов
        /// </summary>
        /// <returns></returns>
        public bool CheckILiveAgents()
        {
            // Any host older than 33 minutes that is still Online is marked Lost. Example: a
            // lastreportat 34 minutes ago gives (2040 seconds / 60) = 34 > 33. LOCALTIMESTAMP is
            // the server's clock, while lastreportat holds values converted to the service's local
            // time, so both must use the same time zone. Returns true when rows were marked.
            int cnt = this.GetInt("SELECT COUNT(*) as cnt FROM host", 0) ?? 0;
            if (cnt > 0)
            {
                int cnt_lost = this.GetInt($"SELECT count(*) FROM host WHERE (extract(epoch from LOCALTIMESTAMP - lastreportat) / 60) > 33 AND state={(int)HostState.Online}", 0) ?? 0;
                if (cnt_lost > 0)
                {
                    // statechangedat and lastreportat are both set to the current server time, so
                    // a host marked Lost is not picked up again here until 33 more minutes have
                    // passed.
                    NpgsqlCommand? command = new NpgsqlCommand($@"
                    UPDATE HOST SET 
    	                state={(int)HostState.Lost},
                        statechangereason='AreYouLost',
                        statechangedat=LOCALTIMESTAMP,
                        lastreportat=LOCALTIMESTAMP
                    WHERE (extract(epoch from LOCALTIMESTAMP - lastreportat) / 60) > 33 AND state={(int)HostState.Online}");
                    this.ExecuteNoQuery(command);
                    return true;
                }
            }
            return false;
        }


        //INSTALLED_PRODUCT_LIST
        private void ComputeEmptyHashForProduct(NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            // compute_hash runs in the database on product names whose hash is still NULL.
            // OnConnect runs it without a transaction and RegisterInstallations inside its own.
            string SQL = "UPDATE host_instproduct SET hash = compute_hash(productname) WHERE hash is null";
            this.ExecuteNoQuery(new NpgsqlCommand(SQL), conn, trans);
        }

        /// <summary>
        /// Inserts a task, or updates it when TaskId refers to an existing row, and then brings its
        /// task_result rows (status -1) in line with task.Hosts. Returns the task id, which is null
        /// when the insert could not be read back. An update does not touch command_state.
        /// </summary>
        public int? SaveCommand(TASK task)
        {
            int? result = null;
            int? taskId = null;
            bool newRecord = false;
            if (task.TaskId > 0)
                taskId = this.GetInt($"SELECT id FROM TASK WHERE id='{task.TaskId}'");
            if (taskId == null)
            {
                newRecord = true;
                // The new row is found again by this random 32-character upper-case GUID, because
                // the insert does not return the generated id.
                var guid = Guid.NewGuid().ToString("N").ToUpper();
                var command = new NpgsqlCommand(@"
                INSERT INTO TASK
                (
                    CommandId,
                    Displayname,
                    CommandType,
                    Parameters,
                    StartAt,
                    AdminName, 
                    Command_State
                )
                VALUES
                (
                    @CommandId,
                    @Displayname,
                    @CommandType,
                    @Parameters,
                    @StartAt,
                    @AdminName,
                    @CommandState
                )
                ");
                command.Parameters.AddWithValue("CommandId", guid);
                command.Parameters.AddWithValue("Displayname", task.Displayname);
                command.Parameters.AddWithValue("CommandType", (int)task.Type);
                command.Parameters.AddWithValue("Parameters", task.Parameters);
                command.Parameters.AddWithValue("StartAt", task.StartAt.ToDateTimeOffset().LocalDateTime);
                command.Parameters.AddWithValue("AdminName", task.AdminName);
                // A task created with Send false gets command state -1 instead of 0.
                command.Parameters.AddWithValue("CommandState", task.Send ? 0 : -1);
                this.ExecuteNoQuery(command);
                result = this.GetInt($"SELECT id FROM TASK WHERE commandid='{guid}'");
            }
            else
            {
                result = task.TaskId;
                var command = new NpgsqlCommand($@"
                UPDATE TASK
                SET
                    Displayname=@Displayname,
                    CommandType=@CommandType,
                    Parameters=@Parameters,
                    StartAt=@StartAt,
                    AdminName=@AdminName
                WHERE id={result}
                ");
                command.Parameters.AddWithValue("Displayname", task.Displayname);
                command.Parameters.AddWithValue("CommandType", (int)task.Type);
                command.Parameters.AddWithValue("Parameters", task.Parameters);
                command.Parameters.AddWithValue("StartAt", task.StartAt.ToDateTimeOffset().LocalDateTime);
                command.Parameters.AddWithValue("AdminName", task.AdminName);
                this.ExecuteNoQuery(command);

            }

            int hostCount = task.Hosts.Count();
            // A task without hosts loses all of its task_result rows.
            if (hostCount == 0)
            {
                this.ExecuteNoQuery(new NpgsqlCommand($"DELETE FROM TASK_RESULT WHERE taskid={result}"));
            }
            else
            {
                if (newRecord)
                    this.InsertValuesSQLForIntArray("INSERT INTO task_result (taskid, hostid, status)", $"({result}, fieldName, -1)", task.Hosts.ToArray(), 100);
                else 
                {
                    //сначала проверяем, а нет ли в БД данных об исполнении задания?
                    bool hostsChanged = false;
                    int[] hostIds = null;
                    // Example of the comparison: stored hosts [1, 2, 3] and requested [2, 3, 4]
                    // have the same count but different hashes, so host 1 is deleted and host 4
                    // inserted. For [3, 2, 1] against [1, 2, 3] the order-sensitive hash usually
                    // differs, but both set differences are empty, so no statement runs.
                    var existsTask = this.ExecuteReader(new NpgsqlCommand($"SELECT hostid FROM task_result WHERE taskid = {result};"));
                    if (existsTask != null && existsTask.Count() > 0)
                    {
                        int ct = 0;
                        hostIds = new int[existsTask.Count()];
                        foreach (object[] objs in existsTask)
                        {
                            hostIds[ct++] = objs[0].DBInt(0);
                        }
                    }                        
                    if (hostIds != null && hostIds.Count() > 0)
                    {
                        //если хосты в бд и и в комманде не совпадают
                        if (hostIds.Count() != hostCount )
                            hostsChanged = true;
                        if (!hostsChanged)
                        {
                            // IStructuralEquatable hashing depends on element order. It is only a
                            // shortcut before the set differences below are computed.
                            hostsChanged = ((IStructuralEquatable)task.Hosts.ToArray()).GetHashCode(EqualityComparer<int>.Default) != ((IStructuralEquatable)hostIds).GetHashCode(EqualityComparer<int>.Default);
                        }
                        if ( hostsChanged)
                        {
                            var deleted = hostIds.Except(task.Hosts.ToArray()).ToArray();
                            var added = task.Hosts.ToArray().Except(hostIds).ToArray();
                            if (deleted.Count() > 0)
                            {
                                this.DeleteSQLForIntArray("task_result", $"taskid={result}", "hostid", deleted);
                            }
                            if (added.Count() > 0)
                            {
                                this.InsertValuesSQLForIntArray("INSERT INTO task_result (taskid, hostid, status)", $"({result}, fieldName, -1)", added, 50);
                            }
                        }
                    }
                    else //если хосты были удалены из БД
                    {
                        // When a saved task has no result rows left, every requested host is
                        // inserted again with status -1.
                        this.InsertValuesSQLForIntArray("INSERT INTO task_result (taskid, hostid, status)", $"({result}, fieldName, -1)", task.Hosts.ToArray(), 100);
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Replaces the literal word fieldName in valuesPattern with each id and sends one
        /// multi-row INSERT per partSize ids, plus one for the remainder. Example: 120 ids with
        /// partSize 50 give statements of 50, 50 and 20 rows. An empty array sends nothing.
        /// </summary>
        public void InsertValuesSQLForIntArray(string insertSQL, string valuesPattern, int[] arr, int partSize = 50)
        {
            string fields = "";
            int part = 0;
            int ar_size = arr.Length;
            foreach (int id in arr)
            {
                ar_size--;
                part++;
                fields += "," + valuesPattern.Replace("fieldName", $"{id}"); 
                if (part == partSize || ar_size == 0)
                {
                    string insert = insertSQL + " VALUES " + fields.Substring(1);
                    this.ExecuteNoQuery(new NpgsqlCommand(insert));
                    fields = "";
                    part = 0;
                }
            }
        }

        /// <summary>
        /// Sends one DELETE per partSize ids, each with an IN list and the extra condition joined
        /// by AND. Example: table task_result, condition "taskid=9" and ids [4, 5] give DELETE FROM
        /// public."task_result" WHERE taskid=9 AND hostid IN (4,5). The quoted table name is
        /// matched case-sensitively by PostgreSQL.
        /// </summary>
        public void DeleteSQLForIntArray(string tableName, string condition, string fieldName, int[] arr, int partSize = 50)
        {
            string fields = "";
            int part = 0;
            int ar_size = arr.Length;
            foreach (int id in arr)
            {
                ar_size--;
                part++;
                fields += $",{id}";
                if (part == partSize || ar_size == 0)
                {
                    string delete = $"DELETE FROM public.\"{tableName}\" WHERE {(condition.Empty()? "" : condition + " AND ")}{fieldName} IN ({fields.Substring(1)})";
                    this.ExecuteNoQuery(new NpgsqlCommand(delete));
                    fields = "";
                    part = 0;
                }
            }
        }

        /// <summary>
        /// An agent unknown to the cache and the host table gives host id 0, which matches no
        /// task_result row, so the result is null.
        /// </summary>
        private int? GetIDbyCommandId(COMMANDRESPONSE ResponseCommand)
        {
            return this.GetInt($"SELECT id FROM TASK_RESULT WHERE HostID={this.GetHostIdByAgentId(ResponseCommand.AgentId)} AND TaskId = {ResponseCommand.TaskId}");
        }

        /// <summary>
        /// Returns -1 when there is no matching row or the status is NULL.
        /// </summary>
        private int GetCommandState(COMMANDRESPONSE ResponseCommand)
        {
            int? state = this.GetInt($"SELECT status FROM TASK_RESULT WHERE HostID={this.GetHostIdByAgentId(ResponseCommand.AgentId)} AND TaskId = {ResponseCommand.TaskId}");
            return state ?? -1;
        }

        /// <summary>
        /// Static, so SetTaskResultTimer and UpdateTaskTotal are serialized across every instance.
        /// UpdateTaskTotal calls SetTaskResultTimer while already holding it, which works because
        /// the lock is re-entrant.
        /// </summary>
        public static object timerLock = new object();
        #region Timer
        /// <summary>
        /// A call while the timer is running is only logged, so a burst of task_recount
        /// notifications leads to a single pending run. Each new start lengthens the interval: 500,
        /// 1000, 1500, 2000, 2500, then 3000 from then on.
        /// </summary>
        public void SetTaskResultTimer()
        {
            lock (timerLock)
            {

                if (!this.TaskResultTimer.Started)
                {
                    this.TimerInterval = (this.TimerInterval == 0 ? 500 : (this.TimerInterval >= 3000 ? 3000 : this.TimerInterval + 500));
                    this.TaskResultTimer.SetTimer(this.TimerInterval, this.UpdateTaskTotal, false);
                }
                else
                {
                    CommonData.LogInfo(logger, $"TaskResultTimer: Cancel (TaskResultTimer already started)");
                }
            }
        }

        /// <summary>
        /// The count of tasks flagged for recount is taken before recalc_task(false) runs. If any
        /// were flagged, the timer is restarted with a longer interval for another pass; if none
        /// were, the interval goes back to 0 and the timer is not restarted.
        /// </summary>
        public void UpdateTaskTotal()
        {
            lock (timerLock)
            {
                int cnt = this.GetInt("SELECT COUNT(id) as cnt FROM public.task WHERE recount = true;", 0) ?? 0;
                this.ExecuteSQL("SELECT * FROM recalc_task(false);");
                CommonData.LogInfo(logger, $"TaskResultTimer: UpdateTaskTotal");
                if (cnt == 0)
                {
                    this.TimerInterval = 0;
                }
                else
                {
                    this.TaskResultTimer?.Stop("PGSQLEngine.UpdateTaskTotal");
                    this.SetTaskResultTimer();
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns false only when the agent's host or the task has no task_result row. Otherwise
        /// it returns true, even if the update fails. Processed only moves status 1 to 2; any other
        /// state overwrites status, execution time and result.
        /// </summary>
        public bool UpdateCommand(COMMANDRESPONSE ResponseCommand)
        {
            // The host name is used only in the log text and falls back to the agent id.
            string HostName = this.GetHostNameByAgentId(ResponseCommand.AgentId);
            if (HostName.Empty())
                HostName = ResponseCommand.AgentId;
            string message = $"TaskId {ResponseCommand.TaskId} Host {HostName} State {ResponseCommand.State} Result {ResponseCommand.Result.Left(15, true)}";
            int? id = this.GetIDbyCommandId(ResponseCommand);
            if (id == null)
            {
                CommonData.LogWarning(logger, "UpdateCommand: Команды или хоста нет в базе, возможно их удалили: " + message);
                return false;
            }

            int state = this.GetCommandState(ResponseCommand);//-1 если нет такой команды или хоста в БД
            CommandState? dbState = null;
            // Only positive stored statuses are mapped to CommandState, so -1 and 0 leave dbState
            // null in the log text.
            if (state > 0)
            {
                dbState = (CommandState)state;
            }
            NpgsqlCommand? command = new NpgsqlCommand();

            if (ResponseCommand.State == CommandState.Processed)
            {
                if (dbState == CommandState.Delayed)
                {
                    this.logger?.LogWarning("UpdateCommand: статус изменен с Delayed на Started после получения от агента Processed. " + message);
                }

                // The Status = 1 condition makes this update do nothing for a row that is already
                // in any other status.
                command = new NpgsqlCommand(@"
                    UPDATE TASK_RESULT
                    SET 
                        Status = 2
                    WHERE id = @id AND Status = 1");
                command.Parameters.AddWithValue("id", id);
            }
            else
            {
                this.logger?.LogWarning($"UpdateCommand: статус изменен с {dbState?.ToString() ?? ""} на {ResponseCommand.State.ToString()}. {message}");
                command = new NpgsqlCommand(@"
                    UPDATE TASK_RESULT
                    SET 
                        ExecutionTime = @ExecutionTime,
                        Status = @Status,
                        Result = @Result
                    WHERE id = @id");
                command.Parameters.AddWithValue("ExecutionTime", ResponseCommand.ExecutionTime);
                command.Parameters.AddWithValue("Status", (int)ResponseCommand.State);
                command.Parameters.AddWithValue("id", id);
                // A null Result is written as SQL NULL through DBNull.Value.
                command.Parameters.AddWithValue("Result", ResponseCommand.Result ?? (object)DBNull.Value);

            }

            this.ExecuteNoQuery(command);
            return true;
        }

        /// <summary>
        /// Sets status, request time and result for one host's row of a task. Only the Sended state
        /// also sets task_sent, which TaskSent reads later.
        /// </summary>
        public void UpdateCommand(int TaskId, int HostId, CommandState State, DateTime Requestat, string Result = "")
        {
            string HostName = this.GetHostNameByHostId(HostId);
            this.logger?.LogWarning($"UpdateCommand: статус изменен на {State}. TaskId {TaskId} HostId {HostId} HostName {HostName} Result {Result.Left(15, true)}");
            string SQL = @"UPDATE TASK_RESULT
                           SET 
                               Status = @Status,
                               Requestat = @Requestat,
                               Result = @Result ";
            if (State == CommandState.Sended)
                SQL += ",task_sent = true ";
            SQL += " WHERE TaskId = @TaskId AND HostId=@HostId";
            var command = new NpgsqlCommand(SQL);
            command.Parameters.AddWithValue("Status", (int)State);
            command.Parameters.AddWithValue("Requestat", Requestat);
            command.Parameters.AddWithValue("Result", Result);
            command.Parameters.AddWithValue("TaskId", TaskId);
            command.Parameters.AddWithValue("HostId", HostId);
            this.ExecuteNoQuery(command);

        }

        /// <summary>
        /// GetString trims the value and returns an empty string when no row has a non-empty
        /// preferredip, so the result is never null. With several adapter rows, the first row
        /// returned is used.
        /// </summary>
        public string? GetHostIP(int hostId)
        {
            string SQL = $"SELECT preferredip FROM host_netsettings WHERE hostid = {hostId} AND coalesce(preferredip,'') <> ''";
            return this.GetString(SQL);
        }

        /// <summary>
        /// A non-zero result means the host is busy. That is either a task_result in status 0, 1 or
        /// 2, or, when there is none, a result of the host belonging to a running composite other
        /// than the one that contains taskId.
        /// </summary>
        public int GetActiveTask(int HostId, int taskId)
        {
            string SQL = $@"SELECT count(task_result.id) 
                            FROM task_result WHERE task_result.hostid = {HostId} AND task_result.status IN (0, 1, 2) ";
            int commandCount = this.GetInt(SQL) ?? 0;
            if (commandCount == 0)
            {
                SQL = $@"SELECT count(task_result.id) 
                         FROM task_result INNER JOIN composite ON task_result.taskid = composite.taskid 
                         WHERE task_result.hostid = {HostId} AND composite.composite_status IN ({(int)TaskCompositeState.Running}) AND 
                               composite.composite_id NOT IN (SELECT composite_id FROM composite WHERE taskId = {taskId})";
                commandCount = this.GetInt(SQL) ?? 0;
                if (commandCount > 0)
                {
                    CommonData.LogInfo(logger, $"CSRV: GetActiveTask(hostId {HostId} TaskId {taskId}): найдены ДРУГИЕ выполняющиеся составные задания");
                }
            }
            return commandCount;
        }

        /// <summary>
        /// A missing row or a NULL task_sent counts as not sent.
        /// </summary>
        public bool TaskSent(int HostId, int TaskId)
        {
            string SQL = $"SELECT task_sent FROM task_result WHERE hostid = {HostId} AND taskid = {TaskId}";
            return this.GetBool(SQL) ?? false;
        }

        /// <summary>
        /// A missing row gives 0, the same as a stored status 0.
        /// </summary>
        public int GetTaskState(int HostId, int TaskId)
        {
            string SQL = $"SELECT status FROM task_result WHERE hostid = {HostId} AND taskid = {TaskId}";
            return this.GetInt(SQL) ?? 0;
        }

        /// <summary>
        /// The host's waiting results (-1, 3, 100) of the composite steps after TaskId's become 10 (will not be done).
        /// </summary>
        public void SetHopelessSteps(int HostId, int TaskId)
        {
            // The self-join pairs the composite step holding TaskId with every later step of the
            // same composite. Example: if TaskId is step 2 of a four-step composite, this host's
            // rows for steps 3 and 4 that are in status -1, 3 or 100 are set to 10.
            var command = new NpgsqlCommand(@"UPDATE task_result SET status = 10
                WHERE hostid = @HostId AND status IN (-1, 3, 100) AND taskid IN
                      (SELECT n.taskid FROM composite c JOIN composite n ON n.composite_id = c.composite_id AND n.stepnum > c.stepnum
                       WHERE c.taskid = @TaskId)");
            command.Parameters.AddWithValue("HostId", HostId);
            command.Parameters.AddWithValue("TaskId", TaskId);
            this.ExecuteNoQuery(command);
        }



        /// <summary>
        /// A missing host or NULL state gives -1.
        /// </summary>
        public int GetAgentState(int HostId)
        {
            string SQL = $"SELECT state FROM host WHERE id = {HostId}";
            return this.GetInt(SQL) ?? -1;
        }

        /// <summary>
        /// Returns at most one row (taskid, commandtype, parameters, startat, stepnum) for the
        /// host, or an empty list when HostId is null. Only tasks whose startat has passed are
        /// considered. Ordering is by priority, then startat, then stepnum.
        /// </summary>
        public List<object[]> GetSheduledCommands(int? HostId)
        {
            List<object[]> commands = new List<object[]>();
            if (HostId.HasValue)
            {
                
                // Priorities: any step of a running composite is 0; a first step of a composite
                // completed with error is 1 and a later step of one is 2. A plain task in status 3
                // with no composite row is 3, and is offered only when the host has no result in a
                // running composite.
                string SQL = $@"SELECT sheduled.taskid, sheduled.commandtype, sheduled.parameters, sheduled.startat, sheduled.stepnum
                                FROM 
                                   (SELECT task_result.hostid, task_result.taskid, task.startat, task.commandtype, task.parameters, composite.stepnum, 
    	                                   CASE WHEN composite.composite_status = {(int)TaskCompositeState.Running} THEN 0 ELSE 1 END as priority
                                    FROM task_result INNER JOIN task ON task_result.taskid = task.id INNER JOIN composite ON task.id = composite.taskid 
                                    WHERE task_result.hostid = {HostId} AND task_result.status IN (100, -1, 3) AND task.startat <= now()::timestamp AND
	                                      composite.stepnum = 1 AND composite.composite_status IN ({(int)TaskCompositeState.Running}, {(int)TaskCompositeState.CompletedWithError})                       
                                         UNION ALL
                                    SELECT task_result.hostid, task_result.taskid, task.startat, task.commandtype, task.parameters, composite.stepnum, 
	                                       CASE WHEN composite.composite_status = {(int)TaskCompositeState.Running} THEN 0 ELSE 2 END as priority 
                                    FROM task_result INNER JOIN task ON task_result.taskid = task.id INNER JOIN composite ON task.id = composite.taskid 
                                    WHERE task_result.hostid = {HostId} AND task_result.status IN (-1, 3, 100) AND task.startat <= now()::timestamp AND 
	                                      composite.composite_status IN ({(int)TaskCompositeState.Running}, {(int)TaskCompositeState.CompletedWithError}) AND composite.stepnum > 1                  
                                         UNION ALL
                                    SELECT task_result.hostid, task_result.taskid, task.startat, task.commandtype, task.parameters, 0 as stepnum, 3 as priority
                                    FROM task_result INNER JOIN task ON task_result.taskid = task.id
	                                                 LEFT OUTER JOIN composite ON task.id = composite.taskid					 
                                    WHERE task_result.hostid = {HostId} AND task_result.status = 3 AND task.startat <= now()::timestamp AND composite.id IS NULL AND
	                                      NOT EXISTS (SELECT task_result.id FROM task_result INNER JOIN composite ON task_result.taskid = composite.taskid 
                                                      WHERE task_result.hostid = {HostId} AND composite.composite_status IN ({(int)TaskCompositeState.Running}))
                                    ) sheduled                                   
                                ORDER BY priority, startat, stepnum LIMIT 1";              

                commands = this.ExecuteReader(new NpgsqlCommand(SQL));
            }
            CommonData.LogInfo(logger, $"GetSheduledCommands: Есть ли другие задания для выполнения HostId {HostId}: {(commands != null && commands.Count > 0? "ДА" : "НЕТ")}");
            return commands ?? new List<object[]>();
        }

        /// <summary>
        /// Возвращает список заданий на выполенение, принадлежащих живым агентам
        /// </summary>
        /// <returns></returns>
        public List<(int HostId, TASK Task)> GetAllSheduled()
        {
            // Returns the first due task per host, only for hosts whose state is 0. Each TASK has
            // Send set and StartAt converted to UTC, because Timestamp.FromDateTime accepts only
            // UTC DateTime values.
            List<(int HostId, TASK Task)> commands = new List<(int HostId, TASK Task)>();
            // The same three-part union as GetSheduledCommands, over all hosts and with numeric
            // composite statuses. The outer ORDER BY groups rows by host, so the first row of each
            // group is that host's highest-priority task.
            string SQL = @"SELECT host.id as hostid, all_sheduled.taskid, startat, commandtype, parameters
                                FROM host INNER JOIN
                                   (SELECT task_result.hostid, task_result.taskid, task.startat, task.commandtype, task.parameters, composite.stepnum,
                                           CASE WHEN composite.composite_status = 2 THEN 0 ELSE 1 END as priority
                                    FROM task_result INNER JOIN task ON task_result.taskid = task.id INNER JOIN composite ON task.id = composite.taskid 
                                    WHERE task_result.status IN (100, -1, 3) AND task.startat <= now()::timestamp AND
	                                      composite.stepnum = 1 AND composite.composite_status IN (2, 3)                       
                                         UNION ALL
                                    SELECT task_result.hostid, task_result.taskid, task.startat, task.commandtype, task.parameters, composite.stepnum,
                                           CASE WHEN composite.composite_status = 2 THEN 0 ELSE 2 END as priority
                                    FROM task_result INNER JOIN task ON task_result.taskid = task.id INNER JOIN composite ON task.id = composite.taskid 
                                    WHERE task_result.status IN (-1, 3, 100) AND task.startat <= now()::timestamp AND 
	                                      composite.composite_status IN (2, 3) AND composite.stepnum > 1                  
                                         UNION ALL
                                    SELECT tr.hostid, tr.taskid, task.startat, task.commandtype, task.parameters, 0 as stepnum, 3 as priority
                                    FROM task_result tr INNER JOIN task ON tr.taskid = task.id
	                                                    LEFT OUTER JOIN composite ON task.id = composite.taskid					 
                                    WHERE tr.status = 3 AND task.startat <= now()::timestamp AND composite.id IS NULL AND
	                                      NOT EXISTS (SELECT task_result.id FROM task_result INNER JOIN composite ON task_result.taskid = composite.taskid 
                                                      WHERE task_result.hostid = tr.hostid AND composite.composite_status IN (2))
                                    ) all_sheduled ON host.id = all_sheduled.hostid
                                WHERE host.state = 0	
                                ORDER BY hostid, priority,	startat, stepnum;";

            List<object[]>? Commands = this.ExecuteReader(new NpgsqlCommand(SQL));
            if (Commands != null && Commands.Count > 0)
            {
                int hostId = 0;
                int current_hostId = 0;
                foreach (object[] command in Commands)
                {
                    hostId = command[0].DBInt(0);
                    int taskId = command[1].DBInt(0);
                    // A NULL startat is treated as now.
                    DateTime startAt = command[2].DBDate() ?? DateTime.Now;
                    // Rows come sorted by host id, so a change of host id marks the first row of a
                    // new group. Later rows of the same host are skipped.
                    if (hostId != current_hostId)
                    {
                        TASK task = new TASK 
                                        { 
                                           TaskId = taskId,
                                           Type = (Welletec.GARVANEX.Grpc.CommandType)command[3].DBInt(),
                                           Parameters = command[4].DBString(),
                                           StartAt = Timestamp.FromDateTime(startAt.ToUniversalTime()),
                                           Send = true
                                        };
                        commands.Add((hostId, task));
                    }
                    current_hostId = hostId;
                }
            }
            return commands;
        }

        /// <summary>
        /// Возвращает список команд, предназначенных для указанного агента
        /// </summary>
        /// <returns></returns>
        public List<object[]> GetNextCommand(int HostId, int TaskId)
        {
            // At most one row: the task's command type, parameters and start time for this host,
            // if its result is in status -1 or 100. The WHERE on task.id makes the LEFT JOIN match
            // like an inner join.
            List<object[]> command = new List<object[]>();
            var SQL = new NpgsqlCommand($@"
                    SELECT task_result.taskid, task.commandtype, task.parameters, task.startat
                    FROM task_result LEFT JOIN task ON task_result.taskid = task.id
                    WHERE task.id = {TaskId} AND task_result.hostid = {HostId} AND task_result.status IN (-1, 100)                        
						LIMIT 1
                ");
            
            command = this.ExecuteReader(SQL);

            return command;
        }

       #region REGISTER

        /// <summary>
        /// Null when no host id is given, or when the host has no system settings row yet.
        /// RegisterSysInfo uses it to choose between INSERT and UPDATE.
        /// </summary>
        private int? GetSysInfoByHostId(int? HostId)
        {
            if (HostId.HasValue)
            {
                string SQL = $"SELECT ID FROM HOST_SYSSETTINGS WHERE HostID = {HostId}";
                return this.GetInt(SQL);
            }
            else
                return null;
        }
        
        /// <summary>
        /// Resolves the host id, waiting for a registration in progress if the agent is not yet
        /// cached. It then inserts or updates the host's single host_syssettings row and afterwards
        /// writes lastloggedonuser on the host. The return value reflects only the settings
        /// statement: true when it affected at least one row.
        /// </summary>
        public bool RegisterSysInfo(SYS_SETTINGS? data)
        {
            if (data == null)
            {
                this.logger?.LogError("RegisterSysInfo error: data is null!!");
                return false;
            }
            int hostId = this.GetHostId(data.AgentId);
            try
            {
                if (hostId == 0)
                {
                    // WaitComplete with 60 is called only when the agent is not yet cached. It
                    // lets a RegisterAgent running at the same time finish before the host id is
                    // looked up in the database.
                    if (!RegisterRegulator.WaitComplete(data.AgentId, 60, "RegisterSysInfo"))
                    {
                        this.logger?.LogError($"RegisterSysInfo error: агент {data.AgentId} не успел зарегистрироваться в БД  (??)");
                        return false;
                    }

                    hostId = this.GetHostIdByAgentId(data.AgentId);
                }
            }
            catch (Exception e)
            {
                this.logger?.LogError($"RegisterSysInfo for agent {data.AgentId} start error: {e.Message}");
            }
            if (hostId == 0)
            {
                this.logger?.LogWarning($"RegisterSysInfo: Не найден в кэше агент {data.AgentId}. Запись SYS_SETTINGS в БД не выполнена.");
                return false;
            }
            int? id = this.GetSysInfoByHostId(hostId);
            NpgsqlCommand command;
            if (id == null)
            {
                logger?.LogWarning($"RegisterSysInfo: Не найден в БД и будет добавлен в host_syssettings host id {hostId} agent id {data.AgentId}");
                // Numeric and flag fields are put into the SQL text with their default string
                // forms, and text fields are parameters. IsSystemDriveSSD is stored as
                // SystemDriveType 1 or 0.
                command = new NpgsqlCommand($@"
                    INSERT INTO HOST_SYSSETTINGS
                               (HostID
                               ,OSName
                               ,OSVersion
                               ,OSConfiguration
                               ,Is64BitOS
                               ,SystemLocale
                               ,Environment
                               ,LinuxPacket
                               ,DepPolicy
                               ,IsUacEnabled
                               ,ProcessorCount
                               ,ProcessorsCoreCount
                               ,ProcessorFrequency
                               ,TotalPhysicalMemory
                               ,SystemDriveLetter
                               ,SystemDriveType
                               ,SystemDriveFreeSpace
                               ,PlannedDriveForInstallLetter
                               ,PlannedDriveForInstallFreeSpace
                               ,DotNetVersion
                               ,AspNetCoreVersions
                               ,NetCoreVersions
                               ,WindowsDesktopVersions
                               ,ObtainedAt
                               ,aux
                               ,problems)
                         VALUES
                                ({hostId}
                               ,@OSName
                               ,@OSVersion
                               ,{data.OSConfiguration}
                               ,{data.Is64BitOS}
                               ,@SystemLocale
                               ,@Environment
                               ,{data.LinuxPacket}
                               ,{data.DepPolicy}                               
                               ,{data.IsUacEnabled}                             
                               ,{data.ProcessorCount}
                               ,{data.ProcessorsCoreCount}
                               ,{data.ProcessorFrequency}
                               ,{data.TotalPhysicalMemory}                               
                               ,@SystemDriveLetter
                               ,{(data.IsSystemDriveSSD ? 1 : 0)}
                               ,{data.SystemDriveFreeSpace}
                               ,@PlannedDriveForInstallLetter
                               ,{data.PlannedDriveForInstallFreeSpace}
                               ,@DotNetVersion
                               ,@AspNetCoreVersions
                               ,@NetCoreVersions
                               ,@WindowsDesktopVersions
                               ,@ObtainedAt 
                               ,@Aux
                               ,@Problems)");
            }                
            else
            {
                command = new NpgsqlCommand($@"
                    UPDATE HOST_SYSSETTINGS
                       SET OSName = @OSName
                          ,OSVersion = @OSVersion
                          ,OSConfiguration = {data.OSConfiguration}
                          ,Is64BitOS = {data.Is64BitOS}
                          ,SystemLocale = @SystemLocale
                          ,Environment = @Environment
                          ,LinuxPacket = {data.LinuxPacket}
                          ,DepPolicy = {data.DepPolicy}
                          ,IsUacEnabled = {data.IsUacEnabled}                          
                          ,ProcessorCount = {data.ProcessorCount}
                          ,ProcessorsCoreCount = {data.ProcessorsCoreCount}
                          ,ProcessorFrequency = {data.ProcessorFrequency}
                          ,TotalPhysicalMemory = {data.TotalPhysicalMemory}
                          ,SystemDriveLetter = @SystemDriveLetter
                          ,SystemDriveType = {(data.IsSystemDriveSSD ? 1 : 0)}
                          ,SystemDriveFreeSpace = {data.SystemDriveFreeSpace}                          
                          ,PlannedDriveForInstallLetter = @PlannedDriveForInstallLetter
                          ,PlannedDriveForInstallFreeSpace = {data.PlannedDriveForInstallFreeSpace}
                          ,DotNetVersion=@DotNetVersion
                          ,AspNetCoreVersions = @AspNetCoreVersions
                          ,NetCoreVersions = @NetCoreVersions
                          ,WindowsDesktopVersions = @WindowsDesktopVersions
                          ,ObtainedAt = @ObtainedAt
                          ,aux = @Aux
                          ,problems = @Problems 
                     WHERE ID = {id}");
            }

            // ObtainedAt is the service's local time at write time. GetRegisterSysInfoAT measures
            // the age of the data from it.
            command.Parameters.AddWithValue("ObtainedAt", DateTime.Now);
            command.Parameters.Add(LiteralParameter("OSName", data.OSName));
            command.Parameters.Add(LiteralParameter("OSVersion", data.OSVersion));
            command.Parameters.Add(LiteralParameter("SystemLocale", data.SystemLocale));
            command.Parameters.Add(LiteralParameter("Environment", data.Environment));
            command.Parameters.Add(LiteralParameter("SystemDriveLetter", data.SystemDriveLetter));
            command.Parameters.Add(LiteralParameter("PlannedDriveForInstallLetter", data.PlannedDriveForInstallLetter));
            command.Parameters.Add(LiteralParameter("DotNetVersion", data.DotNetVersion));
            command.Parameters.Add(LiteralParameter("AspNetCoreVersions", data.AspNetCoreVersions));
            command.Parameters.Add(LiteralParameter("NetCoreVersions", data.NetCoreVersions));
            command.Parameters.Add(LiteralParameter("WindowsDesktopVersions", data.WindowsDesktopVersions));
            command.Parameters.Add(LiteralParameter("Aux", data.Aux));
            command.Parameters.Add(LiteralParameter("Problems", data.Problems));

            (int RowCount, bool IsProcessed, string Message) result = this.ExecuteNoQuery(command);

            command = new NpgsqlCommand($"UPDATE host SET lastloggedonuser = @LastLogonUser WHERE id = {hostId}");
            command.Parameters.Add(LiteralParameter("LastLogonUser", data.LastLogonUser));
            this.ExecuteNoQuery(command);
            return result.RowCount > 0;
        }


        /// <summary>
        /// Replaces every network row of the host: a DELETE, then one INSERT per reported adapter.
        /// This runs without a transaction, so a reader in between can see no rows. Returns true
        /// once the host is known, whatever the inserts return.
        /// </summary>
        public bool RegisterNetInfo(NETS_SETTINGS? data)
        {
            if (data == null)
            {
                this.LogError("RegisterNetInfo error: data is null!!");
                return false;
            }
            int hostId = this.GetHostId(data.AgentId);
            try
            {
                if (hostId == 0)
                {
                    if (!RegisterRegulator.WaitComplete(data.AgentId, 60, "RegisterNetInfo"))
                    {
                        this.logger?.LogError($"RegisterNetInfo error: агент {data.AgentId} не успел зарегистрироваться в БД  (??)");
                        return false;
                    }

                    hostId = this.GetHostIdByAgentId(data.AgentId);
                }
            }
            catch (Exception e)
            {
                this.logger?.LogError($"RegisterNetInfo for agent {data.AgentId} start error: {e.Message}");
            }
            if (hostId == 0)
            {
                this.logger?.LogWarning($"RegisterNetInfo: Не найден в кэше агент {data.AgentId}. Запись NETS_SETTINGS в БД не выполнена.");
                return false;
            }
            string SQL = $"DELETE FROM HOST_NETSETTINGS WHERE HostID={hostId}";
            NpgsqlCommand command = new NpgsqlCommand(SQL);
            this.ExecuteNoQuery(command);
            // Null items are logged and skipped. Missing DHCP or ObtainedAt timestamps are
            // collected into message and logged as a warning after the insert.
            data.Items.ToList().ForEach(i =>
            {
                if (i == null)
                {
                    CommonData.LogError("!!!!! RegisterNetInfo get NULL data Item");
                    return;
                }
                string message = "";
                if (i.DHCPLeaseObtained == null)
                    message += "DHCPLeaseObtained null ";
                if (i.DHCPLeaseExpires == null)
                    message += "DHCPLeaseExpires null ";
                if (i.ObtainedAt == null)
                    message += "ObtainedAt null ";
                // Each DHCP timestamp slot is either the literal null or a placeholder. The
                // placeholder is used only when the timestamp is present and its year is 2000 or
                // later, and the parameters added below follow the same test, so every placeholder
                // has a value.
                string SQL = $@"
                    INSERT INTO HOST_NETSETTINGS
                               (HostID
                               ,Description
                               ,LogonServer
                               ,PreferredIP
                               ,SubnetMask
                               ,DefaultGateway
                               ,DHCPEnabled
                               ,DHCPServer
                               ,DHCPLeaseObtained
                               ,DHCPLeaseExpires
                               ,DNSPrimaryServer
                               ,DNSSecondaryServer
                               ,WINSPrimaryServer
                               ,NBToTCPIP
                               ,ObtainedAt
                               ,Status
                               ,Speed
                               ,Bandwith
                               ,MAC)
                         VALUES
                               ({hostId}
                               ,@Description
                               ,@LogonServer
                               ,@PreferredIP
                               ,@SubnetMask
                               ,@DefaultGateway
                               ,{i.DHCPEnabled}
                               ,@DHCPServer
                               ,{(i.DHCPLeaseObtained == null ? "null" : i.DHCPLeaseObtained.ToDateTimeOffset().LocalDateTime.Year < 2000 ? "null" : "@DHCPLeaseObtained")}
                               ,{(i.DHCPLeaseExpires == null ? "null" : i.DHCPLeaseExpires.ToDateTimeOffset().LocalDateTime.Year < 2000 ? "null" : "@DHCPLeaseExpires")}
                               ,@DNSPrimaryServer
                               ,@DNSSecondaryServer
                               ,@WINSPrimaryServer
                               ,{i.NBToTCPIP}
                               ,@ObtainedAt
                               ,{i.Status}
                               ,{i.Speed}
                               ,{i.BandWith}
                               ,@MAC)";
                command = new NpgsqlCommand(SQL);
                command.Parameters.Add(LiteralParameter("Description", i.Description));
                command.Parameters.Add(LiteralParameter("LogonServer", i.LogonServer));
                command.Parameters.Add(LiteralParameter("PreferredIP", i.PreferredIP));
                command.Parameters.Add(LiteralParameter("SubnetMask", i.SubnetMask));
                command.Parameters.Add(LiteralParameter("DefaultGateway", i.DefaultGateway));
                command.Parameters.Add(LiteralParameter("DHCPServer", i.DHCPServer));
                command.Parameters.Add(LiteralParameter("DNSPrimaryServer", i.DNSPrimaryServer));
                command.Parameters.Add(LiteralParameter("DNSSecondaryServer", i.DNSSecondaryServer));
                command.Parameters.Add(LiteralParameter("WINSPrimaryServer", i.WINSPrimaryServer));
                command.Parameters.Add(LiteralParameter("MAC", i.MAC ?? ""));

                if (i.DHCPLeaseObtained != null)
                    if (i.DHCPLeaseObtained.ToDateTimeOffset().LocalDateTime.Year >= 2000)
                        command.Parameters.AddWithValue("DHCPLeaseObtained", i.DHCPLeaseObtained.ToDateTimeOffset().LocalDateTime);
                if (i.DHCPLeaseExpires != null)
                    if (i.DHCPLeaseExpires.ToDateTimeOffset().LocalDateTime.Year >= 2000)
                        command.Parameters.AddWithValue("DHCPLeaseExpires", i.DHCPLeaseExpires.ToDateTimeOffset().LocalDateTime);
                // A missing ObtainedAt is replaced by the current local time.
                command.Parameters.AddWithValue("ObtainedAt", (i.ObtainedAt == null ? DateTime.Now : i.ObtainedAt.ToDateTimeOffset().LocalDateTime));
                (int RowCount, bool IsProcessed, string Message) result = this.ExecuteNoQuery(command);
                if (!message.Empty())
                {
                    CommonData.LogWarning(logger, $"Agent {data.AgentId} {i.Description} {i.PreferredIP} {message}");
                }
            });
            return true;
        }
        
        /// <summary>
        /// Replaces every video adapter row of the host the same way RegisterNetInfo replaces
        /// network rows. Returns true once the host is known.
        /// </summary>
        public bool RegisterVideoInfo(VIDEOS_SETTINGS? data)
        {
            if (data == null)
            {
                this.LogError("RegisterVideoInfo error: data is null!!");
                return false;
            }
            int hostId = this.GetHostId(data.AgentId);
            try
            {
                if (hostId == 0)
                {
                    if (!RegisterRegulator.WaitComplete(data.AgentId, 60, "RegisterVideoInfo"))
                    {
                        this.logger?.LogError($"RegisterVideoInfo error:  агент {data.AgentId} не успел зарегистрироваться в БД  (??)");
                        return false;
                    }

                    hostId = this.GetHostIdByAgentId(data.AgentId);
                }
            }
            catch (Exception e)
            {
                this.logger?.LogError($"RegisterVideoInfo for agent {data.AgentId} start error: {e.Message}");
            }
            if (hostId == 0)
            {
                this.logger?.LogWarning($"RegisterVideoInfo: Не найден в кэше агент {data.AgentId}. Запись HOST_VIDEOSETTINGS в БД не выполнена.");
                return false;
            }
            string SQL = $"DELETE FROM HOST_VIDEOSETTINGS WHERE HostID={hostId}";
            NpgsqlCommand command = new NpgsqlCommand(SQL);
            this.ExecuteNoQuery(command);
            data.Items.ToList().ForEach(i =>
            {
                string SQL = $@"
                    INSERT INTO HOST_VIDEOSETTINGS
                               (HostID
                               ,AdapterCompatibility
                               ,AdapterDACType
                               ,AdapterRAM
                               ,Availability
                               ,ConfigManagerErrorCode
                               ,Caption
                               ,CurrentHorizontalResolution
                               ,CurrentVerticalResolution
                               ,DeviceID
                               ,DriverDate
                               ,DriverVersion
                               ,InstalledDisplayDrivers
                               ,Name
                               ,VideoArchitecture
                               ,VideoMemoryType
                               ,ObtainedAt)
                         VALUES
                               ({hostId}
                               ,@AdapterCompatibility
                               ,@AdapterDACType
                               ,{i.AdapterRAM}
                               ,{i.Availability}
                               ,{i.ConfigManagerErrorCode}
                               ,@Caption
                               ,{i.CurrentHorizontalResolution}
                               ,{i.CurrentVerticalResolution}
                               ,@DeviceID
                               ,@DriverDate
                               ,@DriverVersion
                               ,@InstalledDisplayDrivers
                               ,@Name
                               ,{i.VideoArchitecture}
                               ,{i.VideoMemoryType}
                               ,@ObtainedAt)";
                command = new NpgsqlCommand(SQL);
                command.Parameters.Add(LiteralParameter("AdapterCompatibility", i.AdapterCompatibility));
                command.Parameters.Add(LiteralParameter("AdapterDACType", i.AdapterDACType));
                command.Parameters.Add(LiteralParameter("Caption", i.Caption));
                command.Parameters.Add(LiteralParameter("DeviceID", i.DeviceID));
                command.Parameters.Add(LiteralParameter("DriverVersion", i.DriverVersion));
                command.Parameters.Add(LiteralParameter("InstalledDisplayDrivers", i.InstalledDisplayDrivers));
                command.Parameters.Add(LiteralParameter("Name", i.Name));
                // A missing DriverDate is stored as now. ToDateTime gives a UTC DateTime, while
                // ObtainedAt is converted to local time.
                command.Parameters.AddWithValue("DriverDate", (i.DriverDate == null ? DateTime.Now : i.DriverDate.ToDateTime()));
                command.Parameters.AddWithValue("ObtainedAt", (i.ObtainedAt == null ? DateTime.Now : i.ObtainedAt.ToDateTimeOffset().LocalDateTime));
                this.ExecuteNoQuery(command);
            });
            return true;
        }

        /// <summary>
        /// Validates the package and resolves the host, then takes the host's InstallRegulator
        /// slot. It syncs HOST_INSTPRODUCT, its features and patches in one ReadCommitted
        /// transaction on a private connection, with up to three attempts. After a commit it runs
        /// the installed-software refresh functions and releases the slot. An empty package is
        /// rejected.
        /// </summary>
        public bool RegisterInstallations(INSTALLED_PRODUCTS? data)
        {
            if (data.Items.Count == 0)
            {
                logger?.LogError($"😱RegisterInstallations: получен пустой пакет данных от агента {data.AgentId}. Обработка не выполняется.");
                return false;
            }
            //Поскольку датчик передает информацию о установленных продуктах по 1 штуке за раз,
            //то при большом кол-ве однованеменных соединений от агентов может входит сразу несколько его одновременных запросов,
            //что приводит к попытке записи одного и того же продукта несколько раз. Нужно это предотвратить.
            //Кроме того, для ускорения процедуры важно формировать внутренний перечень установленных продуктов по хосту
            int hostId = this.GetHostId(data.AgentId);
            try
            {
                if (hostId == 0)
                {
                    if (!RegisterRegulator.WaitComplete(data.AgentId, 60, "RegisterInstallations"))
                    {
                        this.logger?.LogError($"RegisterInstallations error:  агент {data.AgentId} не успел зарегистрироваться в БД  (??)");
                        return false;
                    }
                
                    hostId = this.GetHostIdByAgentId(data.AgentId);
                }
            }
            catch (Exception e)
            {
                this.logger?.LogError($"RegisterInstallations for agent {data.AgentId} start error: {e.Message}");
            }

            if (hostId == 0)
            {
                logger?.LogError($"😱RegisterInstallations: Не найден в кэше агент {data.AgentId}. Не выполнена запись в БД информации об установленном ПО.");
                CommonData.LogInfo(logger, this.CachesInfo(true));
                return false;
            }
            (bool success, WaitTicket<int> ticket) = this.InstallRegulator.WaitBusy(hostId, "RegisterInstallations");
            if (!success)
                return false;
            int newProduct = 0;
            int updProduct = 0;
            List<int> updated = new List<int>();
            // One connection carries the whole transaction. Every helper below receives it with
            // the transaction, so ExecuteNoQuery, ExecuteScalar and ExecuteReader leave it open
            // and rethrow errors to the rollback below.
            NpgsqlConnection conn = new NpgsqlConnection(BConnectionString.ConnectionString);
            if (!this.OpenConnection(null, conn))
            {
                this.logger?.LogError($"RegisterInstallations not executed:  HostId {hostId} AgentId {data.AgentId}: connection not opened");
                return false;
            }
            bool retval = false;
            // retval ends the loop after the first commit, so a batch is written once. An
            // exception in the body rolls back and starts the next attempt.
            for (int i = 0; i < 3; i++)
            {
                if (retval)
                    break;
                try
                {
                    using (var trans = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        try
                        {
                            data.Items.ToList().ForEach(p =>
                            {
                                int? productid = null;
                                // Installer 0 products are matched by product code. Others are
                                // matched by name and version, plus code when the code is usable.
                                if (p.Installer == 0)
                                {                                    
                                    productid = this.GetProductIDByHostIDProductCode(hostId, p.ProductCode, conn, trans);
                                }
                                else
                                {                                    
                                    productid = this.GetProductIDByHostIDProductNameOrCode(hostId, p.ProductName, p.ProductVersion, p.ProductCode, conn, trans);
                                }
                                if (productid == null)
                                {
                                    productid = this.RegisterProduct(hostId, p, "RegisterInstallations", conn, trans);
                                    if (productid != null)
                                    {
                                        newProduct++;
                                        p.Patches.Items.ToList().ForEach(pch => this.RegisterPatch(hostId, productid, p.ProductCode, pch, "RegisterInstallations", conn, trans));
                                        if (productid != null)
                                            updated.Add((int)productid);
                                    }
                                }
                                else
                                {
                                    // A product id already handled in this batch is skipped, so a
                                    // package that lists the same installed product twice updates
                                    // it once.
                                    if (updated.Contains((int)productid))
                                    {
                                        return;
                                    }
                                    this.UpdateProduct(hostId, (int)productid, p, conn, trans);
                                    updated.Add((int)productid);
                                    updProduct++;
                                    p.Patches.Items.ToList().ForEach(pch => this.UpdatePatch(hostId, productid, p.ProductCode, pch, conn, trans));
                                    this.CheckAndDeleteRemovedPatches((int)productid, p.Patches, conn, trans);
                                }
                            });
                            // Products and patches present in the database but missing from the
                            // package are deleted in the same transaction. The reported list is
                            // therefore taken as the host's complete inventory.
                            this.CheckAndDeleteRemovedProducts(hostId, data, conn, trans);
                            this.ComputeEmptyHashForProduct(conn, trans);
                            trans.Commit();
                            retval = true;
                            this.logger?.LogInfo($"Упешно обновлена информация об установленном ПО HostId {hostId} AgentId {data.AgentId}");
                        }
                        catch (Exception xe)
                        {
                            this.PostgresExceptionMessage = xe.Message;
                            CommonData.LogError(logger, $"!!!! Register installation HostId {hostId} AgentId {data.AgentId} error ({i + 1}-я попытка): {xe.Message} => transaction rollback");
                            trans.Rollback();
                        }
                    }
               
                }
                catch (Exception ex)
                {
                    CommonData.LogError(logger, $"Register installation HostId {hostId} AgentId {data.AgentId} error ({i+1}-я попытка): {ex.Message} => transaction not opened");
                }
            }
            if (conn.State == ConnectionState.Open)
                conn.Close();
            conn.Dispose();
            // The console reads installed software from installed / host_installed_* / installed_total_table: the stored
            // products are carried there as the console's start-up migration does.
            if (retval)
                this.ExecuteNoQuery(new NpgsqlCommand("SELECT fill_installed(); SELECT installed_migration(); SELECT refresh_installed();"));
            this.logger?.LogInfo($"RegisterInstallations: new products: {newProduct} updated: {updProduct} агент HostId {hostId} AgentId {data.AgentId}");
            this.InstallRegulator.Complete(hostId);
            return retval;
        }

        /// <summary>
        /// Exact match on host id and product code, with the code sent as an untyped literal.
        /// Returns null when there is no row.
        /// </summary>
        private int? GetProductIDByHostIDProductCode(int HostId, string ProductCode, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            var command = new NpgsqlCommand($"SELECT ID FROM HOST_INSTPRODUCT WHERE HostID={HostId} AND ProductCode=@ProductCode");
            command.Parameters.Add(LiteralParameter("ProductCode", ProductCode));
            return this.GetInt(command, default(int?), conn, trans);
        }

        private int? GetProductIDByHostIDProductNameOrCode(int HostId, string ProductName, string ProductVersion, string ProductCode, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            string SQL = $"SELECT ID FROM HOST_INSTPRODUCT WHERE HostID = {HostId} AND " + 
                "productName = @ProductName AND productVersion = @ProductVersion";
            // A code is used only when it is non-empty and does not start with "{0000" or "0000".
            // Example: "{00000000-...}" is matched by name and version alone. The name goes
            // through TrimUndue and the version through Trim, just as RegisterProduct stores them.
            bool byCode = !ProductCode.Empty() && !ProductCode.StartsWith("{0000") && !ProductCode.StartsWith("0000");
            if (byCode)
            {
                SQL += " AND ProductCode=@ProductCode";
            }
            var command = new NpgsqlCommand(SQL);
            command.Parameters.Add(LiteralParameter("ProductName", StringExtensions.TrimUndue(ProductName)));
            command.Parameters.Add(LiteralParameter("ProductVersion", ProductVersion.Trim()));
            if (byCode)
                command.Parameters.Add(LiteralParameter("ProductCode", ProductCode));
            return this.GetInt(command, default(int?), conn, trans);
        }

        /// <summary>
        /// One INSERT per feature, within the caller's transaction. Name and ParentName go through
        /// SQLEscape before being sent as parameters, while UpdateProductFeatures stores them as
        /// given. With a transaction, a failing insert throws, so the log line below runs only
        /// without one.
        /// </summary>
        private void RegisterProductFeatures(int HostId, int? ProductId, string ProductName,INSTALLED_FEATURES data, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            if (data.Items.Count() > 0)
            {
                data.Items.ToList().ForEach(f =>
                {
                    string SQL = $@"
                    INSERT INTO HOST_INSTPRODUCT_FEATURE
                               (HostID
                               ,ProductID
                               ,Name
                               ,Display
                               ,ParentName
                               ,InstallState)
                         VALUES
                               ({HostId}
                               ,{ProductId}
                               ,@Name
                               ,@Display
                               ,@ParentName
                               ,@InstallState)";
                    var command = new NpgsqlCommand(SQL);
                    command.Parameters.AddWithValue("Name", f.Name.SQLEscape());
                    command.Parameters.AddWithValue("Display", f.Display);
                    command.Parameters.AddWithValue("ParentName", f.ParentName.SQLEscape());
                    command.Parameters.AddWithValue("InstallState", (int)f.State);
                    if (!this.ExecuteNoQuery(command, conn, trans).Executed)
                        CommonData.LogError("RegisterProductFeatures: Не удалось зарегистрировать в БД компонент: " + ProductName + "." + f.Name);

                });
            }
        }

        /// <summary>
        /// Keeps dates inside the range stored here: a missing timestamp, or one before 1900-01-01,
        /// becomes 1900-01-01, and any other is converted to local time.
        /// </summary>
        public DateTime CheckSqlMinDate(Timestamp dateToCheck)
        {
            if (dateToCheck == null)
                return new DateTime(1900, 1, 1);
            else if (dateToCheck.ToDateTimeOffset().LocalDateTime < new DateTime(1900, 1, 1))
                return new DateTime(1900, 1, 1);
            else
                return dateToCheck.ToDateTimeOffset().LocalDateTime;

        }

        /// <summary>
        /// Tries System.Version first. "1.2" parses but leaves Build and Revision at -1, and those
        /// values end up in the VersionBuild and VersionRevision columns. Text that fails is
        /// cleaned up by the fallback and parsed into at most four numeric parts.
        /// </summary>
        private Version ParseMultiplatformVersion(string version)
        {
            try
            {
                return new Version(version);
            }
            catch
            {
                // An epoch is removed only when the colon is at index 1, that is a single-digit
                // epoch. Example: "1:2.30.1-4ubuntu1" becomes "2.30.1-4ubuntu1".
                int epos = version.IndexOf(':'); //remove epoch
                string vers1 = (epos == 1 ? version.Substring(epos + 1) : version);
                // Math.Max maps "not found" (-1) to 0, and the filter drops zeros. The version is
                // cut at the first '+', '-' or '~' after the start, so "2.30.1-4ubuntu1" becomes
                // "2.30.1", which gives 2.30.1.0. Parts that are not numeric become 0.
                int[] poss = new int[] { Math.Max(0, vers1.IndexOf('+')), Math.Max(0, vers1.IndexOf('-')), Math.Max(0, vers1.IndexOf('~')) };
                var posi = poss.Where(c => c > 0);
                var pos = posi.Count() > 0 ? posi.Min() : 0;
                var vers = vers1.Substring(0, (pos > 0 ? pos : vers1.Length));
                string[] ss = vers.Split('.');
                Int32 Major = 0;
                Int32 Minor = 0;
                Int32 Build = 0;
                Int32 Revision = 0;
                if (ss.Length > 0) Int32.TryParse(ss[0], out Major);
                if (ss.Length > 1) Int32.TryParse(ss[1], out Minor);
                if (ss.Length > 2) Int32.TryParse(ss[2], out Build);
                if (ss.Length > 3) Int32.TryParse(ss[3], out Revision);
                return new Version(Major, Minor, Build, Revision);
            }
        }

        /// <summary>
        /// Inserts the product and reads its id back with the same lookup that
        /// RegisterInstallations uses to find existing products, then inserts its features. Returns
        /// null when the row cannot be found afterwards.
        /// </summary>
        private int? RegisterProduct(int HostId, INSTALLED_PRODUCT Product, string source, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            Version v = ParseMultiplatformVersion(Product.ProductVersion);
            string SQL = $@"
                INSERT INTO HOST_INSTPRODUCT
                           (HostID
                           ,ProductCode
                           ,UpgradeCode
                           ,PackageCode
                           ,ProductName
                           ,ProductVersion
                           ,IsX64
                           ,InstallDate
                           ,Language
                           ,InstallLocation
                           ,InstallSource
                           ,LocalPackage
                           ,VersionMajor
                           ,VersionMinor
                           ,VersionBuild
                           ,VersionRevision
                           ,IsWelletecProduct
                           ,ManagedBy
                           ,ObtainedAt
                           ,Installer
                           ,Quiet_Uninstall
                           ,InstallForUser
                           ,RegistryPath )
                     VALUES
                           ({HostId}
                           ,@ProductCode
                           ,@UpgradeCode
                           ,@PackageCode
                           ,@ProductName
                           ,@ProductVersion
                           ,{(Product.IsX64 ? "true" : "false")}
                           ,@InstallDate
                           ,{Product.Language}
                           ,@InstallLocation
                           ,@InstallSource
                           ,@LocalPackage
                           ,{v.Major}
                           ,{v.Minor}
                           ,{v.Build}
                           ,{v.Revision}
                           ,{(Product.IsWelletecProduct ? "true" : "false")}
                           ,@ManagedBy
                           ,@ObtainedAt
                           ,{(int)Product.Installer}
                           ,{(Product.QuietUninstall ? "true" : "false")}
                           ,@InstallForUser
                           ,@RegistryPath
                           )";
            var command = new NpgsqlCommand(SQL);
            command.Parameters.AddWithValue("ProductName", Product.ProductName.TrimUndue());
            command.Parameters.Add(LiteralParameter("ProductVersion", Product.ProductVersion.Trim()));
            command.Parameters.AddWithValue("ManagedBy", Product.ManagedBy);
            // new Guid throws FormatException for text that is not a GUID. Inside
            // RegisterInstallations that ends the current attempt and rolls the transaction back.
            command.Parameters.AddWithValue("ProductCode", new System.Guid(Product.ProductCode));
            command.Parameters.AddWithValue("UpgradeCode", new System.Guid(Product.UpgradeCode));
            command.Parameters.AddWithValue("PackageCode", new System.Guid(Product.PackageCode));
            command.Parameters.AddWithValue("InstallDate", this.CheckSqlMinDate(Product.InstallDate));
            command.Parameters.AddWithValue("InstallForUser", Product.InstallForUser);            
            command.Parameters.AddWithValue("RegistryPath", Product.RegistryPath.Trim());
            command.Parameters.AddWithValue("InstallLocation", Product.InstallLocation);
            command.Parameters.AddWithValue("InstallSource", Product.InstallSource);
            command.Parameters.AddWithValue("LocalPackage", Product.LocalPackage);
            command.Parameters.AddWithValue("ObtainedAt", DateTime.Now);
            var result = this.ExecuteNoQuery(command, conn, trans);
            int? productId;
            if (Product.Installer == 0)
            {
                productId = this.GetProductIDByHostIDProductCode(HostId, Product.ProductCode, conn, trans);

            }
            else
            {
                productId = this.GetProductIDByHostIDProductNameOrCode(HostId, Product.ProductName, Product.ProductVersion, Product.ProductCode, conn, trans);
            }
            if (productId == null)
            {
                CommonData.LogError("Не выполнена регистрация продукта в БД: " + Product.ProductName + " " + this.PostgresExceptionMessage);
            }
            else
            {
                if (Product.Features.Items.Count > 0)
                    this.RegisterProductFeatures(HostId, productId, Product.ProductName, Product.Features, conn, trans);
            }
            return productId;
        }

        /// <summary>
        /// For each feature, inserts a row when none exists with this name, then sets its
        /// InstallState. Features that are no longer reported are not removed.
        /// </summary>
        private void UpdateProductFeatures(int HostId, int ProductId, string ProductName, INSTALLED_FEATURES data, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            if (data.Items.Count() > 0)
            {
                data.Items.ToList().ForEach(f =>
                {
                    var command = new NpgsqlCommand($@"
                                INSERT INTO HOST_INSTPRODUCT_FEATURE  (HostID, ProductID, Name, Display, ParentName, InstallState)
                                  SELECT {HostId}, {ProductId}, @Name, @Display, @ParentName, @InstallState
                                  WHERE NOT EXISTS (SELECT id FROM HOST_INSTPRODUCT_FEATURE WHERE HostId = {HostId} AND ProductId = {ProductId} AND Name = @Name)");
                    command.Parameters.AddWithValue("Name", f.Name);
                    command.Parameters.AddWithValue("Display", f.Display);
                    command.Parameters.AddWithValue("ParentName", f.ParentName);
                    command.Parameters.AddWithValue("InstallState", (int)f.State);
                    var res = this.ExecuteNoQuery(command, conn, trans);
                    if (res.Executed)
                    {
                        command = new NpgsqlCommand($@"
                                UPDATE HOST_INSTPRODUCT_FEATURE SET InstallState = @InstallState WHERE HostId = {HostId} AND ProductID = {ProductId} AND Name = @Name");
                        command.Parameters.AddWithValue("Name", f.Name);
                        command.Parameters.AddWithValue("InstallState", (int)f.State);
                        res = this.ExecuteNoQuery(command, conn, trans);
                    }
                    if (!res.Executed)
                        CommonData.LogError("UpdateProductFeatures: Не удалось обновить в БД информацию о компоненте " + ProductName + "." + f.Name);
                    if (!res.Executed)
                        CommonData.LogError("UpdateProductFeatures: Не удалось обновить в БД информацию о компоненте " + ProductName + "." + f.Name);
                });
            }
        }

        /// <summary>
        /// Rewrites the product row's installation details and version parts, then syncs its
        /// features. step records progress, so the error log shows which stage failed. Exceptions
        /// are caught and logged here; inside a transaction PostgreSQL then rejects the following
        /// statements, and the caller rolls back.
        /// </summary>
        private void UpdateProduct(int HostId, int ProductId, INSTALLED_PRODUCT Product, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            string step = $"UpdateProduct {Product.ProductName} ({ProductId}, {(Product == null ? "Product is null!!!!!" : "Product not null")})";
            try
            {
                step = "get version";
                Version v = this.ParseMultiplatformVersion(Product.ProductVersion);
                step = "command";
                string SQL = $@"
                UPDATE HOST_INSTPRODUCT
                    SET UpgradeCode = @UpgradeCode
                    ,PackageCode = @PackageCode
                    ,ProductVersion = @ProductVersion
                    ,InstallDate = @InstallDate
                    ,InstallLocation = @InstallLocation
                    ,InstallSource = @InstallSource
                    ,LocalPackage = @LocalPackage
                    ,VersionMajor = {v.Major}
                    ,VersionMinor = {v.Minor}
                    ,VersionBuild = {v.Build}
                    ,VersionRevision = {v.Revision}
                    ,ManagedBy = @ManagedBy
                    ,ObtainedAt = @ObtainedAt
                    ,Installer = {(int)Product.Installer}
                    ,Quiet_uninstall = {(Product.QuietUninstall ? "true" : "false")}
                    ,InstallForUser = @InstallForUser
                    ,RegistryPath = @RegistryPath
                WHERE ID = {ProductId}";
                // From here on step holds the GUID texts and dates that are converted next, so a
                // FormatException from new Guid is logged with the values that caused it.
                step = "parameters: \n ProductCode: " + Product.ProductCode + " \n UpgradeCode: " + Product.UpgradeCode + " \n PackageCode: " + Product.PackageCode + " \n InstallDate: " + (Product.InstallDate == null ? "EMPTY" : Product.InstallDate.ToString()) + " \n ObtainedAt: " + (Product.ObtainedAt == null ? "EMPTY" : Product.ObtainedAt.ToString()) + " ";
                var command = new NpgsqlCommand(SQL);
                command.Parameters.AddWithValue("ProductVersion", Product.ProductVersion.TrimUndue());
                command.Parameters.AddWithValue("ManagedBy", Product.ManagedBy);
                command.Parameters.AddWithValue("ProductCode", new System.Guid(Product.ProductCode));
                command.Parameters.AddWithValue("UpgradeCode", new System.Guid(Product.UpgradeCode));
                command.Parameters.AddWithValue("PackageCode", new System.Guid(Product.PackageCode));
                command.Parameters.AddWithValue("InstallDate", this.CheckSqlMinDate(Product.InstallDate));
                command.Parameters.AddWithValue("InstallForUser", Product.InstallForUser);                
                command.Parameters.AddWithValue("RegistryPath", Product.RegistryPath.Trim());
                command.Parameters.AddWithValue("InstallLocation", Product.InstallLocation);
                command.Parameters.AddWithValue("InstallSource", Product.InstallSource);
                command.Parameters.AddWithValue("LocalPackage", Product.LocalPackage);
                command.Parameters.AddWithValue("ObtainedAt", (Product.ObtainedAt == null ? DateTime.Now : Product.ObtainedAt.ToDateTimeOffset().LocalDateTime));
                this.ExecuteNoQuery(command, conn, trans);
                step = "UpdateProductFeature ";
                UpdateProductFeatures(HostId, ProductId, Product.ProductName, Product.Features, conn, trans);
            }
            catch (Exception ex)
            {
                this.LogError("UpdateProduct step " + step, ex);
            }
        }

        /// <summary>
        /// Inserts one patch row linked to the host and product. The product and patch codes are
        /// parsed as GUIDs, and the install date is clamped through CheckSqlMinDate.
        /// </summary>
        private void RegisterPatch(int? HostId, int? ProductId, string ProductCode, INSTALLED_PATCH data, string source, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            var command = new NpgsqlCommand($@"
                INSERT INTO HOST_INSTPATCH
                           (HostID
                           ,ProductID
                           ,ProductCode
                           ,PatchCode
                           ,DisplayName
                           ,InstallDate
                           ,LocalPackage
                           ,State
                           ,IsObsoleted
                           ,IsSuperseded)
                     VALUES
                           ({HostId}
                           ,{ProductId}
                           ,@ProductCode
                           ,@PatchCode
                           ,@DisplayName
                           ,@InstallDate
                           ,@LocalPackage
                           ,@State
                           ,@IsObsoleted
                           ,@IsSuperseded)");
            command.Parameters.AddWithValue("ProductCode", new System.Guid(ProductCode));
            command.Parameters.AddWithValue("PatchCode", new System.Guid(data.PatchCode));
            command.Parameters.AddWithValue("DisplayName", data.DisplayName);
            command.Parameters.AddWithValue("InstallDate", this.CheckSqlMinDate(data.InstallDate));
            command.Parameters.AddWithValue("LocalPackage", data.LocalPackage);
            command.Parameters.AddWithValue("State", (int)data.State);
            command.Parameters.AddWithValue("IsObsoleted", data.IsObsoleted);
            command.Parameters.AddWithValue("IsSuperseded", data.IsSuperseded);
            this.ExecuteNoQuery(command, conn, trans);
        }

        /// <summary>
        /// Returns the id of the patch row for this host, product and patch code, or null when
        /// there is none or the query fails.
        /// </summary>
        private int? GetPatchIdByHostIdProductIdPatchCode(int? HostId, int? ProductId, string PatchCode, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            string SQL = $"SELECT ID FROM HOST_INSTPATCH WHERE HostID = {HostId} AND ProductID = {ProductId} AND PatchCode = @PatchCode";
            var command = new NpgsqlCommand(SQL);
            command.Parameters.AddWithValue("PatchCode", new System.Guid(PatchCode));
            var commandResult = this.ExecuteScalar(command, conn, trans);
            if (commandResult.Retval && commandResult.Value != null)
            {
                return Convert.ToInt32(commandResult.Value);
            }
            else
                return null;
        }

        /// <summary>
        /// Returns the stored install date, or the current time when the patch row is missing or
        /// the query fails.
        /// </summary>
        private DateTime GetPatchInstallDateByHostIdProductIdPatchCode(int? HostId, int? ProductId, string PatchCode, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            string SQL = $"SELECT InstallDate FROM HOST_INSTPATCH WHERE HostID = {HostId} AND ProductID = {ProductId} AND PatchCode = @PatchCode";
            var command = new NpgsqlCommand(SQL);
            command.Parameters.AddWithValue("PatchCode", new System.Guid(PatchCode));
            var result = this.ExecuteScalar(command, conn, trans);
            if (result.Retval && result.Value != null)
            {
                return Convert.ToDateTime(result.Value);
            }
            else
                return DateTime.Now;
        }

        /// <summary>
        /// Inserts the patch if it is missing. Otherwise it updates name, date, package, state and
        /// flags, optionally inside a HostInstPathCrunch slot for the (host, product) pair. When
        /// that slot cannot be taken, the update is skipped.
        /// </summary>
        private void UpdatePatch(int? HostId, int? ProductId, string ProductCode, INSTALLED_PATCH data, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            if (this.GetPatchIdByHostIdProductIdPatchCode(HostId, ProductId, data.PatchCode) == null)
            {
                this.RegisterPatch(HostId, ProductId, ProductCode, data, "UpdatePatch", conn, trans);
                return;
            }
            if (GetPatchInstallDateByHostIdProductIdPatchCode(HostId, ProductId, data.PatchCode, conn, trans).Equals(data.InstallDate))
                return;
            // HostId and ProductId are nullable here; GetValueOrDefault turns a null into 0 in the
            // queue key.
            if (WaitingQueueSettings.UseHostInstPathCrunch && !this.HostInstPathCrunch.WaitBusy((HostId: HostId.GetValueOrDefault(), ProductId: ProductId.GetValueOrDefault()), "UpdatePatch").signaled)
            {
                return;
            }
            var command = new NpgsqlCommand(@$"
                UPDATE HOST_INSTPATCH
                   SET DisplayName = @DisplayName
                      ,InstallDate = @InstallDate
                      ,LocalPackage = @LocalPackage
                      ,State = '{(int)data.State}'
                      ,IsObsoleted = {data.IsObsoleted}
                      ,IsSuperseded = {data.IsSuperseded}
                 WHERE HostID = {HostId} AND ProductID = {ProductId} AND PatchCode = @PatchCode");
            command.Parameters.AddWithValue("InstallDate", this.CheckSqlMinDate(data.InstallDate));
            command.Parameters.AddWithValue("PatchCode", new System.Guid(data.PatchCode));
            command.Parameters.Add(LiteralParameter("DisplayName", data.DisplayName));
            command.Parameters.Add(LiteralParameter("LocalPackage", data.LocalPackage));
            this.ExecuteNoQuery(command, conn, trans);
            if (WaitingQueueSettings.UseHostInstPathCrunch)
            {
                this.HostInstPathCrunch.Complete((HostId: HostId.GetValueOrDefault(), ProductId: ProductId.GetValueOrDefault()));
            }
        }

        /// <summary>
        /// Deletes this product's patch rows whose codes are absent from the reported patch list.
        /// Codes are compared as GUIDs, so case and braces do not matter.
        /// </summary>
        private void CheckAndDeleteRemovedPatches(int ProductId, INSTALLED_PATCHES data, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            string SQL = $"SELECT ID, PatchCode FROM HOST_INSTPATCH WHERE ProductID = {ProductId}";
            List<object[]> Patches = this.ExecuteReader(new NpgsqlCommand(SQL), conn, trans);
            Patches.ForEach(p =>
            {
                Guid patchCode = p[1].DBGuid();
                if (!data.Items.Any(x => new System.Guid(x.PatchCode).Equals(patchCode)))
                {
                    SQL = $"DELETE FROM HOST_INSTPATCH WHERE ID = {p[0].DBInt()}";
                    this.ExecuteNoQuery(new NpgsqlCommand(SQL), conn, trans);
                }
            });
        }

        /// <summary>
        /// Deletes the host's product rows that no longer appear in the package. Installer 0 rows
        /// are compared by product code as a GUID. Other rows are compared by trimmed name and
        /// version, ignoring case.
        /// </summary>
        private void CheckAndDeleteRemovedProducts(int HostId, INSTALLED_PRODUCTS data, NpgsqlConnection? conn = null, NpgsqlTransaction? trans = null)
        {
            string SQL = $"SELECT ID, HostID, ProductCode, ProductName, ProductVersion, Installer FROM HOST_INSTPRODUCT WHERE HostID = {HostId}";
            List<object[]> DBProducts = this.ExecuteReader(new NpgsqlCommand(SQL), conn, trans);
            DBProducts.ForEach(p =>
            {
                int id = p[0].DBInt();
                int installer = p[5].DBInt();
                if (installer == 0)
                {
                    Guid productCode = p[2].DBGuid();
                    if (!data.Items.Any(x => new System.Guid(x.ProductCode).Equals(productCode)))
                    {
                        SQL = $"DELETE FROM HOST_INSTPRODUCT WHERE ID = {id}";
                        this.ExecuteNoQuery(new NpgsqlCommand(SQL), conn, trans);
                    }
                }
                else
                {
                    string productName = p[3].DBString();
                    string productVersion = p[4].DBString();

                    if (!data.Items.Any(x => x.ProductName.Trim().Equals(productName, StringComparison.InvariantCultureIgnoreCase) &&
                                              x.ProductVersion.Trim().Equals(productVersion, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        SQL = $"DELETE FROM HOST_INSTPRODUCT WHERE ID = {id}";
                        this.ExecuteNoQuery(new NpgsqlCommand(SQL), conn, trans);
                    }

                }
            });
        }

        #endregion
        #region EVENT

        /// <summary>
        /// Events from agents unknown to both the cache and the host table are dropped without a
        /// log. Stored events start with Solved false.
        /// </summary>
        public void RegisterEvent(EVENT data)
        {
            int hostId = this.GetHostIdByAgentId(data.AgentId);
            if (hostId == 0)
            {
                return;
            }
            var command = new NpgsqlCommand(@"
                INSERT INTO HOST_EVENT 
                    (HostID
                    ,EventSource
                    ,EventLevel
                    ,Message
                    ,EventAt
                    ,Solved) 
                VALUES 
                   (@HostID
                   ,@EventSource
                   ,@EventLevel
                   ,@Message
                   ,@EventAt
                   ,@Solved)");
            command.Parameters.AddWithValue("HostID", hostId);
            command.Parameters.AddWithValue("EventSource", (int)data.Source);
            command.Parameters.AddWithValue("EventLevel", (int)data.Level);
            command.Parameters.AddWithValue("Message", data.Message);
            command.Parameters.AddWithValue("EventAt", data.EventAt.ToDateTimeOffset().LocalDateTime);
            command.Parameters.AddWithValue("Solved", false);
            this.ExecuteNoQuery(command);

        }

        #endregion

        /// <summary>
        /// Returns the age of the host's system settings in whole minutes, or 1000 when the host or
        /// row is unknown. Convert.ToInt32 rounds to the nearest integer with ties to even, so 90.5
        /// minutes gives 90.
        /// </summary>
        public int GetRegisterSysInfoAT(string AgentId)
        {
            int hostId = this.GetHostIdByAgentId(AgentId);
            if (hostId != 0)
            {
                var commandResult = this.ExecuteScalar(new NpgsqlCommand($"SELECT ObtainedAt FROM HOST_SYSSETTINGS WHERE HostID = {hostId}"));
                if (commandResult.Retval && commandResult.Value != null)
                {
                    return Convert.ToInt32((DateTime.Now - Convert.ToDateTime(commandResult.Value)).TotalMinutes);
                }
            }
            return 1000;
        }

        /// <summary>
        /// Age in minutes of the network data, or 1000 when unknown. With several adapter rows and
        /// no ORDER BY, the value comes from whichever row the database returns first.
        /// </summary>
        public int GetRegisterNetInfoAT(string AgentId)
        {
            int hostId = this.GetHostIdByAgentId(AgentId);
            if (hostId != 0)
            {
                var commandResult = this.ExecuteScalar(new NpgsqlCommand($"SELECT ObtainedAt FROM HOST_NETSETTINGS WHERE HostID = {hostId}"));
                if (commandResult.Retval && commandResult.Value != null)
                {
                    return Convert.ToInt32((DateTime.Now - Convert.ToDateTime(commandResult.Value)).TotalMinutes);
                }
            }
            return 1000;
        }

        /// <summary>
        /// Age in minutes of the newest video adapter row, or 1000 when unknown.
        /// </summary>
        public int GetRegisterVideoInfoAT(string AgentId)
        {
            int hostId = this.GetHostIdByAgentId(AgentId);
            if (hostId != 0)
            {
                var commandResult = this.ExecuteScalar(new NpgsqlCommand($"SELECT ObtainedAt FROM HOST_VIDEOSETTINGS WHERE HostID = {hostId} ORDER BY ObtainedAt DESC LIMIT 1"));
                if (commandResult.Retval && commandResult.Value != null)
                {
                    return Convert.ToInt32((DateTime.Now - Convert.ToDateTime(commandResult.Value)).TotalMinutes);
                }
            }
            return 1000;
        }

        /// <summary>
        /// Age of the newest installed-product row, measured in hours rather than minutes, with a
        /// default of 100 when the host or rows are unknown.
        /// </summary>
        public int GetRegisterInstallationsAT(string AgentId)
        {
            int hostId = this.GetHostIdByAgentId(AgentId);
            if (hostId != 0)
            {
                var commandResult = this.ExecuteScalar(new NpgsqlCommand($"SELECT ObtainedAt FROM HOST_INSTPRODUCT WHERE HostID = {hostId} ORDER BY ObtainedAt DESC LIMIT 1"));
                if (commandResult.Retval && commandResult.Value != null)
                {
                    return Convert.ToInt32((DateTime.Now - Convert.ToDateTime(commandResult.Value)).TotalHours);
                }
            }
            return 100;
        }
    }
}
