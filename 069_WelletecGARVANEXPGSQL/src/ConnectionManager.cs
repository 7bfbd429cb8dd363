/*
 * Base class for PostgreSQL connection managers. It keeps a separate control connection for
 * housekeeping queries, watches that connection for loss and recovery, and works out the pool
 * bounds that subclasses hand connections out within. Construction sizes the pool from
 * max_connections and the app's share, then rewrites the connection string with pooling settings.
 * Unless the instance is one-time, it also starts self-rearming timers that probe the control
 * connection, refresh connection counts, recalculate the pool range, and run hourly configuration
 * and health checks. Subclasses report each open success or failure through the notify helpers;
 * these feed the success regulator, whose 30-second windows drive the subclass's RegulateMethod
 * and ResizePool. Disconnect and Reconnect flip the shared _dbConnectionLost flag and raise their
 * events once per transition.
 */
using System.Data;
using System.Text.RegularExpressions;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.Regulator;
using Welletec.GARVANEX.Common.Regulator.TicketManager2;
using Welletec.GARVANEX.PGSQL.PgHealth;
using Microsoft.Extensions.Logging;
using Npgsql;
using static Welletec.GARVANEX.Common.Metrics.MonitorMetrics;

namespace Welletec.GARVANEX.PGSQL;

/// <summary>
/// Subclasses override Dispose and call the base last. The base closes the control connection and
/// stops every timer this class may have started.
/// </summary>
public abstract class ConnectionManager : IDisposable
{
    #region properties

    /// <summary>
    /// Lower-cased in the constructor. It serves as the ILIKE prefix when hunting leftover
    /// backends, and its "monitor"/"console" substring picks which per-host count becomes
    /// MyActiveConnections.
    /// </summary>
    protected string _client;
    protected NpgsqlConnection _connection;
    protected ConnectionStats _stat;
    /// <summary>
    /// Both counters are incremented by subclasses with Interlocked and shown in their _ticketsInfo
    /// text.
    /// </summary>
    protected int _issuedTickets;
    protected int _returnedTickets;
    protected int _busyTotal;
    protected int _freeTotal;
    /// <summary>
    /// Incremented by subclasses when opening keeps failing with too-many-clients errors until the
    /// open timeout runs out.
    /// </summary>
    protected long _totalConnectionError;

    /// <summary>
    /// The three texts are only used in log lines; SimpleConnectionManager joins them into
    /// _situation, which is appended to failure messages.
    /// </summary>
    protected abstract string _ticketsInfo { get; }
    protected abstract string _reserveInfo { get; }
    protected abstract string _situation { get; }

    /// <summary>
    /// The current target for concurrent connections; subclasses keep it within [_minPoolSize,
    /// _maxPoolSize] through ResizePool. The defaults 50 and 5 hold until the constructor
    /// recalculates them, and both bounds become 0 when no connection string is given.
    /// </summary>
    protected int _poolSize { get; set; }
    public int MaxPoolSize => _maxPoolSize;
    protected int _maxPoolSize { get; set; } = 50;
    protected int _minPoolSize { get; private set; } = 5;

    public NpgsqlConnection Connection => _connection;
    /// <summary>
    /// Read from the last GetConnectionsNumber query, not from the in-memory _active register.
    /// </summary>
    public int ActiveConnectionsCount => _stat.MyActiveConnections;
    public long TotalConnectionError => _totalConnectionError;

    protected string _connectionString;
    protected ILogger _logger;
    protected object _connectionLocker = new object();
    protected readonly object _statsLock = new();

    /// <summary>
    /// Reflects only the _dbConnectionLost flag, which Disconnect sets and Reconnect clears.
    /// </summary>
    public bool Connected => !_dbConnectionLost;

    public bool VariableActorPool { get; private set; }

    public string PgConfigEstimateReport => PgConfigChecker?.GetEstimate() ?? "";

    /// <summary>
    /// All counts come from the most recent GetConnectionsNumber run and are zero until it has
    /// succeeded once.
    /// </summary>
    protected string _connectInfo =>
        $"pg connetions: {_stat.TotalActiveConnections} ({_stat.DBName}: Мon {_stat.MyMonitorActiveConnections}/{_stat.MonitorActiveConnections} + Con {_stat.MyConsoleActiveConnections}/{_stat.ConsoleActiveConnections} + other clients {_stat.OtherMyDBConnections}, other db: {_stat.OtherDBConnections})";

    public string FullInfo
    {
        get
        {
            string info = $"{GetType().Name} (v.{CommonData.AppVersion}) information:"
                + $"\nMinPoolSize {_minPoolSize} MaxPoolSize {_maxPoolSize} PoolSize {_poolSize}"
                + "\nMaxPoolSizeReport: " + _stat.MaxPoolSizeReport
                + $"\n{_connectInfo}\n{_reserveInfo}\n{_ticketsInfo}";
            // Masks the value up to the next semicolon: "Host=h;Password=abc;Port=5432" becomes
            // "Host=h;Password=******;Port=5432".
            string pattern = "Password=[^;]+";
            string replacement = "Password=******";
            return info + "\nconnectionString:\n" + Regex.Replace(_connectionString, pattern, replacement);
        }
    }

    private long _issuedConnectionTotal;
    private long _requestConnectionCount;
    private long _numberAttempts;
    private int _issuedConnectionsActiv;

    /// <summary>
    /// Each of these setters stores the value atomically and pushes it to the metric instrument
    /// named after the concrete type. Writers assign an absolute value; AddActive and RemoveActive
    /// set this one to the register's count while holding _activeLock.
    /// </summary>
    protected int IssuedConnectionActiv
    {
        get => _issuedConnectionsActiv;
        set
        {
            Interlocked.Exchange(ref _issuedConnectionsActiv, value);
            ConnectionManagerMetrcs.SetIssuedCount(GetType().Name, value);
        }
    }

    protected long IssuedConnectionTotal
    {
        get => _issuedConnectionTotal;
        set
        {
            Interlocked.Exchange(ref _issuedConnectionTotal, value);
            ConnectionManagerMetrcs.SetIssuedTotal(GetType().Name, value);
        }
    }

    protected long RequestConnectionCount
    {
        get => _requestConnectionCount;
        set
        {
            Interlocked.Exchange(ref _requestConnectionCount, value);
            ConnectionManagerMetrcs.SetRequestTotal(GetType().Name, value);
        }
    }

    protected long NumberAttempts
    {
        get => _numberAttempts;
        set
        {
            Interlocked.Exchange(ref _numberAttempts, value);
            ConnectionManagerMetrcs.SetNumberAttemptsTotal(GetType().Name, _numberAttempts);
        }
    }

    public bool IsDisposed { get; set; }
    #endregion

    #region События

    /// <summary>
    /// Raised by OnRegulatorTimer once more than 200 errors have piled up across failing windows;
    /// the sender is that window's error count.
    /// </summary>
    public event EventHandler<EventArgs> TooManyClientNotify;
    /// <summary>
    /// Raised only by Disconnect, and only on the first loss after a connected state.
    /// </summary>
    public event EventHandler<DbDisconnectedEventArgs> DisconnectNotify;
    /// <summary>
    /// Raised by Reconnect before _dbConnectionLost is cleared, so handlers still see Connected as
    /// false.
    /// </summary>
    public event EventHandler ReconnectNotify;
    public event EventHandler<GroupSizeEventArgs> ReserveSizeChangedNotify;
    public event EventHandler TooFewTicketsNotify;
    /// <summary>
    /// Raised only when the configuration estimate's status code differs from the previous one; the
    /// sender is the estimate object.
    /// </summary>
    public event EventHandler PgConfigEstimateNotify;
    /// <summary>
    /// Raised after each health collection that produced a report; the sender is the report.
    /// </summary>
    public event EventHandler PgHealthNotify;

    /// <summary>
    /// In non-one-time managers the constructor subscribes RegisterError and RegisterSuccess here,
    /// so subclasses reach the regulator through InvokeConnectErrorNotify and InvokeSuccessNotify.
    /// </summary>
    public event EventHandler ConnectErrorNotify;
    public event EventHandler SuccessNotify;    

    #endregion

    #region Общие методы

    public abstract void AddReserve(string owner, double percent,
       int minimum = 1,
        bool useCommonGroup = true,
        Invader strategy = Invader.Deny);

    /// <summary>
    /// Read by RecalcPoolRange on every statistics run; the result is forced below the newly
    /// computed maximum.
    /// </summary>
    protected abstract int GetMinPoolSize();
    public abstract (int freeCount, int releaseCount) GetReserveSize(string owner, int lastQueueSize = 0);
    /// <summary>
    /// Called by RecalcPoolRange and Reconnect with the regulator's value or a restart size;
    /// implementations clamp it to the current bounds.
    /// </summary>
    protected abstract bool ResizePool(int newSize);

    /// <summary>
    /// A ConnectionResult obtained here is handed back through ReturnConnection, which
    /// ConnectionResult.Dispose calls when the result still holds a connection.
    /// </summary>
    public abstract ConnectionResult GetConnection(string source, TimeSpan? timeout = null, string owner = "");
    public abstract Task<ConnectionResult> GetConnectionAsync(string source, TimeSpan? timeout = null, string reservist = "");
    public abstract void ReturnConnection(ConnectionResult connResult, string source);

    /// <summary>
    /// Started without awaiting from OnRegulatorTimer once per 30-second window that saw any
    /// success or error.
    /// </summary>
    protected abstract Task RegulateMethod();

    /// <summary>
    /// Runs from the statistics timer and after a reconnect, always before RecalcPoolRange, so
    /// GetMaxPoolSize sees fresh counts.
    /// </summary>
    public abstract void GetStats();

    /// <summary>
    /// An empty or null owner maps to "common", the same label ConnectionResult and
    /// ConnectionReserve use.
    /// </summary>
    protected string OwnerName(string owner)
    {
        if (!string.IsNullOrEmpty(owner))
            return owner;
        return "common";
    }

    /// <summary>
    /// Keyed by ConnectionId and holding the source, owner and issue time. It is touched only under
    /// _activeLock, and CheckupOverdue reports entries older than five minutes.
    /// </summary>
    protected Dictionary<int, (string source, string owner, DateTime when)> _active = new(); //перечень активных подключений
    /// <summary>
    /// Fallback start time in GetLostConnections when the application name carries no start date.
    /// </summary>
    protected DateTime MyStart = DateTime.Now;

    /// <summary>
    /// Время последнего обращения к статистике количества подключений к БД 
    /// </summary>
    protected DateTime _lastGetConnectionsNumberTime = DateTime.MinValue;

    #endregion

    #region Приватные методы и поля
    /// <summary>
    /// Guards successCount, errorCount, totalErrorCount, Report and every call into
    /// _poolSizeRegulator from the notify handlers.
    /// </summary>
    protected object regLock = new();

    /// <summary>
    /// Armed for 30 seconds by SetRegulatorTimer and re-armed after each OnRegulatorTimer run.
    /// </summary>
    protected SimpleTimer RegulatorTimer = new SimpleTimer("RegulatorTimer");
    /// <summary>
    /// Отчет регулятора
    /// </summary>
    protected List<(int success, int error)> Report = new();

    protected readonly ILoggerFactory _loggerFactory;
    protected bool _dbConnectionLost = false;
    /// <summary>
    /// The fraction of max_connections, capped at 100 and then scaled by 0.8, that GetMaxPoolSize
    /// aims for.
    /// </summary>
    protected double _appShare = 0.5;
    /// <summary>
    /// The state and statistics timers are one-shot; their callbacks re-arm them, so runs never
    /// overlap.
    /// </summary>
    protected readonly Timer _stateTimer;
    protected readonly Timer _statsTimer;
    protected readonly Timer _estimateTimer;
    protected readonly Timer _pgHealthTimer;
    /// <summary>
    /// Created for every manager that has a connection string, one-time ones included.
    /// </summary>
    protected readonly Timer _overdueTimer;
    /// <summary>
    /// Created only for non-one-time managers. RegisterSuccess, RegisterError, RecalcPoolRange and
    /// Reconnect touch it, and these are reached only in that mode; Reconnect replaces it.
    /// </summary>
    protected SuccessRegulator _poolSizeRegulator;

    /// <summary>
    /// Events counted in the current regulator window; OnRegulatorTimer resets both after each
    /// window.
    /// </summary>
    protected volatile int successCount;
    protected volatile int errorCount;
    /// <summary>
    /// Carries errors across consecutive windows in which errors were not outnumbered by successes.
    /// </summary>
    protected ulong totalErrorCount;
    protected volatile bool _poolRegulate;
    protected bool _onetime;
    protected PgConfigChecker PgConfigChecker;
    public PgConfigEstimate PgConfigEstimate;
    protected object _activeLock = new object();

    private NpgsqlConnectionStringBuilder _basePoolStringBuilder;
    /// <summary>
    /// Counts higher maximum readings since the last drop or applied rise; an unchanged reading
    /// leaves it alone.
    /// </summary>
    private int _stableRise;

    /// <summary>
    /// Derived from the process name rather than _client. GetMaxPoolSize uses these flags to shrink
    /// the free quota when the other control process has no connections of its own.
    /// </summary>
    private bool monitor = CommonData.AppName.Contains("Welletec.GARVANEX.Monitor", StringComparison.InvariantCultureIgnoreCase);
    private bool console = CommonData.AppName.Contains("Welletec.GARVANEX.Console", StringComparison.InvariantCultureIgnoreCase);

    #endregion

    #region construcor
    /// <summary>
    /// Order matters here. Stats are created first, an empty connection string exits early, and
    /// ControlConnection runs with the caller's string before it is rewritten. Then come the
    /// maximum, the pooled string, the start size and, for non-one-time managers, the timers and
    /// regulator.
    /// </summary>
    public ConnectionManager(string client, NpgsqlConnection conn, string connectionString, ILoggerFactory loggerFactory, double appShare = 0.5, bool onetime = false, bool variableActorPool = false)
    {
        _client = client.ToLower();
        _connectionString = connectionString;
        _connection = conn;
        _loggerFactory = loggerFactory;
        _logger = loggerFactory?.CreateLogger<ConnectionManager>();
        _appShare = appShare;
        _stat = new ConnectionStats(_client);
        _onetime = onetime;
        VariableActorPool = variableActorPool;

        // This path leaves no timers, no regulator and no metric instruments behind, and _poolSize
        // stays 0.
        if (string.IsNullOrEmpty(connectionString))
        {
            _minPoolSize = 0;
            _maxPoolSize = 0;
            return;
        }
        // Because _connectionString is not rewritten yet, a control connection opened here uses
        // the caller's settings as given.
        ControlConnection();

        // The flag looks at the conn argument, not _connection. A manager built with a null conn
        // therefore starts as lost even when ControlConnection opened its own, and the state timer
        // reconnects it.
        _dbConnectionLost = conn == null || conn.State != System.Data.ConnectionState.Open;

        if (_onetime)
        {
            _minPoolSize = 1;
            _maxPoolSize = 2;
        }
        else if (_connection != null)
        {
            // No statistics have been read yet, so this uses the defaults (max_connections 100,
            // zero counts). For a process that is neither monitor nor console with appShare 0.5:
            // want 100*0.5*0.8 = 40, free (100-0)*0.8 = 80, giving Max(5, Min(80,40)) = 40.
            _maxPoolSize = GetMaxPoolSize();
        }

        ConnectionManagerMetrcs.SetConnectionTotal(GetType().Name, _maxPoolSize);
        // Since MaxConnectionsNumber is still the default 100 here, the driver's own pool limit
        // becomes 90.
        _basePoolStringBuilder = new NpgsqlConnectionStringBuilder(connectionString)
        {
            Pooling = true,
            MinPoolSize = _minPoolSize,
            MaxPoolSize = (int)(_stat.MaxConnectionsNumber * 0.9), //ограничил чтобы потом могло возникнуть значение MaxPoolSize > текущего
            ConnectionIdleLifetime = 120,//время жизни неактивного подключения в пуле
            ConnectionPruningInterval = 5, //через какое время проверяются неактивные подключения в пуле
            Timeout = _onetime ? 30 : 10,
            ReadBufferSize = 32768,
            WriteBufferSize = 32768,
            ClientEncoding = "UTF8"
        };

        // From here on, every pool connection and every reconnect uses these pooled settings.
        _connectionString = _basePoolStringBuilder.ConnectionString;

        int start = _onetime ? 1 : _minPoolSize;
        // Worked values: a maximum of 40 gives Max(5, floor(32)) = 32. A one-time manager with
        // maximum 2 gives Max(1, floor(1.6)) = 1.
        _poolSize = Math.Max(start, (int)Math.Floor(_maxPoolSize * 0.8));

        _logger?.LogInformation("ConnectionManager создан. Размер пула подключений: {_poolSize}", _poolSize);
        if (!onetime)
        {
            _stateTimer = new Timer(GetState, null, new TimeSpan(0, 0, 10), Timeout.InfiniteTimeSpan);
            _statsTimer = new Timer(GetStatistics, null, new TimeSpan(0, 0, 30), Timeout.InfiniteTimeSpan);

            ConnectErrorNotify += RegisterError;
            SuccessNotify += RegisterSuccess;

            // Seeded with the start size and the current bounds; the notify handlers step it after
            // every open attempt.
            _poolSizeRegulator = new SuccessRegulator("ConnectionManager", _poolSize, _minPoolSize, _maxPoolSize, loggerFactory);
            SetRegulatorTimer();

            PgConfigChecker = new PgConfigChecker(this, _logger);
            // The first check comes after 20 seconds, then one every hour; the health timer
            // follows the same schedule.
            _estimateTimer = new Timer(GetPgConfigEstimate, null, new TimeSpan(0, 0, 20), new TimeSpan(1, 0, 0));
            _pgHealthMonitor = new PgHealthMonitor(this, _logger);
            _pgHealthTimer = new Timer(GetPgHealth, null, new TimeSpan(0, 0, 20), TimeSpan.FromMinutes(60));

        }
        // The first scan comes after two minutes, then one every minute.
        _overdueTimer = new Timer(CheckupOverdue, null, new TimeSpan(0, 0, 120), new TimeSpan(0, 0, 60));

        ConnectionManagerMetrcs.InitInstruments([GetType().Name]);

    }

    #endregion

    #region Управление подключением к БД

    /// <summary>
    /// Returns true when the database-name query succeeds on the control connection. A non-one-time
    /// manager first rebuilds that connection when it is missing or marked lost. A one-time manager
    /// only probes the connection it was given.
    /// </summary>
    bool ControlConnection()
    {
        if (_connection == null || _dbConnectionLost)
        {
            if (!_onetime)
            {
                lock (_connectionLocker)
                {
                    _connection?.Dispose();
                    _connection = new NpgsqlConnection(_connectionString);
                    try
                    {
                        _connection.Open();
                        // The handler is attached after Open succeeds, so the transition caused by
                        // this Open never reaches OnStateChange.
                        _connection.StateChange += OnStateChange;
                    }
                    catch (Exception e)
                    {
                        CommonData.LogError(_logger, "OpenControlConnection error: " + e.Message);
                        if (_connection != null)
                        {
                            _connection.Dispose();
                            _connection = null;
                            // Disconnect does nothing when the loss was already recorded, so
                            // repeated failures raise DisconnectNotify only once.
                            Disconnect(new Exception("Не установлено соединение с БД"));
                        }
                        return false;
                    }
                }
            }
        }
        // GetDBName doubles as the liveness probe; its failure also calls Disconnect.
        return GetDBName();
    }

    /// <summary>
    /// Open triggers Reconnect, which returns at once unless a loss was recorded. Closed and Broken
    /// both mark the database lost.
    /// </summary>
    protected void OnStateChange(object sender, StateChangeEventArgs e)
    {
        _logger?.LogInformation($"StateChange: {e.OriginalState} → {e.CurrentState}");

        switch (e.CurrentState)
        {
            case ConnectionState.Open:
                _logger?.LogWarning("Подключение установлено");
                Reconnect(true);
                break;

            case ConnectionState.Closed:
                _logger?.LogError("Подключение с БД закрыто");
                Disconnect(new Exception("Подключение с БД закрыто"));
                break;

            case ConnectionState.Broken:
                _logger?.LogError("Потеряно соединение с БД");
                Disconnect(new Exception("Потеряно соединение с БД"));
                break;
        }
    }

    /// <summary>
    /// Polls the control connection. While the database is lost it retries every second, otherwise
    /// every 10 seconds.
    /// </summary>
    protected void GetState(object state)
    {
        if (ControlConnection())
        {
            if (_dbConnectionLost)
            {
                // ControlConnection has just rebuilt the connection, but the flag is still set, so
                // Reconnect replaces it once more and then raises ReconnectNotify.
                Reconnect(false);
            }
        }

        if (_dbConnectionLost)
            _stateTimer?.Change(new TimeSpan(0, 0, 1), Timeout.InfiniteTimeSpan);
        else
            _stateTimer?.Change(new TimeSpan(0, 0, 10), Timeout.InfiniteTimeSpan);


    }

    /// <summary>
    /// Skipped while the database is lost. Either way the next run is scheduled 35 seconds later.
    /// </summary>
    protected void GetStatistics(object state)
    {
        if (!_dbConnectionLost)
        {
            if (!_stat.MaxConnectionsNumberReceived)
            {
                // Retried on each run until the value has been read once; a failed read leaves the
                // fallback of 100.
                GetMaxConnectionsParameter();
            }
            try
            {
                GetStats();
                _logger?.LogInformation($"Статистика подключений: {_stat}");

                // Needs the counts GetStats just refreshed, because GetMaxPoolSize derives the
                // free quota from them.
                RecalcPoolRange();
            }
            catch (Exception e)
            {
                _logger?.LogError("Ошибка при логировании статистики: " + e.Message);
            }

        }
        _statsTimer?.Change(new TimeSpan(0, 0, 35), Timeout.InfiniteTimeSpan);

    }

    protected void GetPgConfigEstimate(object state)
    {
        // Captured before the background task starts, so the comparison is against the status as
        // it was when the timer fired.
        var oldEstimateStatusCode = PgConfigEstimate?.StatusCode ?? 0;
        if (PgConfigChecker == null)
            return;
        Task.Run(async () =>
        {
            try
            {
                PgConfigEstimate = await PgConfigChecker.CheckConfiguration();
            }
            catch (Exception e)
            {
                _logger?.LogError(e, "Ошибка в GetPgConfigEstimate");
            }

            if (PgConfigEstimate != null && PgConfigEstimate.StatusCode != oldEstimateStatusCode)
            {
                PgConfigEstimateNotify?.Invoke(PgConfigEstimate, EventArgs.Empty);
            }
        });
    }

    /// <summary>
    /// Example for a monitor process: max_connections 100, 40 in total, 10 of them ours, no console
    /// connections. Free is (100-30)*0.8 = 56, times 0.6 gives 33. Want is 100*0.5*0.8 = 40,
    /// Min(33,40) = 33, and Max(5,33) = 33.
    /// </summary>
    protected int GetMaxPoolSize()
    {
        // The base is capped at 100, so a server allowing 500 connections is treated as if it
        // allowed 100 when computing the wanted share.
        int result = Math.Min(_stat.MaxConnectionsNumber, 100);

        string logReport = "";
        double oneClientMultiplier = 1.0;
        // Connections held by other clients are subtracted and 20% of the remainder is kept back.
        int free_wcm = (int)((_stat.MaxConnectionsNumber - (_stat.TotalActiveConnections - _stat.MyActiveConnections)) * 0.8);
        logReport = $"free:({_stat.MaxConnectionsNumber} - ({_stat.TotalActiveConnections} - {_stat.MyActiveConnections})) * 0.8 = {free_wcm}";

        if (monitor || console)
        {
            //оценка влияния на пул только если управляющие процессы не имеют отдельных подключений
            if (monitor)
            {
                if (_stat.MyConsoleActiveConnections < 5)
                {   //нет отдельного подключения у консоли (или оно появилось только что)
                    oneClientMultiplier = 0.6; //можно использовать до 60% от макс.числа подключений
                }
            }
            else if (_stat.MyMonitorActiveConnections < 5)
            {   //нет отдельного подключения у монитора (или оно появилось только что)
                oneClientMultiplier = 0.4; //можно использовать до 40% от макс.числа подключений
            }

            if (oneClientMultiplier != 1.0)
            {
                free_wcm = (int)Math.Floor(free_wcm * oneClientMultiplier);
                logReport += $" * {oneClientMultiplier} = {free_wcm}";
            }
        }

        double wantConsumption = result * _appShare * 0.8; //желаемая доля использования подключений
        logReport += $"; want: {wantConsumption}";
        wantConsumption = Math.Min(free_wcm, wantConsumption); //ограничиваю на возможной свободой квотой
        logReport += $" => Min({free_wcm},{(int)wantConsumption}) => {wantConsumption}";

        // The minimum pool size wins over the free quota, so the result can exceed what the server
        // has spare.
        wantConsumption = Math.Max(_minPoolSize, (int)Math.Floor(wantConsumption)); //ограничиваю на минимальным пулом

        logReport += $" => Max({_minPoolSize},{(int)wantConsumption}) => {wantConsumption}";
        _stat.MaxPoolSizeReport = logReport;
        return (int)wantConsumption;
    }

    protected void InvokeSuccessNotify(object sender, EventArgs eargs)
    {
        SuccessNotify?.Invoke(sender, eargs);
    }
    protected void InvokeConnectErrorNotify(object sender, EventArgs eargs)
    {
        ConnectErrorNotify?.Invoke(sender, eargs);
    }
    /// <summary>
    /// Вызов на оповещение об изменении количества резервных подключений
    /// </summary>
    protected void InvokeReserveSizeChangedNotify(object sender, GroupSizeEventArgs eargs)
    {
        ReserveSizeChangedNotify?.Invoke(sender, eargs);
    }

    protected void InvokeTooFewTicketsNotify(object sender, EventArgs eargs)
    {
        TooFewTicketsNotify?.Invoke(sender, eargs);
    }

    /// <summary>
    /// Only logs. Overdue entries stay in _active until RemoveActive drops them.
    /// </summary>
    protected void CheckupOverdue(object state)
    {
        lock (_activeLock)
        {
            foreach (var pair in _active)
            {
                if (DateTime.Now.Subtract(pair.Value.when).TotalSeconds > 300)
                    CommonData.LogError(_logger, $"🤬 Обнаружено несданное подключение: {{{pair.Value.source}}} owner {pair.Value.owner} от {pair.Value.when:HH:mm:ss}");
            }
        }
    }

    /// <summary>
    /// Throws on a null result or a blank source. TryAdd keeps the first entry when an id is
    /// already registered.
    /// </summary>
    protected void AddActive(ConnectionResult conn)
    {
        lock (_activeLock)
        {
            if (conn == null)
                throw new Exception("AddActive: parameter conn is null");
            if (string.IsNullOrWhiteSpace(conn.Source))
                throw new Exception("AddActive: connection source is empty");
            _active.TryAdd(conn.ConnectionId, (conn.Source, conn.Owner, DateTime.Now));
            IssuedConnectionActiv = _active.Count;
        }
    }
    /// <summary>
    /// A missing id is logged only when the register is non-empty; the metric is refreshed in every
    /// case.
    /// </summary>
    protected void RemoveActive(ConnectionResult connResult, string source)
    {
        lock (_activeLock)
        {
            if (_active.Count > 0)
            {
                if (_active.TryGetValue(connResult.ConnectionId, out (string source, string owner, DateTime when) execConn))
                {
                    _active.Remove(connResult.ConnectionId);
                }
                else
                {
                    CommonData.LogInfo(_logger, $"ACTIVE.REMOVE NOT FOUND {connResult.Source} (remover {source})");
                }
            }
            IssuedConnectionActiv = _active.Count;
        }
    }
    #endregion

    #region healch check

    /// <summary>
    /// Monitoring indicators
    /// </summary>
    protected PgHealthMonitor? _pgHealthMonitor;
    public PgHealthReport? PgHealthReport;

    /// <summary>
    /// Timer callback declared async void; the report is stored before subscribers are notified.
    /// </summary>
    protected async void GetPgHealth(object state)
    {
        if (_pgHealthMonitor != null)
        {
            PgHealthReport = await _pgHealthMonitor.CollectMetrics();
            if (PgHealthReport != null)
            {
                PgHealthNotify?.Invoke(PgHealthReport, EventArgs.Empty);
            }
        }
    }


    /// <summary>
    /// One-time managers never create a health monitor and get an empty list.
    /// </summary>
    public async Task<List<PgHealthReport>> GetPgHealthMetrics()
    {
        if (_pgHealthMonitor != null)
            return await _pgHealthMonitor.GetHealthMetrics();
        return new List<PgHealthReport>();
    }
    #endregion

    #region Вспомогательные методы

    /// <summary>
    /// Reads new bounds and applies them to the regulator. A lower maximum takes effect
    /// immediately; a higher one only on the fifth higher reading since the last change, or at once
    /// on reconnect. When a bound changed and the regulator's value differs from _poolSize, the
    /// pool is resized to that value.
    /// </summary>
    private void RecalcPoolRange(bool onReconnect = false)
    {
        var newMin = GetMinPoolSize();
        var newMax = GetMaxPoolSize();
        bool minChanged = false;

        // The minimum must stay below the maximum: newMin 10 with newMax 8 becomes 7.
        if (newMin >= newMax)
            newMin = newMax - 1;
        if (newMin != _minPoolSize)
        {
            minChanged = true;
            _minPoolSize = newMin;
            _poolSizeRegulator.SetNewMinValue(_minPoolSize);
        }


        if (newMax < _maxPoolSize)
        {
            minChanged = true;
            _stableRise = 0;
            _maxPoolSize = newMax;
            _poolSizeRegulator.SetNewMaxValue(_maxPoolSize);
        }
        else if (newMax > _maxPoolSize)
        {
            // With the statistics timer every 35 seconds, a rise normally waits about five runs
            // before being applied.
            if (onReconnect || ++_stableRise > 4)
            {
                minChanged = true;
                _stableRise = 0;
                _maxPoolSize = newMax;
                _poolSizeRegulator.SetNewMaxValue(_maxPoolSize);
            }
        }

        ConnectionManagerMetrcs.SetConnectionTotal(GetType().Name, _maxPoolSize);


        // ResizePool clamps the regulator's value into the new range before the tickets or pool
        // are changed.
        if (minChanged && _poolSizeRegulator.Value != _poolSize)
            ResizePool(_poolSizeRegulator.Value);

    }

    protected bool GetDBName()
    {
        try
        {
            lock (_connectionLocker)
            {
                const string query = "SELECT current_database()";
                using (var command = new NpgsqlCommand(query, _connection))
                {
                    // A short timeout makes this probe fail quickly on a hung server, and that
                    // failure counts as a disconnect.
                    command.CommandTimeout = 5;
                    command.Connection = _connection;
                    var scalar = command.ExecuteScalar();
                    _stat.DBName = Convert.ToString(scalar) ?? "";
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            _logger?.LogWarning("Не удалось получить наименование БД: " + e.Message);
            Disconnect(e);
        }
        return false;
    }

    /// <summary>
    /// On failure the fallback of 100 is set but MaxConnectionsNumberReceived stays false, so
    /// GetStatistics asks again next time.
    /// </summary>
    protected void GetMaxConnectionsParameter()
    {
        var scalar = new object();

        try
        {
            lock (_connectionLocker)
            {
                using (var command = new NpgsqlCommand("SHOW max_connections", _connection))
                {
                    scalar = command.ExecuteScalar();
                    _stat.MaxConnectionsNumber = CommonFunc.DBInt(scalar, 0);
                    _stat.MaxConnectionsNumberReceived = true;
                }
            }
        }
        catch (Exception e)
        {
            Disconnect(e);
            _logger?.LogError("Не удалось получить максимальное количество подключений к БД: " + e.Message);
            _stat.MaxConnectionsNumber = 100;
        }
    }

    /// <summary>
    /// Gets the application name from the connection's connection string.
    /// </summary>
    /// <param name="connection">The connection to get the application name from.</param>
    /// <returns>The application name, or an empty string if not found.</returns>
    public static string GetApplicationName(NpgsqlConnection connection)
    {
        // A connection without a connection string yields an empty name instead of parsing an
        // empty builder.
        if (string.IsNullOrEmpty(connection.ConnectionString))
            return string.Empty;

        var builder = new NpgsqlConnectionStringBuilder(connection.ConnectionString);
        return builder.ApplicationName ?? "";
    }

    /// <summary>
    /// Only a name ending in ".dd.MM.yy_HH.mm" matches. The two-digit year is read as 20yy, and an
    /// impossible date such as ".31.02.25_10.10" makes the DateTime constructor throw, which yields
    /// null.
    /// </summary>
    public static DateTime? ExtractDateFromAppName(NpgsqlConnection connection)
    {
        string appName = GetApplicationName(connection);

        // Паттерн: "GARVANEX.Monitor.122120.26.08.25_10.10"
        // Нам нужно извлечь "26.08.25_10.10"
        string pattern = @"\.(\d{2})\.(\d{2})\.(\d{2})_(\d{2})\.(\d{2})$";
        var match = Regex.Match(appName, pattern);

        if (match.Success)
        {
            int day = int.Parse(match.Groups[1].Value);     // 26
            int month = int.Parse(match.Groups[2].Value);   // 08
            int year = 2000 + int.Parse(match.Groups[3].Value); // 25 + 2000 = 2025
            int hour = int.Parse(match.Groups[4].Value);    // 10
            int minute = int.Parse(match.Groups[5].Value);  // 10

            try
            {
                return new DateTime(year, month, day, hour, minute, 0);
            }
            catch
            {
            }
        }

        return null;
    }

    /// <summary>
    /// Terminates server backends left over from earlier runs of this client on this host. Backends
    /// are grouped by application name, and each group whose name carries a start time earlier than
    /// this process's start is ended pid by pid.
    /// </summary>
    protected void GetLostConnections()
    {
        // This process's start is the date in its own application name, or construction time when
        // the name has none.
        var startTime = ExtractDateFromAppName(_connection) ?? MyStart;
        var hostName = CommonData.Hostname.Split('.')[0];
        var query = $@"WITH current_stats AS (
                                SELECT 
                                    datname, 
                                    application_name,		
                                    COUNT(*) as connections,       
                                    array_agg(DISTINCT pid) as pids
                                FROM pg_stat_activity    
                                WHERE state IS NOT NULL
                                GROUP BY datname, application_name
                            )
                            SELECT 
                                datname as dbName,
                                COALESCE(application_name, 'unknown') as application, 	
                                connections, 
                                pids,
                                -- Извлекаем дату и время
                                TO_TIMESTAMP((regexp_matches(application_name, '\.(\d{{2}}\.\d{{2}}\.\d{{2}})_(\d{{2}}\.\d{{2}})$'))[1] 
                                    || '_' || 
                                    (regexp_matches(application_name, '\.(\d{{2}}\.\d{{2}}\.\d{{2}})_(\d{{2}}\.\d{{2}})$'))[2],
                                    'DD.MM.YY_HH24.MI'
                                )::timestamp as app_start_timestamp FROM current_stats 
                            WHERE application_name ILIKE @appPattern
                            ORDER BY dbname, connections DESC;";

        using (var com = new NpgsqlCommand(query, _connection))
        {
            // Example: client "monitor" on host "srv1.local" matches names like "monitor%srv1%".
            com.Parameters.AddWithValue("appPattern", $"{_client}%{hostName}%");
            var dsr = new DataSet();
            var adapter = new NpgsqlDataAdapter(com);
            adapter.Fill(dsr);
            var rows = CommonFunc.ConvertFromDataSet(dsr);
            if (rows != null && rows.Count > 0)
            {
                foreach (var row in rows)
                {
                    var pids = CommonFunc.DBIntArray(row[3]);
                    if (pids != null && pids.Count() > 0)
                    {
                        var startCurr = CommonFunc.DBDate(row[4]);
                        // Groups whose start timestamp cannot be read are left alone, as is any
                        // group started at or after this process.
                        if (startCurr != null && startCurr < startTime)
                        {
                            var logText = $"GetLostConnections: Удаление postgresql-процесса прошлого запуска: БД {CommonFunc.DBString(row[0])} Клиент {CommonFunc.DBString(row[1])} Старт {startCurr.Value.ToString("dd:MM:yy HH:mm")}";
                            foreach (var pid in pids)
                            {
                                // One pg_terminate_backend call per pid; a failure is logged and
                                // the loop moves on to the next pid.
                                query = $"SELECT pg_terminate_backend({pid})";
                                using (var com2 = new NpgsqlCommand(query, _connection))
                                {
                                    try
                                    {
                                        com2.ExecuteNonQuery();
                                        CommonData.LogWarning(_logger, $"{logText} pid {pid}");
                                    }
                                    catch (Exception e)
                                    {
                                        CommonData.LogError(_logger, $"GetLostConnections: не удалось закрыть зависший postgresql-процесс {pid} на машине {_connection.Host}: {e.Message}");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
                CommonData.LogInfo(_logger, "GetLostConnections: postgresql-процессы прошлого запуска не найдены");
        }
    }


    /// <summary>
    /// Fills the ConnectionStats counters from a single row of pg_stat_activity counts. On any
    /// error the counters keep their previous values and only a warning is logged.
    /// </summary>
    protected void GetConnectionsNumber()
    {
        try
        {
            var hostName = CommonData.Hostname.Split('.')[0];

            var query = @"SELECT  COUNT(*) FILTER (
                                        WHERE datname = current_database() 
                                        AND application_name ILIKE '%csc%monitor%'
                                    ) as monitor_connections,
                                    COUNT(*) FILTER (
                                        WHERE datname = current_database() 
                                        AND application_name ILIKE '%csc%console%'
                                    ) as console_connections,   
                                    COUNT(*) FILTER (
                                        WHERE datname = current_database() 
                                        AND application_name ILIKE ('%csc%monitor%' || @host || '%')
                                    ) as my_monitor_connections,
                                    COUNT(*) FILTER (
                                        WHERE datname = current_database() 
                                        AND application_name ILIKE ('%csc%console%' || @host || '%')
                                    ) as my_console_connections,   
                                    COUNT(*) FILTER (
                                        WHERE datname = current_database() 
                                        AND application_name NOT ILIKE '%csc%monitor%' AND 
										    application_name NOT ILIKE '%csc%console%' 
                                    ) as other_app_my_db_connections,
                                        
                                    COUNT(*) FILTER (
                                        WHERE datname != current_database()
                                    ) as connections_to_other_dbs,
                                        
                                    COUNT(*) as total_connections
    
                                FROM pg_stat_activity 
                                WHERE state IS NOT NULL;";

            //Подходят только процессы, для которых реально открыты подключения к базам (state IS NOT NULL)

            var dsr = new DataSet();
            lock (_connectionLocker)
            {
                using (var command = new NpgsqlCommand(query, _connection))
                {
                    command.Parameters.AddWithValue("host", hostName);
                    var adapter = new NpgsqlDataAdapter(command);
                    adapter.Fill(dsr);
                }
            }
            var listRow = CommonFunc.ConvertFromDataSet(dsr);
            if (listRow != null && listRow.Count > 0)
            {
                var row = listRow[0];
                _stat.MonitorActiveConnections = CommonFunc.DBInt(row[0], 0);
                _stat.ConsoleActiveConnections = CommonFunc.DBInt(row[1], 0);
                _stat.MyMonitorActiveConnections = CommonFunc.DBInt(row[2], 0);
                _stat.MyConsoleActiveConnections = CommonFunc.DBInt(row[3], 0);
                _stat.OtherMyDBConnections = CommonFunc.DBInt(row[4], 0);
                _stat.OtherDBConnections = CommonFunc.DBInt(row[5], 0);
                _stat.TotalActiveConnections = CommonFunc.DBInt(row[6], 0);
                // Which per-host count counts as ours is chosen from _client; any other client
                // gets 0.
                _stat.MyActiveConnections =
                    _client.Contains("monitor", StringComparison.InvariantCultureIgnoreCase) ? _stat.MyMonitorActiveConnections :
                    _client.Contains("console", StringComparison.InvariantCultureIgnoreCase) ? _stat.MyConsoleActiveConnections : 0;
                _logger?.LogInformation(">>>>>  " + _connectInfo);
                _logger?.LogInformation(">>>>>  " + _ticketsInfo);
                // Updated only when a row was actually read.
                _lastGetConnectionsNumberTime = DateTime.Now;
            }
        }
        catch (Exception e)
        {
            _logger?.LogWarning($"Не удалось получить информацию о подключениях: {e.Message.FewerLines(300, 5)} oneTime {_onetime}");
        }

    }

    /// <summary>
    /// Idempotent while lost. Only the first failure after a connected state logs and raises
    /// DisconnectNotify.
    /// </summary>
    protected void Disconnect(Exception error)
    {
        if (_dbConnectionLost) return;

        _dbConnectionLost = true;
        _logger?.LogError($"БД недоступна: {error.Message}");


        DisconnectNotify?.Invoke(this, new DbDisconnectedEventArgs
        {
            Timestamp = DateTime.UtcNow,
            Error = error,
            ErrorMessage = error.Message
        });
    }

    /// <summary>
    /// Does nothing for one-time managers or when no loss is recorded. It replaces the control
    /// connection under _connectionLocker, and if that opens it clears the lost flag, refreshes
    /// stats, recalculates bounds with the rise delay skipped, restarts the pool at 70% of the
    /// maximum and builds a fresh regulator.
    /// </summary>
    protected void Reconnect(bool restored = true)
    {
        if (_onetime) return;

        if (!_dbConnectionLost) return;
        bool result = true;
        lock (_connectionLocker)
        {
            // Since the method returned above unless a loss is recorded, any existing connection
            // is replaced here whatever restored says.
            if (restored || _dbConnectionLost)
            {
                if (_connection != null)
                {
                    try
                    {
                        // The handler is detached before Close so that closing does not re-enter
                        // Disconnect through OnStateChange.
                        _connection.StateChange -= OnStateChange;
                        _connection.Close();
                        _connection.Dispose();
                        _connection = null;
                    }
                    catch { }
                }
            }

            if (_connection == null)
            {
                try
                {
                    _connection = new NpgsqlConnection(_connectionString);
                    _connection.Open();
                    _connection.StateChange += OnStateChange;
                }
                catch
                {
                    result = false;
                }
            }
        }
        // Also true when no connection existed to replace and the new one opened.
        if (result)
        {
            _logger?.LogInformation("ConnectionManager.OnReconnect: Подключение к БД восстановлено");
            ReconnectNotify?.Invoke(this, EventArgs.Empty);
            _dbConnectionLost = false;
            try
            {
                GetStats();
                RecalcPoolRange(onReconnect: true);
                // Example: a maximum of 40 with minimum 5 restarts at Max(5, floor(28)) = 28.
                int start = Math.Max(_minPoolSize, (int)Math.Floor(_maxPoolSize * 0.7));
                if (start != _poolSize)
                {
                    ResizePool(start);
                }

                // The new regulator starts from the resized pool and the current bounds. Counts
                // stepped into the old one do not carry over, while the notify handlers pick up
                // the new one through the field.
                _poolSizeRegulator = new SuccessRegulator("ConnectionManagerRegulator",
                         _poolSize, _minPoolSize, _maxPoolSize, _loggerFactory);
            }
            catch { }
        }
    }
    /// <summary>
    /// Регистрация успешного открытия подключения
    /// </summary>
    protected void RegisterSuccess(object sender, EventArgs eargs)
    {
        // Each successful open steps the regulator upward under regLock.
        lock (regLock)
        {
            successCount++;
            _poolSizeRegulator.GetNext(true);
        }
    }
    /// <summary>
    /// Регистрация не успешного открытия подключения
    /// </summary>
    protected void RegisterError(object sender, EventArgs eargs)
    {
        lock (regLock)
        {
            errorCount++;
            _poolSizeRegulator.GetNext(false);
        }

    }
    /// <summary>
    /// Each call arms a single 30-second window; OnRegulatorTimer re-arms it at the end of every
    /// run.
    /// </summary>
    protected void SetRegulatorTimer()
    {
        lock (regLock)
        {
            _poolRegulate = true;
            //Если истек интервал времени, в котором собираются статистика о событиях
            RegulatorTimer.SetTimer(30000, OnRegulatorTimer, false);
        }
    }
    /// <summary>
    /// Запускается таймером, с заданной периодичностью
    /// </summary>
    protected void OnRegulatorTimer()
    {
        // Windows with no events are skipped entirely. Otherwise the last 100 windows are kept,
        // errors are accumulated while they are not outnumbered by successes, and RegulateMethod
        // is started. Example: (0,80), (10,70), (5,60) give totals 80, 150 and 210, which fires
        // TooManyClientNotify and resets to 0; a window like (50,20) resets the total at once.
        lock (regLock)
        {
            if (successCount > 0 || errorCount > 0)
            {
                Report.Add((successCount, errorCount));
                //обрезаем если объем дневной истории стал больше заданного
                if (Report.Count > 100)
                    Report.RemoveAt(0);
                if (successCount > errorCount)
                {
                    totalErrorCount = 0;
                }
                else
                {
                    totalErrorCount += (ulong)errorCount;
                }
                if (totalErrorCount > 200)
                {
                    TooManyClientNotify?.Invoke(errorCount, EventArgs.Empty);
                    totalErrorCount = 0;
                }
                successCount = 0;
                errorCount = 0;
                _ = RegulateMethod();
            }
            SetRegulatorTimer();
        }
    }
    #endregion

    public virtual void Dispose()
    {
        // A second call returns here, so timers and the connection are released only once.
        if (IsDisposed) return;

        try
        {
            if (_connection != null)
            {
                if (!_onetime)
                {
                    // Detached before Close so that disposing does not raise DisconnectNotify;
                    // one-time managers never attached it.
                    _connection.StateChange -= OnStateChange;
                }
                _connection.Close();
                _connection.Dispose();
            }
            _logger?.LogInfo("ConnectionManager.disposed");
        }
        catch (Exception ex)
        {
            _logger?.LogError("ConnectionManager.dispose error: " + ex.Message);
        }

        _connection = null;
        _stateTimer?.Dispose();
        _statsTimer?.Dispose();
        _estimateTimer?.Dispose();
        _pgHealthTimer?.Dispose();
        _overdueTimer?.Dispose();
        // Stops the pending regulator window so OnRegulatorTimer cannot run after disposal.
        RegulatorTimer?.Stop("");
        IsDisposed = true;
    }
}
