/*
 * Acts as the single shared hub of the console service: it owns the database engine, the license
 * state, the per-user work areas, the metric timers and a large set of events that pages and
 * services subscribe to. The constructor runs the whole startup in a fixed order: it wires the
 * database and aggregators, creates the console session and host list, calls DBConnect (which
 * reaches DBStartConnect only when the schema is current or its errors are ignored), and then
 * starts the uptime, metrics, SVG and refresh timers. DBStartConnect loads signed console
 * settings, builds the license manager and starts the product-reading and maintenance timers.
 * Database notifications pass through OnDBNotify into aggregators, which feed batches back into
 * NotifyPlease; NotifyPlease turns each INTERNAL_EVENT into one public event. User areas are
 * guarded by areaLocker, and LicensedHosts by licenseLocker.
 */
using VersionInfo = Welletec.GARVANEX.Common.VersionInfo;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data.DBUpdate;
using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.Guardant;
using Welletec.GARVANEX.PGSQL;
using Grpc.Core;
using Npgsql;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Threading.Channels;
using Microsoft.AspNetCore.Components.Forms;
using System.Net;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.REGULATOR;
using Microsoft.AspNetCore.Components;
using System.Collections.ObjectModel;
using Welletec.GARVANEX.Common.Crypt;
using Welletec.GARVANEX.Common.Licenses;
using Welletec.MSILogParser;
using Welletec.GARVANEX.WinRepo.Settings;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Implements IHostMonitoring by forwarding each member to the private _mainHostList and
    /// re-raising its events. Everything in the shared state below is created or started from the
    /// constructor, so members assume construction has finished.
    /// </summary>
    public class WorkSpace : IDisposable, IHostMonitoring
    {
        /// <summary>
        /// Created from the injected factory in the constructor; stays null if the factory is null,
        /// and calls use ?. or CommonData helpers that accept it.
        /// </summary>
        private readonly ILogger logger = null!;
        public ILogger PerfomanceLogger = null!;

        /// <summary>
        /// Loads event-tracing settings in DBStartConnect, reloads them on
        /// LOG_EVENT_TRACING_UPDATE, and writes every entry that Log receives.
        /// </summary>
        public LogEvents EventManager = new();

        /// <summary>
        /// Collects startup problems for display, such as a database time zone that could not be
        /// aligned with the server's.
        /// </summary>
        public List<Significant> Significants = [];

        /// <summary>
        /// Both metric objects are filled in place by the metric clients and passed as the sender
        /// of MetricsNotify and SVGNotify, so subscribers read the same instances.
        /// </summary>
        public MemoryMetrics MemoryMetrics = new();
        public CPUMetrics CpuMetrics = new();

        public ILoggerFactory loggerFactory { get; private set; }


        public bool IsProduction => CommonData.Production;
        public bool IsDevelopment => CommonData.Development;
        public bool IsStaging => CommonData.Staging;
        public bool NoProduction => !CommonData.Production;

        public bool IsUnix { get; } = OperatingSystem.IsLinux();


        /// <summary>
        /// Включить переход в Console
        /// </summary>
        public string EmergencyUser { get; set; }
        /// <summary>
        /// Set by Emergency and cleared by StopEmergency; EmergencyUser holds the name of the user
        /// who started the restart.
        /// </summary>
        public bool EmergencyActivated { get; set; } = false;
        /// <summary>
        /// Recreated on every Emergency call; it repeats every 2000 ms and re-raises
        /// EmergencyNotify until StopEmergency stops it.
        /// </summary>
        private SimpleTimer EmergencyTimer;



        /// <summary>
        /// Supplies dbEnabled, ConnectParams and the engine, and raises the disconnect and
        /// reconnect events handled by OnDisconnect and OnReconnect.
        /// </summary>
        public DBE _dbe = null!;
        /// <summary>
        /// Taken from _dbe in the constructor; the constructor throws unless that engine is a
        /// ConsolePGSQLEngine, so later code treats it as non-null.
        /// </summary>
        public ConsolePGSQLEngine PgEngine { get; private set; }
        /// <summary>
        /// The WorkArea of the service's own "console_area" user, created in DBStartConnect. Its
        /// ConsoleSettings are the source of multi_session_enabled and the license parameters, and
        /// AddUserArea and OnSettingsUpdated read it through this field.
        /// </summary>
        public WorkArea area;

        /// <summary>
        /// Setting true restarts MetricsTimer at 60000 ms and reads once at once; false stops it.
        /// ReadMemoryMetricsOnOffNotify fires on every set, even when the value is unchanged.
        /// MetricsTimer is assigned in the constructor, so the setter needs construction to be
        /// done.
        /// </summary>
        public bool ReadMemoryMetrics
        {
            get
            {
                return readMemoryMetrics;
            }
            set
            {
                readMemoryMetrics = value;
                if (readMemoryMetrics == true)
                {
                    // GetMetrics refreshes both MemoryMetrics and CpuMetrics, so switching this
                    // off also stops the CPU figures that arrive through MetricsNotify.
                    MetricsTimer.SetTimer(60000, GetMetrics, true);
                    GetMetrics();
                }
                else
                {
                    MetricsTimer.Stop();
                }
                ReadMemoryMetricsOnOffNotify?.Invoke(this, EventArgs.Empty);
            }
        }
        private bool readMemoryMetrics = true;
        /// <summary>
        /// Toggles the client's Method between 0 and 1; any value other than 0 becomes 0.
        /// </summary>
        public void ChangeMemoryMetricsMethod()
        {
            memoryMetricsClient.Method = memoryMetricsClient.Method == 0 ? 1 : 0;
        }

        /// <summary>
        /// Same pattern as ReadMemoryMetrics, but for SvgTimer at 600000 ms (10 minutes) calling
        /// GetSVG, with ReadCPUMetricsOnOffNotify raised on every set.
        /// </summary>
        public bool ReadCPUMetrics
        {
            get
            {
                return readCPUMetrics;
            }
            set
            {
                readCPUMetrics = value;
                if (readCPUMetrics == true)
                {
                    SvgTimer.SetTimer(600000, GetSVG, true);
                    GetSVG();
                }
                else
                {
                    SvgTimer.Stop();
                }
                ReadCPUMetricsOnOffNotify?.Invoke(this, EventArgs.Empty);
            }
        }
        private bool readCPUMetrics = true;

        public Checker LittleChecker { get; set; }
        public VersionInfo AppVersion { get; private set; }
        public string MyDNSName { get; set; }

        private double ChekupConnectMSecInterval = 60000;

        /// <summary>
        /// Created in the constructor as the authorized "console_area" session and passed to
        /// AddUserArea in DBStartConnect to build the console's own area.
        /// </summary>
        public SessionData ConsoleSession { get; set; }



        public DateTime StartTime { get; set; } = DateTime.Now;
        
        public List<string> Errors = [];
        /// <summary>
        /// Incremented only by SetError, which the constructor hooks to CommonData.ErrorNotify;
        /// read through ErrorsCount.
        /// </summary>
        private int errorsCount = 0;
        /// <summary>
        /// Filled by Log on the Start event before the new entry is written, so it holds the last
        /// entry from the previous run.
        /// </summary>
        public LogDataModel LastEvent = null;


        /// <summary>
        /// Replaced by a new instance on every UpdateLicenseManager call, so callers should read
        /// the field each time instead of keeping a reference.
        /// </summary>
        public Guardant.LicensesGARVANEX LicenseGARVANEXManager = new();
        /// <summary>
        /// Armed first by SetLicenseTimer as a single wait until 23:59, then by StartLicenseTimer
        /// as a daily repeat calling OnLicenseTimer.
        /// </summary>
        private SimpleTimer LicenseTimer = new("LicenseTimer");

        /// <summary>
        /// Replaced in DBStartConnect by a timer that calls RunDBPrecaution.
        /// </summary>
        private SimpleTimer DBPrecautionTimer = new("DBPrecautionTimer");
        public SimpleTimer UpTimer = null;
        public SimpleTimer MetricsTimer = null;
        public SimpleTimer SvgTimer = null;
        public SimpleTimer ProcessTimer = null;

        /// <summary>
        /// Host ids that hold a license while the manager is limited; all reads and writes of the
        /// set take licenseLocker. When the manager is Unlimited the set is cleared and left empty.
        /// </summary>
        public HashSet<int> LicensedHosts { get; private set; } = [];

        /// <summary>
        /// Used wherever FeatureNumbers is null, including after ResetExtendedLicenseSettings
        /// clears it.
        /// </summary>
        private LicenseFeatureNumbers DefaultFeatureNumbers = new(742);
        /// <summary>
        /// Null means the defaults apply. It is set from the signed license_feature_number setting
        /// in DBStartConnect, or replaced by a copy in UpdateLicenseManager.
        /// </summary>
        public LicenseFeatureNumbers FeatureNumbers { get; set; } = null;

        public WelletecGARVANEXProcessInfo WelletecGARVANEXMemory { get; set; } = new();

        public SshConnections SshConnect { get; set; } = new();
        //Таймер для запуска обновленлия виджета 
        private SimpleTimer RefreshTimer = new("WorkSpace.RefreshTimer");
        /// <summary>
        /// Re-read from the console area in DBStartConnect, AddUserArea and OnSettingsUpdated.
        /// While false, a user opening a new session causes SessionClosedNotify for that user's
        /// other sessions.
        /// </summary>
        public bool MultiSessionEnabled { get; set; } = false;
        public HostsDiagramData HostDiagram { get; set; }
        /// <summary>
        /// Есть ли соединения с БД по причине нехватки билетов       
        /// </summary>
        public bool ConnectionsShortage { get; set; }

        /// <summary>
        /// Only the entries whose flag is true are kept from NetworkFunctions.CheckDNS in the
        /// constructor.
        /// </summary>
        public List<(string, bool)> DNSErrors = [];

        /// <summary>
        /// Replaced as a whole by each completed ReadAllProducts.
        /// </summary>
        public List<ProductTreeItem> AllProducts { get; set; } = [];


        /// <summary>
        /// True while ReadAllProducts is reading; it is set and cleared under _readLocker, and a
        /// call that finds it set reschedules itself instead of reading.
        /// </summary>
        public bool UpdateInstalledProcessing { get; set; } = false;

        /// <summary>
        /// NeedMigration comes from the database in DBStartConnect and from StartMigration's
        /// result. MigrationProcessing and CancelMigrationProcessing mark running background work,
        /// and each change is followed by RefreshNotify.
        /// </summary>
        public bool NeedMigration { get; set; }
        public bool MigrationProcessing { get; set; }
        public bool CancelMigrationProcessing { get; set; }

        public string MigrationError { get; set; } = "";

        public bool DeleteOldDataProcessing { get; set; }

        /// <summary>
        /// Created with an initial count of 1, so at most one holder at a time.
        /// </summary>
        public SemaphoreSlim DeleteOldDataSemaphore = new(1);
        public System.Threading.Timer DeleteOldDataTimer;

        private SimpleTimer DisconnectTimer = new("DisconnectTimer");
        private SimpleTimer ConnectTimer = new("ConnectTimer");

        public event EventHandler MonitorStatusChangedNotify;

        public bool DBStartConnected { get; set; } = false;
        /// <summary>
        /// Backing field for DBNeedUpdate; DBConnect resets it on each call and sets it from the
        /// structure check.
        /// </summary>
        private bool dbNeedUpdate = false;
        /// <summary>
        /// When true, DBConnect goes on to DBStartConnect even though the structure update failed.
        /// </summary>
        public bool ignoreDBUpdateErrors = false;

        /// <summary>
        /// True only while RestartMonitor is running.
        /// </summary>
        public bool MonitorRestartProcessed { get; set; } = false;
        /// <summary>
        /// Taken from Program.MonitorHost in the constructor, or "localhost" when that is null.
        /// </summary>
        public string MonitorHost { get; private set; } = "";
        /// <summary>
        /// Flipped by OnDisconnect and OnReconnect so that each transition raises its public event
        /// once, however often the engine reports it.
        /// </summary>
        public bool Disconnected { get; set; } = false;


        /// <summary>
        /// Guards UpdateInstalledProcessing and _readAllProductsDate together, so the check and the
        /// set in ReadAllProducts happen as one step.
        /// </summary>
        private object _readLocker = new();
        /// <summary>
        /// Starts at MinValue, so the first non-forced ReadAllProducts always counts as older than
        /// five minutes and proceeds.
        /// </summary>
        private DateTime _readAllProductsDate = DateTime.MinValue;
        public JobMonitor JobMonitor {  get; set; } = null;

        /// <summary>
        /// Created in the constructor before SubscribeToHostBaseListEvents; the IHostMonitoring
        /// members either null-check it or assume it exists.
        /// </summary>
        private HostBaseList _mainHostList;

        private EventHandler _taskResultAgregatorHandler;
        private EventHandler _hostStateAgregatorHandler;
        private EventHandler _hostInsertAgregatorHandler;
        /// <summary>
        /// Each aggregator collects integer tuples parsed by OnDBNotify and passes them in batches
        /// to the handlers built in CreateAgregators.
        /// </summary>
        private Aggregator<(int, int, int)> _taskResultAgregator;
        private Aggregator<(int, int)> _hostStateAgregator;
        private Aggregator<(int, int)> _hostInsertAgregator;

        // здесь хранятся рабочие области пользователей
        private ConcurrentDictionary<string, WorkArea> UserAreas = new ConcurrentDictionary<string, WorkArea>();
        /// <summary>
        /// "???" until GetCurrentUser resolves the OS account; that call is started from the
        /// constructor without waiting.
        /// </summary>
        public string CurrentUser { get; private set; } = "";
        public string CurrentUserInfo { get; private set; } = "";


        /// <summary>
        /// areaLocker serializes changes to UserAreas and their session lists. licenseLocker guards
        /// LicensedHosts. Both are entered again by code that already holds them, which Monitor
        /// allows.
        /// </summary>
        public object areaLocker = new object();
        public object licenseLocker = new object();

        /// <summary>
        /// Returns (true, "") after the full setup, or (false, message) when the database is
        /// disabled, ConnectParams is null, or any step throws. The message names the last value of
        /// step. The setup after the connection attempt also runs when no connection was obtained;
        /// only the blocks that test cRes are skipped.
        /// </summary>
        public (bool, string) DBStartConnect()
        {
            string step = "DBStartConnect.start";
            try
            {
                if (_dbe.dbEnabled && _dbe.ConnectParams != null)
                {
                    step = "PgEngine.ConnectionManager.TooFewTicketsNotify";
                    // Each call adds another anonymous handler, so a second DBStartConnect (from
                    // DBConnect with force) makes later notices run the handler twice. Only a
                    // boolean sender is applied to ConnectionsShortage and passed on through
                    // UptimeNotify.
                    PgEngine.ConnectionManager.TooFewTicketsNotify += delegate (object sender, EventArgs eargs)
                    {
                        if ((sender != null) && (sender is bool))
                        {
                            bool yeah = (bool)sender;
                            ConnectionsShortage = yeah;
                            UptimeNotify?.Invoke(sender, eargs);
                        }
                    };
                    step = "GetConnection";
                    var cRes = PgEngine.OpenConnectionInsistently("DBStartConnect", "dbe", 30, 30);
                    // The result is disposed at the end of the block, so every use of
                    // cRes.Connection below must happen inside it.
                    using (cRes)
                    {
                        if (cRes.IsSuccess && cRes.Connection != null)
                        { 
                            step = "update version";
                            // The running version is written before the migration check, so
                            // NeedMigration is evaluated against a database that already records
                            // this version.
                            PgEngine.UpdateCurrentVersion(AppVersion, cRes.Connection);

                            step = "GetNeedMigration";
                            NeedMigration = PgEngine.NeedMigration(cRes.Connection);
                            if (NeedMigration)
                            {
                                step = "StartMigration";
                                CommonData.LogWarning(logger, "NeedMigration true. Необходима миграция данных.");
                                // StartMigration only starts a background task, so startup
                                // continues while the migration runs and the UI follows
                                // MigrationProcessing.
                                StartMigration();
                            }
                            else
                            {
                                CommonData.LogWarning(logger, "NeedMigration false. Нет необходимости в миграции данных.");
                            }
                            step = "UpdateDBTimezone";
                            // On failure both an explanation and any detail text returned in dbtz
                            // are added to Significants; startup continues.
                            if (!PgEngine.UpdateDBTimezone(_dbe.ConnectParams.Database, out var dbtz, cRes))
                            {
                                Significants.Add(new Significant(InfoLevel.Error, $"Не удается установить время БД. Время в БД отличается от времени на сервере."));
                                if (!String.IsNullOrEmpty(dbtz))
                                {
                                    Significants.Add(new Significant(InfoLevel.Error, dbtz));
                                }
                            }
                        }
                        else
                        {
                            CommonData.LogError(logger, "!!!Не выполнен метод NeedMigration!!! Данные могут быть неактуальны.");
                        }

                        // Repeats the success test because the settings, parameter and cleanup
                        // steps need the same open connection.
                        if (cRes.IsSuccess && cRes.Connection != null)
                        {
                            step = "GetEventsSettings";
                            EventManager.GetEventsSettings(PgEngine, cRes.Connection);
                            // Settings are read first and then saved back with the flag set, so
                            // the stored settings reflect what was loaded.
                            EventManager.SaveEventsSettings(PgEngine, cRes.Connection, true);

                            ConsoleSettings.DeleteParam("parallel_installed_products", PgEngine, cRes.Connection);

                            step = "AddRequiredParams";
                            ConsoleSettings.AddRequiredParams(PgEngine, cRes.Connection);

                            step = "DeleteDouble";
                            PgEngine.DeleteDoubleHosts(cRes.Connection);
                            PgEngine.DeleteLabeledRepository(cRes.Connection);
                        }


                        // From here on, database notifications reach OnDBNotify, which needs the
                        // aggregators created earlier in the constructor.
                        PgEngine.DBNotify += OnDBNotify;

                        step = "UserAreas";
                        // Clearing the dictionary makes AddUserArea build a fresh console area
                        // instead of reusing an area from an earlier connection.
                        UserAreas?.Clear();
                        step = "AddUserArea";
                        area = AddUserArea(ConsoleSession, true);

                        area.SettingsUpdatedNotify += OnSettingsUpdated;

                        step = "Get multi_session_enabled";
                        MultiSessionEnabled = area?.ConsoleSettings?.GetBoolParameter("multi_session_enabled") ?? false;

                        //считывание данных для  GC Compatibility
                        step = "Get license_manager";
                        // Passed to UpdateLicenseManager as the license server address; an empty
                        // string when the setting is missing.
                        string gccManager = area?.ConsoleSettings?.GetStringParameter("license_manager") ?? "";
                        step = "get license_settings_password";
                        TemporaryPassword password = null;
                        ConsoleParam parLicensePassword = area?.ConsoleSettings?.GetParameter("license_settings_password");
                        if (parLicensePassword != null)
                        {
                            step = "get license_settings_password datasign";
                            DataSign sLicensePassword = DataSign.Get(PgEngine, "console_settings", "license_settings_password", parLicensePassword.Id);
                            // The stored password is used only if a valid signature exists and the
                            // stored text equals the signed value. Every failure path below
                            // removes the row from console_settings, so a rejected password is not
                            // tried again on the next start.
                            if (sLicensePassword != null && sLicensePassword.SignValid && parLicensePassword.ValueObject is string encPassword && encPassword.Equals(sLicensePassword.FldValue))
                            {
                                var dp = SimpleCrypt.Decrypt(encPassword, "license_settings_password (workSpace.DBStartConnect)", false);
                                if (dp.Item1)
                                {
                                    // A password that decrypts but whose TemporaryPassword is not
                                    // Valid is logged, set back to null and deleted, just like one
                                    // that fails to decrypt.
                                    password = new TemporaryPassword(dp.Item2, "");
                                    if (password.Valid)
                                    {
                                        CommonData.LogWarning(logger, "Применен пароль" + (password.Temporary ? "(временный)" : "") + " для настройки сервера лицензий");
                                    }
                                    else
                                    {
                                        CommonData.LogErrorPlus(logger, password.NoValidMessage);
                                        password = null;
                                        PgEngine.ExecuteSQL("DELETE FROM console_settings WHERE parameter = 'license_settings_password';", cRes.Connection);
                                    }
                                }
                                else
                                {
                                    CommonData.LogErrorPlus(logger, "Ошибка декодирования пароль для настройки сервера лицензий. Пароль сброшен.");
                                    PgEngine.ExecuteSQL("DELETE FROM console_settings WHERE parameter = 'license_settings_password';", cRes.Connection);
                                }
                            }
                            else
                            { 
                                CommonData.LogErrorPlus(logger, "Пароль для настройки сервера лицензий не подтвержден");
                                PgEngine.ExecuteSQL("DELETE FROM console_settings WHERE parameter = 'license_settings_password';", cRes.Connection); 
                            }
                        }

                        step = "get license_feature_number";
                        bool turnedOff = false;
                        if (password == null || password.Valid)
                        {
                            ConsoleParam par = area?.ConsoleSettings?.GetParameter("license_feature_number");
                            if (par != null)
                            {
                                DataSign sFeatureNumbers = DataSign.Get(PgEngine, "console_settings", "license_feature_number", par.Id);
                                // Feature numbers follow the same signature rule as the password:
                                // valid signature, stored text equal to the signed value, and
                                // non-empty; otherwise FeatureNumbers stays null and the defaults
                                // are used.
                                if (sFeatureNumbers != null && sFeatureNumbers.SignValid && par.ValueObject is string featureNumbersFromArea && featureNumbersFromArea.Equals(sFeatureNumbers.FldValue))
                                {
                                    if (!string.IsNullOrEmpty(featureNumbersFromArea))
                                    {
                                        FeatureNumbers = new LicenseFeatureNumbers(featureNumbersFromArea);
                                    }
                                }
                            }

                            step = "get license_manager_disabled";
                            par = area?.ConsoleSettings?.GetParameter("license_manager_disabled");
                            if (par != null)
                            {
                                // Needs a non-empty stored value and a valid signature. After
                                // decryption, turnedOff becomes true only for one of three exact
                                // strings; any other text, or failed decryption, leaves license
                                // control on.
                                if (par.ValueObject is string dataStr && !string.IsNullOrEmpty(dataStr))
                                {
                                    DataSign s = DataSign.Get(PgEngine, "console_settings", "license_manager_disabled", par.Id);
                                    if (s != null && s.SignValid)
                                    {
                                        var dp = SimpleCrypt.Decrypt(dataStr, "workSpace.license_manager_disabled", false);
                                        if (dp.Item1)
                                        {
                                            dataStr = dp.Item2;
                                            turnedOff = (dataStr == "Отключен") || (dataStr == "Да, отключен") || (dataStr == "Выключен");
                                        }
                                        else
                                        {
                                            CommonData.LogErrorPlus(logger, $"Ошибка декодирования подписи для отключения контроля лицензий. Контроль включен.");
                                        }
                                    }
                                }
                            }
                        }

                        step = "UpdateLicenseManager";
                        // The returned task is not awaited, so the manager's Connect and the first
                        // ReadLicensedHosts finish after DBStartConnect returns. FeatureNumbers is
                        // null at this point unless the signed setting supplied it, and in that
                        // case the defaults are passed.
                        UpdateLicenseManager(turnedOff, gccManager, FeatureNumbers?? DefaultFeatureNumbers, password, true);
                        SetLicenseTimer();

                        if (IsProduction)
                        {
                            step = "ClearPerfomanceActual";
                            PgEngine.ClearPerfomanceActual("", cRes.Connection);
                        }

                        ProcessTimer = new SimpleTimer("ProcessMemory");
                        // Reads process memory every 300000 ms (5 minutes); GetProcessMemory does
                        // nothing while the engine is not Enabled.
                        ProcessTimer.SetTimer(300000, GetProcessMemory, true);

                        step = "StartGetInstalled";
                        DBPrecautionTimer = new SimpleTimer("DBPrecaution", 600d, RunDBPrecaution, true);

                        // Starts a forced product read and arms ReadAllProductsTimer for later
                        // reads.
                        StartGetInstalled();


                        // From now on, DBConnect without force will not run DBStartConnect again;
                        // ReconnectNotify tells subscribers the database is ready.
                        DBStartConnected = true;
                        ReconnectNotify?.Invoke(null, EventArgs.Empty);

                        return (true, string.Empty);
                    }
                }
                return (false, "DBStartConnect: db not enabled");
            }
            catch (Exception ex)
            {
                CommonData.LogError(logger, "DBStartConnect error(step " + step + "): " + ex.Message);
                return (false, "DBStartConnect error(step " + step + "): " + ex.Message);
            }
        }
        /// <summary>
        /// Only flips MigrationProcessing for 10 seconds and raises RefreshNotify at each end; no
        /// database work is done.
        /// </summary>
        public void StartMigrationImitation()
        {
            Task.Run(async () =>
            {
                MigrationProcessing = true;
                RefreshNotify?.Invoke(null, EventArgs.Empty);

                await Task.Delay(10000);

                MigrationProcessing = false;
                RefreshNotify?.Invoke(null, EventArgs.Empty);

            });
        }
        /// <summary>
        /// Имитируем отмену миграции
        /// </summary>
        /// <returns></returns>
        public async Task<(bool, string)> CancelMigrationImitation()
        {

            // Returns a failure with a fixed message after 10 seconds, so callers can see the
            // error path of the cancel dialog.
            CancelMigrationProcessing = true;
            RefreshNotify?.Invoke(null, EventArgs.Empty);

            await Task.Delay(10000);
            CancelMigrationProcessing = false;
            RefreshNotify?.Invoke(null, EventArgs.Empty);


            return (false, "Какая-то неведомая хрень");
        }
        /// <summary>
        /// Запускаем миграцию данных установленных продуктов в фоне.
        /// StartMigrationImitation разработана для отладки окна выполнения миграции 
        /// </summary>
        public void StartMigration()
        {
            // The flag is set and announced before the task starts, so the UI sees the migration
            // at once. If no connection is obtained, NeedMigration and MigrationError keep their
            // old values and only MigrationProcessing is cleared.
            MigrationProcessing = true;
            RefreshNotify?.Invoke(null, EventArgs.Empty);
            Task.Run(async () =>
            {
                using (var conn = await PgEngine.GetFreelanceConnection(60))
                {
                    if (conn != null)
                    {
                        // On success the need is cleared along with any earlier error; on failure
                        // NeedMigration stays true and MigrationError takes the returned message.
                        var result = await PgEngine.InstalledMigrationAsync(conn, null);
                        if (result.Item1)
                        {
                            NeedMigration = false;
                            MigrationError = "";
                        }
                        else
                        {
                            NeedMigration = true;
                            MigrationError = result.Item2;
                        }
                    }
                }
                MigrationProcessing = false;
                RefreshNotify?.Invoke(null, EventArgs.Empty);
            });
        }
        /// <summary>
        /// Отменяем миграцию: удаляем данные об установленных продуктах
        /// </summary>
        /// <returns></returns>
        public async Task<(bool, string)> CancelMigration()
        {

            CancelMigrationProcessing = true;
            RefreshNotify?.Invoke(null, EventArgs.Empty);
            bool success = false;
            string msg = string.Empty;
            // Unlike StartMigration this runs on the caller's task and returns only after the
            // delete and the check are done.
            var conn = await PgEngine.GetFreelanceConnection(60);
            if (conn != null)
            {
                try
                {
                    string SQL = "DELETE FROM host_instproduct;";
                    using (var cmd = new NpgsqlCommand(SQL, conn))
                    {
                        // CommandTimeout is in seconds, so 2 * 60 * 60 allows 7200 seconds (two
                        // hours) for deleting every row of host_instproduct.
                        cmd.CommandTimeout = 2 * 60 * 60;
                        await cmd.ExecuteNonQueryAsync();
                    }
                    SQL = $"SELECT count(id) as cnt FROM host_instproduct";
                    // Success requires a count of exactly 0; a null result becomes -1 and counts
                    // as failure, with the engine's last Postgres message appended.
                    Int32? cnt = await PgEngine.GetIntAsync(SQL, 0, conn);
                    if ((cnt ?? -1) == 0) success = true;
                    else msg = "Не удалось удалить данные. Неизвестная ошибка. " + PgEngine.PostgresExceptionMessage;
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                }
                finally
                {
                    // Close and Dispose errors are swallowed so that the flags below are always
                    // reset once a connection was obtained.
                    try
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
            else msg = "Не удалось получить подключение к БД";
            CancelMigrationProcessing = false;
            RefreshNotify?.Invoke(null, EventArgs.Empty);


            return (success, msg);
        }
        /// <summary>
        /// Просто обновление структуры при запуске приложения
        /// </summary>
        /// <returns></returns>
        public (bool, string) DBConnect(bool force = false)
        {
            string step = "DBConnect.Start";
            if (!_dbe.dbEnabled)
            {
                return (false, "DBCOnnect: db not enabled");
            }
            try
            {
                if (PgEngine == null)
                {
                    CommonData.LogError(logger, "DBConnect: pgEngine is null");
                    throw new Exception("DBConnect: pgEngine is null");
                }
                if (AppVersion == null) {
                    CommonData.LogError(logger, "DBConnect: AppVersion is null");
                    throw new Exception("DBConnect: AppVersion is null");
                }
                if (logger == null)
                {
                    CommonData.LogError(logger, "DBConnect: logger is null");
                    throw new Exception("DBConnect: logger is null");
                }

                dbNeedUpdate = false;
                // The condition equals "not (Development and DBDevelopment)": only a development
                // run with a development database skips the version check and is treated as up to
                // date.
                if ((!IsDevelopment)||(IsDevelopment && !CommonData.DBDevelopment))
                {
                    step = "NeedUpdateDBStructByVersion";
                    dbNeedUpdate = ActualStructure.NeedUpdateDBStructByVersion(PgEngine, AppVersion, logger);
                }
                if (dbNeedUpdate)
                {
                    CommonData.LogWarning(logger, $"Структура БД { PgEngine.DBName } нуждается в обновлении.");

                    step = "UpdateActualDBStruct";
                    // Passes false as the fourth argument. Only a first tuple item of true clears
                    // dbNeedUpdate; false or null leaves it set, and DBConnect then returns
                    // (false, "DBConnect: DBNeedUpdate") unless errors are ignored.
                    var migrationResult = ActualStructure.UpdateActualDBStruct(PgEngine, AppVersion, _dbe.ConnectParams.Username, false, logger);
                    if (migrationResult.Item1 == true)
                    {
                        dbNeedUpdate = false;
                    }
                }
                if ((!dbNeedUpdate)|| ignoreDBUpdateErrors)
                {
                    if (!dbNeedUpdate)
                    {
                        CommonData.LogWarning(logger, "Структура БД не нуждается в обновлении");
                    }
                    else
                    {
                        CommonData.LogWarning(logger, "Структура БД нуждается в обновлении, но ошибки обновления игнорируются (выбор пользователя)");
                    }
                    if (!DBStartConnected|| force)
                    {
                        step = "DBStartConnect";
                        return DBStartConnect();
                    }

                    // Reached when the schema is acceptable but DBStartConnect already ran and
                    // force is false, so a repeat call reports false without reconnecting.
                    return (false, "DBConnect: DBStartConnected = false && force = false");
                }
                CommonData.LogWarning(logger, "Структура БД нуждается в обновлении - обновление не выполнено");
                return (false, "DBConnect: DBNeedUpdate");

            }
            catch (Exception ex)
            {
                CommonData.LogError(logger, "DBConnect error(step "+step+"): " + ex.Message);
                return (false, "DBConnect error(step " + step + "): " + ex.Message);
            }
        }
        /// <summary>
        /// Only raises DeleteOldDataTimerNotify; the deletion is left to its subscribers.
        /// </summary>
        public async void DeleteOldData()
        {
            DeleteOldDataTimerNotify?.Invoke(null, EventArgs.Empty);
        }


        /// <summary>
        /// The order matters: aggregators exist before DBConnect subscribes OnDBNotify, the console
        /// session exists before DBStartConnect passes it to AddUserArea, and the metric clients
        /// are created before their timers call them. A database failure does not stop
        /// construction; it is only logged and leaves DBStartConnected false.
        /// </summary>
        public WorkSpace(
            ILoggerFactory _loggerFactory, 
            DBE dbe,
            WinRepositoryService winRepoSrv,
            LinRepositoryService linRepoSrv,
            ConsoleFileRepoService fileRepoSrv)
        { 
            // Every error reported through CommonData increments errorsCount and raises
            // ErrorNotify through SetError.
            CommonData.ErrorNotify += (object sender, EventArgs eargs) => { SetError(); };

            AppVersion = new VersionInfo(CommonData.AppVersion ?? new Version(5, 1, 2, 0));


            loggerFactory = _loggerFactory;
            
            logger = loggerFactory?.CreateLogger<WorkSpace>();

            _dbe = dbe;
            _dbe.DisconnectNotify += OnDisconnect;
            _dbe.ReconnectNotify += OnReconnect;

            if (_dbe.PgEngine is ConsolePGSQLEngine engine)
            {
                PgEngine = engine;
                // CompositeInfo gets a delegate that runs SQL through PgEngine.ExecuteReader and
                // keeps only the first item of its result.
                CompositeInfo.SetDBDataMethod(sql => PgEngine.ExecuteReader(sql).Item1);
                this.JobMonitor = new(PgEngine);
            }
            else { CommonData.LogError(logger, "workSpace: _dbe.PgEngine is NOT ConsolePGSQLEngine"); throw new Exception("workSpace: _dbe.PgEngine is NOT ConsolePGSQLEngine"); }

            CreateAgregators();

            CommonData.LogWarning("Создание объекта SessionData console_area");
            ConsoleSession = new SessionData(this, loggerFactory) { Username = "console_area", Authorized = true };
            _mainHostList = new HostBaseList(this, loggerFactory);
            SubscribeToHostBaseListEvents();
            SubscribeToLicenseEvents();
            HostDiagram = new(this);
            MonitorHost = Program.MonitorHost ?? "localhost";

            bool monitorProcessFound = IsUnix
                ? WelletecGARVANEXProcess.FindPsProcess("welletec.garvanex.monitor", logger)
                : WelletecGARVANEXProcess.FindWinProcess("Welletec.GARVANEX.MonitiorService");
            // A found monitor process gives null (logged as not working, process found) until a
            // health report sets true or false; no process gives false.
            MonitorStatus = monitorProcessFound ? null : false;
            // Neither GetCurrentUser nor ClearTempFolder is awaited, so both keep running while
            // the constructor continues.
            GetCurrentUser();
            ClearTempFolder();

            // Empties Npgsql's connection pools before the first connection is opened by DBConnect
            // below.
            NpgsqlConnection.ClearAllPools();

            // The result is ignored here; on failure DBStartConnected stays false and a later
            // DBConnect call can try again.
            DBConnect();

            string message = "CTAPT v." + (CommonData.AppVersion?.ToString() ?? AppVersion.ToString()) + " IP " + CommonData.IPAddress;
            CommonData.LogWarning(logger, "***************************************************************************************");
            CommonData.LogWarning(logger, message);
            CommonData.LogWarning(logger, "***************************************************************************************");

            // Written after DBConnect so that Log can read LastEvent from the database when it is
            // connected.
            this.Log(ConsoleCommon.CONSOLE_EVENT.Start, message, "", System.Environment.UserDomainName + "@" + System.Environment.UserName);

            winRepoSrv.WorkSpaceSubscribe(this);
            linRepoSrv.WorkSpaceSubscribe(this);
            fileRepoSrv.WorkSpaceSubscribe(this);
            // Outside production a CAUSE_ERROR event reaches OnNeedErrorNotify, which throws on
            // purpose when the sender is a string.
            if (NoProduction)
            {
                NeedErrorNotify += OnNeedErrorNotify;
            }

            // UptimeNotify fires every 60000 ms; the metrics timer also reads once at once and the
            // SVG timer every 600000 ms after an immediate read.
            UpTimer = new SimpleTimer("Uptime");
            UpTimer.SetTimer(60000, CountUptime, true);

            memoryMetricsClient = new (loggerFactory);
            cpuMetricsClient = new(loggerFactory);

            MetricsTimer = new SimpleTimer("MemoryMetrics");
            MetricsTimer.SetTimer(60000, GetMetrics, true);
            GetMetrics();

            SvgTimer = new SimpleTimer("SVG");
            SvgTimer.SetTimer(600000, GetSVG, true);
            GetSVG(); 

            // Re-raises the memory object's warnings with their original sender, so subscribers
            // need to know only this class.
            WelletecGARVANEXMemory.WarningNotify += (object sender, EventArgs args) => { MemoryWarningNotify?.Invoke(sender, args); };
            WelletecGARVANEXMemory.DangerousNotify += (object sender, EventArgs args) => { MemoryDangerousNotify?.Invoke(sender, args); };

            (var errors, var found, var pretenders) = NetworkFunctions.CheckDNS();//берем все найденные мониторы, указанные в БД
            // The pretender marked ItsMe gives this host's DNS name; if none matches, MyDNSName
            // stays unset and only an error is logged.
            DNSErrors = errors.Where((err) => (err.Item2)).ToList();
            MonitorPretender pther = pretenders.Find(p => p.ItsMe);//когда многосервсиная архитектура значения искать не нужно.
            if (pther != null)
            {
                MyDNSName = pther.DNSName;
                CommonData.LogWarning($"Console host DNS-name: {pther.DNSName}");
            }
            else
            {
                CommonData.LogError($"Console host not has DNS-name");
            } 

            RefreshTimer.SetTimer(5000, () => RefreshTimerNotify?.Invoke(null, EventArgs.Empty), true);

            SoftList fff = new(false, true);
        }
        public void Dispose()
        {
        }


        /// <summary>
        /// Replaces ReadAllProductsTimer before the forced read, because ReadAllProducts arms that
        /// timer when it finishes. The read is started without waiting.
        /// </summary>
        private void StartGetInstalled()
        {
            ReadAllProductsTimer = new SimpleTimer("ReadAllProducts");
            ReadAllProducts(true);
        }


        /// <summary>
        /// The setter only stores a changed value; it does not start any update itself.
        /// </summary>
        public bool DBNeedUpdate
        {
            get
            {
                return dbNeedUpdate;
            }
            set
            {
                if (value != dbNeedUpdate)
                {
                    dbNeedUpdate = value;
                }
            }
        }
        public bool IgnoreDBUpdateErrors
        {
            get
            {
                return ignoreDBUpdateErrors;
            }
            set
            {
                if (value != ignoreDBUpdateErrors)
                {
                    ignoreDBUpdateErrors = value;
                }
            }
        }
        private (bool?, string) DBUpdate()
        {
            if (!IsDevelopment)
            {
                return ActualStructure.UpdateActualDBStruct(PgEngine, AppVersion, _dbe.ConnectParams.Username, true, logger);
            }
            return (true, string.Empty);
        }
        private SimpleTimer ReadAllProductsTimer = new("ReadAllProductsTimer");
        /// <summary>
        /// async void, so an exception from the read is not returned to the timer that called it.
        /// </summary>
        public async void OnReadAllProductsTimer()
        {
            await ReadAllProducts(false);
        }
        /// <summary>
        /// A read already in progress makes the call announce it and retry in 10000 ms. A
        /// non-forced call reads only if the last completed read is older than five minutes: last
        /// read at 12:00, a call at 12:03 returns at once, while one at 12:06 reads. After reading,
        /// the next check is scheduled 300000 ms later.
        /// </summary>
        public async Task ReadAllProducts(bool force=false)
        {
            lock (_readLocker)
            {
                if (UpdateInstalledProcessing)
                {
                    ReadAllProductsNotify?.Invoke(this, EventArgs.Empty);
                    ReadAllProductsTimer.SetTimer(10000, OnReadAllProductsTimer);
                    return;
                }
                
                if (!force)
                {
                    if (_readAllProductsDate < DateTime.Now.AddMinutes(-5)) force = true;
                }
                if (!force) return;

                // The flag is claimed under the lock, but the read itself runs outside it, because
                // a lock block cannot contain an await.
                UpdateInstalledProcessing = true;
            }
            await Task.Yield();

            // Subscribers get ReadAllProductsNotify twice: once when reading starts, with
            // UpdateInstalledProcessing true, and once after AllProducts is replaced.
            ReadAllProductsNotify?.Invoke(this, EventArgs.Empty);
            AllProducts = await PgEngine.ReadAllProductsAsync();
            lock (_readLocker)
            {
                _readAllProductsDate = DateTime.Now;
                UpdateInstalledProcessing = false;
            }
            ReadAllProductsNotify?.Invoke(this, EventArgs.Empty);
            await Task.Yield();
            ReadAllProductsTimer.SetTimer(300000, OnReadAllProductsTimer);
        }
        /// <summary>
        /// Clears the files of the app's temp folder unless LikeAs matches it to the system temp
        /// path; the system temp folder is never emptied this way.
        /// </summary>
        private async Task ClearTempFolder()
        {
            if (!CommonData.TempPath.LikeAs(Path.GetTempPath()))
            {
                await CommonFunc.RemoveFolderFiles(CommonData.TempPath);
            }
        }

        #region Лицензии
        /// <summary>
        /// Устанавливает таймер на считывание лицензий 
        /// на ближайшие 23:59
        /// </summary>
        public void SetLicenseTimer()
        {
            // A call at 10:00 waits 13 h 59 min (50,340,000 ms). A call at 23:59:30 is past
            // today's 23:59, so it waits until 23:59 next day, about 23 h 59.5 min. A call exactly
            // at 23:59:00.000 gives 0 ms.
            DateTime dateTime = DateTime.Now;
            DateTime desiredTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 23, 59, 0, 0);
            if (dateTime > desiredTime)
                desiredTime = desiredTime.AddDays(1);
            var diff = (desiredTime - dateTime).TotalMilliseconds;
            LicenseTimer.SetTimer(diff, StartLicenseTimer);
        }
        /// <summary>
        /// Устанавливает таймер считывании лицензий 1 раз в сутки.
        /// </summary>
        public void StartLicenseTimer()
        {
            // 24 * 60 * 60 * 1000 = 86,400,000 ms, one day, repeating from the first 23:59 firing.
            LicenseTimer.SetTimer(24 * 60 * 60 * 1000d, OnLicenseTimer, true);
        }
        /// <summary>
        /// Каждый день, когда истекает пароль на сервер лицензий,
        /// сбрасывает этот пароль и переносит настройки на Сервер Гуардант.
        /// </summary>
        public async void OnLicenseTimer()
        {
            // Acts only when license control is turned off with a temporary password that GetValid
            // now rejects; in every other case the daily tick does nothing.
            if (LicenseGARVANEXManager.TurnedOff)
            {
                if (LicenseGARVANEXManager.TempPassword != null)
                {
                    if (!LicenseGARVANEXManager.TempPassword.GetValid())
                    {
                        await ResetExtendedLicenseSettings();
                    }
                }
            }
        }
        /// <summary>
        /// Сбрасываем расширенные настройки в стандартные.
        /// </summary>
        public async Task ResetExtendedLicenseSettings()
        {
            // Clearing FeatureNumbers first makes the new manager use DefaultFeatureNumbers, built
            // on the same server address with control on and no password.
            FeatureNumbers = null;
            await UpdateLicenseManager(false, LicenseGARVANEXManager.GCCServer, DefaultFeatureNumbers, null, false);
        }

        /// <summary>
        /// Получаем список лицензированных клиентов.
        /// </summary>
        private void ReadLicensedHosts()
        {
            // Rebuilds the set from the database, asking for at most LicensesCount hosts.
            // LicenseOccupyNotify is raised with sender 0; because that is an int,
            // SubscribeToLicenseEvents also raises HostLicenseChanged for host id 0.
            lock (licenseLocker)
            {
                LicensedHosts.Clear();

                if (!LicenseGARVANEXManager.Unlimited)
                {
                    int lcount = LicenseGARVANEXManager.LicensesCount;
                    var licenseData = PgEngine.GetLicensedHosts(lcount);
                    if (licenseData != null)
                    {
                        foreach (var l in licenseData)
                        {
                            LicensedHosts.Add(l[0].DBInt());
                        }
                    }
                }

                LicenseOccupyNotify?.Invoke(0, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Обновляем список лицензированных клиентов.
        /// </summary>
        private void UpdateLicensedHosts()
        {
            int licenseCount = LicenseGARVANEXManager.LicensesCount;
            // remnant is the number of free slots: with 10 licenses and 8 holders it is 2. The
            // loop adds ids from the database that are not yet in the set until 2 have been added
            // or the rows run out, raising LicenseOccupyNotify for each.
            int remnant = licenseCount - LicensedHosts.Count;
            if (remnant > 0)
            {
                List<object[]> newOccupiedLicenses = PgEngine.GetLicensedHosts(licenseCount);
                if (newOccupiedLicenses != null)
                {
                    foreach (var l in newOccupiedLicenses)
                    {
                        int hostId = l[0].DBInt();

                        lock (licenseLocker)
                        {
                            if (!LicensedHosts.Contains(hostId))
                            {
                                lock (licenseLocker)
                                {
                                    LicensedHosts.Add(hostId);
                                }
                                LicenseOccupyNotify?.Invoke(hostId, EventArgs.Empty);
                                remnant--;
                            }
                        }
                        if (remnant == 0)
                        {
                            break;
                        }
                    }
                }
            }
            CommonData.LogWarning(logger, $"Обновление списка лицензированных пк. Занято {LicensedHosts.Count} Свободно: {remnant} из {licenseCount}");
        }
        /// <summary>
        /// Установка лицензии пк в системе
        /// </summary>
        /// <param name="hostId">Идентификатор пк</param>
        public void HostWantsLicense(int hostId)
        {
            // A null manager is only logged and no event is raised.
            if(LicenseGARVANEXManager == null)
            {
                CommonData.LogErrorPlus($"HostWantsLicense({hostId}) : LicenseGARVANEXManager IS NULL!!!!!!!");
            }
            else if (!LicenseGARVANEXManager.Unlimited)
            {
                lock (licenseLocker)
                {
                    int licenseCount = LicenseGARVANEXManager.LicensesCount;
                    // A license is granted only if the count is positive, a slot is free and the
                    // host does not already hold one. With 5 licenses all held, the warning lists
                    // "all licenses taken". In unlimited mode every request only raises
                    // LicenseOccupyNotify.
                    if (licenseCount > 0 && LicensedHosts.Count < licenseCount && !LicensedHosts.Contains(hostId))
                    {
                        LicensedHosts.Add(hostId);

                        LicenseOccupyNotify?.Invoke(hostId, EventArgs.Empty);
                    }
                    else
                    {
                        string warn = "";
                        if (!(licenseCount > 0)) warn += "Кол-во лицензий = 0; ";
                        if (!(LicensedHosts.Count < licenseCount)) warn += "Все лицензии заняты; ";
                        if (LicensedHosts.Contains(hostId)) warn += $"Лицензия уже выдана HostId {hostId}";
                        CommonData.LogWarning(logger, $"Лицензия не предоставлена пк HostId {hostId} ({warn})");
                    }
                }
            }
            else
            {
                LicenseOccupyNotify?.Invoke(hostId, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Освобождение лицензии пк в системе
        /// </summary>
        /// <param name="hostId">Идентификатор пк</param>
        public void HostFreeLicense(int hostId)
        {
            // Reads LicenseGARVANEXManager without a null check, unlike HostWantsLicense.
            if (!LicenseGARVANEXManager.Unlimited)
            {
                lock (licenseLocker)
                {
                    int licenseCount = LicenseGARVANEXManager.LicensesCount;
                    if (licenseCount > 0 && LicensedHosts.Contains(hostId))
                    {
                        LicensedHosts.Remove(hostId);
                        LicenseFreeNotify?.Invoke(hostId, EventArgs.Empty);
                        CommonData.LogWarning(logger, $"Лицензия освобождена пк HostId {hostId}");
                    }
                }
                // After removing the host, UpdateLicensedHosts refills the freed slot from the
                // database right away, so the set can gain another host in the same call.
                UpdateLicensedHosts();
            }
            else
            {
                LicenseFreeNotify?.Invoke(hostId, EventArgs.Empty);
                CommonData.LogWarning(logger, $"Лицензия освобождена пк HostId {hostId}");
            }
        }
        /// <summary>
        /// Проверяет, активен ли сервер лицензий, и если да — то обновляет лицензии возможно.
        /// </summary>
        public async Task CheckupLicenseManagerEnabled()
        {
            // Skipped while license control is turned off. When Connect changes Enabled in either
            // direction, the licensed set is rebuilt and both manager events are raised; an
            // unchanged state raises nothing.
            if (!LicenseGARVANEXManager.TurnedOff)
            {
                var enb = LicenseGARVANEXManager.Enabled;
                await LicenseGARVANEXManager.Connect();
                if (enb != LicenseGARVANEXManager.Enabled)
                {
                    ReadLicensedHosts();
                    LicenseManagerEnabledNotify?.Invoke(null, EventArgs.Empty);
                    LicenseManagerUpdateNotify?.Invoke(null, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Устанавливаем новые настройки сервера ГЦК, лицензии и обновляем информацию.
        /// </summary>
        /// <param name="turnedOff">            Отключен сервер лицензий? </param>
        /// <param name="newAddress">           Адрес сервера лицензий. </param>
        /// <param name="featureNumbers">       Номера фич </param>
        /// <param name="tempPassword">         Временный пароль. </param>
        public async Task UpdateLicenseManager(bool turnedOff, string newAddress, LicenseFeatureNumbers featureNumbers = null, TemporaryPassword tempPassword = null, bool initial = false)
        {
            // The old count and demo flag are kept so that after the new manager connects, the
            // code can tell whether the licensed set must be rebuilt and LicenseCountNotify
            // raised.
            int licenseCount = LicenseGARVANEXManager.LicensesCount;
            bool demo = LicenseGARVANEXManager.Demo;
            string address = LicenseGARVANEXManager.GCCServer;

            // Only a non-empty list replaces FeatureNumbers, and a copy is stored; null or an
            // empty list keeps the current value.
            if (featureNumbers != null && featureNumbers.Items.Length > 0)
            {
                FeatureNumbers = new LicenseFeatureNumbers(featureNumbers);
            }
            LicenseGARVANEXManager = new Guardant.LicensesGARVANEX(turnedOff, newAddress, FeatureNumbers ?? DefaultFeatureNumbers, tempPassword, logger);
            await LicenseGARVANEXManager.Connect();

            int newLicenseCount = LicenseGARVANEXManager.LicensesCount;
            bool newDemo = LicenseGARVANEXManager.Demo;

            // The initial call always rebuilds the licensed set. Later calls rebuild only when the
            // license count or demo flag changed, and always raise LicenseManagerUpdateNotify.
            if (initial ||
                (licenseCount != newLicenseCount)||(demo != newDemo))
            { 
                ReadLicensedHosts();
            }
            if (!initial)
            {
                LicenseManagerUpdateNotify?.Invoke(null, EventArgs.Empty);
            }
            if ((newLicenseCount != licenseCount || demo != newDemo) && (!LicenseGARVANEXManager.TurnedOff))
            {
                LicenseCountNotify?.Invoke(null, EventArgs.Empty);
            }
        }
        #endregion

        #region Metrics
        /// <summary>
        /// Время, сколько сервис работает.
        /// </summary>
        private void CountUptime()
        {
            // Carries no uptime value; subscribers compute it themselves from StartTime.
            UptimeNotify?.Invoke(this, EventArgs.Empty);
        }


        private MemoryMetricsClient memoryMetricsClient = null;
        private CPUMetricsClient cpuMetricsClient = null;

        /// <summary>
        /// Получение данных памяти.
        /// </summary>
        private async void GetMetrics()
        {
            await memoryMetricsClient.GetMetrics(MemoryMetrics);
            await cpuMetricsClient.GetMetrics(CpuMetrics);

            MetricsNotify?.Invoke(CpuMetrics, EventArgs.Empty);
        }

        public async void GetProcessMemory()
        {
            if (PgEngine.Enabled)
            {
                await WelletecGARVANEXMemory.GetProcesses(PgEngine, logger);
                UpdateWidgetNotify?.Invoke(null, EventArgs.Empty);
            }
        }
        public void RunDBPrecaution()
        {
            // Runs the recalc_task function with the argument true and discards its result;
            // nothing runs while the engine is not Enabled.
            if (PgEngine.Enabled)
            {
                PgEngine.ExecuteSQL("SELECT FROM recalc_task(true);");
            }
        }
        /// <summary>
        /// Таймер на получение данных процессора.
        /// </summary>
        public async void GetSVG()
        {
            // SVGNotify is raised only when the client reports success; on failure subscribers
            // keep the previous picture.
            bool svgResult = await cpuMetricsClient.GetSVG(CpuMetrics);
            if (svgResult) { SVGNotify?.Invoke(CpuMetrics, EventArgs.Empty); }
        }
        /// <summary>
        /// Fills the given metrics object without raising SVGNotify, so the caller has to read the
        /// result itself.
        /// </summary>
        public async void GetSVG(CPUMetrics metrics)
        {
            bool svgResult = await cpuMetricsClient.GetSVG(metrics);
        }
        #endregion



        /// <summary>
        /// Перезапуск cлужбы console.
        /// </summary>
        public async Task<(bool, string)> RestartConsole(string username)
        {
            // RESTART_CONSOLE is raised directly, not through NotifyPlease. Emergency then repeats
            // the emergency notice every two seconds, and the restart starts five seconds later.
            logger?.LogWarning("Запрошен перезапуск службы ЦОК " + username);
            RestartConsoleNotify?.Invoke(null, new DataEventArgs(ConsoleCommon.INTERNAL_EVENT.RESTART_CONSOLE, null, username));
            Emergency(username);
            await Task.Delay(5000);
            (bool, string) result;
            if (IsUnix)
            {
                result = await RestartLinuxConsole();
            }
            else
            {
                result = await RestartWindowsConsole();
            }
            return result;
        }
        private async Task<(bool, string)> RestartWindowsConsole()
        {
            try
            {
                // Environment.Exit ends the process, so the return below is reached only if Exit
                // throws.
                Environment.Exit(1);
                return (true, "");
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }
        private async Task<(bool, string)> RestartLinuxConsole()
        {
            // Rotates and vacuums the journal before restarting the unit through systemctl with a
            // 15000 ms limit. The method returns false with the restart command's output if the
            // process is still alive to return.
            string command = "sudo journalctl -u welletec-console --rotate";
            var result = await OrdinaryProcess.ExecuteAsync("RestartConsole", "/bin/bash", $"-c \"{command}\"", (true, true));
            await Task.Delay(500);

            command = "sudo journalctl -u welletec-garvanex-console --vacuum-time=1ms";
            result = await OrdinaryProcess.ExecuteAsync("RestartConsole(Clear Journal)", "bash", $"-c \"{command}\"", (true, true));

            command = "sudo systemctl restart welletec-garvanex-console";
            var ret = await OrdinaryProcess.ExecuteAsync("RestartConsole", "/bin/bash", $"-c \"{command}\"", (true, true), "", 15000);
            await Task.Delay(5000);
            return (false, ret.Item2);
        }
        /// <summary>
        /// Перезапуск службы монитора.
        /// </summary>
        public async Task<(bool, string)> RestartMonitor(string username)
        {
            // Subscribers first get RESTART_MONITOR with null data; after a successful restart
            // they get it again with true.
            MonitorRestartProcessed = true;
            NotifyPlease(null, new DataEventArgs(ConsoleCommon.INTERNAL_EVENT.RESTART_MONITOR, null, username));
            (bool, string) result;
            if (IsUnix)
            {
                result = await RestartLinuxMonitor();
            }
            else
            {
                result = await RestartWindowsMonitor();
            }
            #region //Стартуем процесс индикации запуска монитора
            if (result.Item1)
            {
                NotifyPlease(null, new DataEventArgs(ConsoleCommon.INTERNAL_EVENT.RESTART_MONITOR, true, username));
                await Task.Delay(1000); //Для постановки AddMessage в очередь 
            }
            #endregion 

            MonitorRestartProcessed = false;
            // On failure an empty error text is replaced with a fixed message, so callers always
            // get a reason.
            return (result.Item1, result.Item1 ? result.Item2 : string.IsNullOrEmpty(result.Item2) ? "Не удается выполнить перезапуск службы монитора" : result.Item2);
        }
        private async Task<(bool, string)> RestartLinuxMonitor()
        {
            // Any non-zero exit code from systemctl within 5000 ms is reported as failure with the
            // command's output.
            var commandResult = await OrdinaryProcess.ExecuteAsync("RestartMonitor", "/bin/bash", "-c \"sudo systemctl restart welletec-garvanex-monitor\"", (true, true), "", 5000);
            if (commandResult.Item1 != 0)
            {
                return (false, commandResult.Item2);
            }
            return (true, string.Empty);
        }
        private async Task<(bool, string)> RestartWindowsMonitor()
        {
            // Sends a manual reload request and reports success at once, without waiting for the
            // monitor to answer.
            MONITOR_RELOAD mreload = new MONITOR_RELOAD() { Manual = true };
            Communicator.SendReloadRequest(mreload);
            return (true, string.Empty);
        }


        public async Task GetCurrentUser()
        {
            CurrentUser = "???";
            // On Linux, $USER gives the name and `id` the groups. If the id output contains
            // "sudo", `whoami` is also run and added in parentheses when it differs: USER admin
            // with whoami root gives "admin(root)". Any failure leaves "???".
            if (IsUnix)
            {
                try
                {
                    string command = $"echo $USER";
                    var commandResult = await OrdinaryProcess.ExecuteAsync("GetCurrentUser", "bash", $"-c \"{command}\"");
                    string output = commandResult.Item2;
                    if ((commandResult.Item1 == 0) && (!String.IsNullOrEmpty(output)))
                    {
                        CurrentUser = output;
                        command = $"id";
                        commandResult = await OrdinaryProcess.ExecuteAsync("GetCurrentUser", "bash", $"-c \"{command}\"");
                        output = commandResult.Item2;
                        if ((commandResult.Item1 == 0) && (!String.IsNullOrEmpty(output)))
                        {
                            CurrentUserInfo = output;
                            if(CurrentUserInfo.Contains("sudo"))
                            {
                                command = $"whoami";
                                commandResult = await OrdinaryProcess.ExecuteAsync("GetCurrentUser", "bash", $"-c \"{command}\"");
                                output = commandResult.Item2;
                                if ((commandResult.Item1 == 0) && (!String.IsNullOrEmpty(output)) && (!output.Equals(CurrentUser)))
                                {
                                    CurrentUser += $"({output})";
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogErrorPlus("workArea.GetCurrentUser.Error : " + ex.Message);
                }
            }
            else
            {
                try
                {
                    // On Windows only the %username% value from cmd is used; CurrentUserInfo stays
                    // empty.
                    string command = $"/c echo %username%";
                    var commandResult = await OrdinaryProcess.ExecuteAsync("GetCurrentUser", "cmd", command);
                    string output = commandResult.Item2;
                    if ((commandResult.Item1 == 0) && (!String.IsNullOrEmpty(output)))
                    {
                        CurrentUser = output;
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogErrorPlus("workArea.GetCurrentUser.Error : " + ex.Message);
                }

            }
        }



        public bool IsAnybodyHere(string username)
        {
            return UserAreas.ContainsKey(username);
        }
        /// <summary>
        /// True when any area other than the service's own "console_area" exists.
        /// </summary>
        public bool IsAnybodyHere()
        {
            foreach (KeyValuePair<string, WorkArea> pair in UserAreas)
            {
                if (pair.Key != "console_area") return true;
            }
            return false;
        }

        /// <summary>
        /// The notice is raised once at once, then repeated by a new 2000 ms timer, so clients that
        /// connect later still receive it.
        /// </summary>
        public void Emergency(string username)
        {
            EmergencyUser = username;
            EmergencyActivated = true;
            ShowEmergency();
            EmergencyTimer = new SimpleTimer("Emergency");
            EmergencyTimer.SetTimer(2000, true);
            EmergencyTimer.OnElapsed += ShowEmergency;
        }
        public void StopEmergency()
        {
            EmergencyUser = string.Empty;
            EmergencyActivated = false;
            if (EmergencyTimer != null)
            {
                EmergencyTimer.Stop();
            }
            StopShowEmergency();
        }
        public void ShowEmergency()
        {
            EmergencyNotify?.Invoke(null, new DataEventArgs(INTERNAL_EVENT.NOTHING, true, EmergencyUser));
        }
        public void StopShowEmergency()
        {
            EmergencyNotify?.Invoke(null, new DataEventArgs(INTERNAL_EVENT.NOTHING, false, EmergencyUser));
        }

        /// <summary>
        /// Добавление рабочей области пользователя
        /// </summary>
        /// <param name="session">Данные сессии пользователя</param>
        /// <returns></returns>
        public WorkArea AddUserArea(SessionData session, bool console = false)
        {
            // A null session maps to "console_area" with session id 0 and creates a console area.
            string username = session?.Username ?? "console_area";
            int sessionId = session?.SessionId ?? 0;

            logger?.LogInfo($"AddUserArea: Авторизован пользователь {username} SessionID {sessionId}");

            lock (areaLocker)
            {
                if (UserAreas.TryGetValue(username, out WorkArea area))
                {
                    // The setting is read from this.area, the console's own area, because the
                    // local variable area here refers to the found user area.
                    MultiSessionEnabled = this.area?.ConsoleSettings?.GetBoolParameter("multi_session_enabled") ?? false;

                    logger?.LogInfo($"AddUserArea: Найден ранее авторизованный пользователь {username} Sessions {area.SessionsIds}");

                    if (session != null)
                    {
                        if (!area.Sessions.ContainsKey(sessionId))
                        {
                            // With multi-session off, every earlier session of the user is sent
                            // SessionClosedNotify before the new id is added; the closing itself
                            // is left to subscribers.
                            if (!MultiSessionEnabled)
                            {
                                foreach (var pair in area.Sessions)
                                {
                                    logger?.LogInfo($"AddUserArea: Пользователь {username} открыл новую сессию {sessionId}. Сессия {pair.Key} {pair.Value?.RemoteIpAddress ?? ""} будет закрыта.");
                                    SessionClosedNotify?.Invoke(pair.Key, EventArgs.Empty);
                                }
                            }
                            area.Sessions.TryAdd(sessionId, session?.ConnectInfo);
                        }
                        else
                        {
                            logger?.LogInfo($"AddUserArea: Пространство workarea {username} уже содержит сессию {sessionId}.");
                        }
                    }
                }
                else
                {
                    // A new area counts as a console area when console is true or there is no
                    // session. OnAuthorization runs only after the area has been stored.
                    area = new WorkArea(this, session, loggerFactory, username, console || session == null);
                    if (UserAreas.TryAdd(username, area))
                    {
                        logger?.LogInfo($"AddUserArea: Добавлен WorkArea {username} Sessions {area.SessionsIds})");
                        area.OnAuthorization(this);
                    }
                }
                logger?.LogInfo(GetAreasInfoLine());
                // USER_CONNECT is raised for new users and for repeat logins alike, still inside
                // areaLocker.
                UserConnectNotify?.Invoke(this, new DataEventArgs(ConsoleCommon.INTERNAL_EVENT.USER_CONNECT, this, username));

                return area;
            }
        }

        /// <summary>
        /// Запись в InfoBase
        /// </summary>
        /// <param name="logEvent"></param>
        /// <param name="logText"></param>
        /// <param name="eventData"></param>
        public void Log(ConsoleCommon.CONSOLE_EVENT logEvent, string logText, string eventData, string username)
        {
            // On Start the last stored entry is cached in LastEvent before the new entry is
            // written; database errors here are swallowed so logging still happens.
            if (logEvent == CONSOLE_EVENT.Start)
            {
                try
                {
                    if (_dbe.dbEnabled&& PgEngine != null)
                    {
                        LastEvent = PgEngine.LastLog();
                    }
                }
                catch { }
            }
            EventManager.Log(PgEngine, logEvent, logText, eventData, username);
        }



        /// <summary>
        /// Убираем рабочие области пользователей
        /// </summary>
        /// <param name="username">Имя пользователя</param>
        public WorkArea SessionClosed(string username, SessionData session, bool atAll = false)
        {
            // session must not be null, since its SessionId is read. Unknown users or sessions
            // change nothing, log the area summary and return null.
            lock (areaLocker)
            {
                if (UserAreas.ContainsKey(username))
                {
                    WorkArea area = UserAreas[username];

                    if (area.Sessions.ContainsKey(session.SessionId))
                    {

                        area.Sessions.TryRemove(session.SessionId, out _);
                        logger?.LogInfo($"Пользователь вышел: {username}. Количество подключений: {area.Sessions.Count()} ");
                        // With the last session gone, or atAll set, the area is removed, disposed
                        // and null returned. Otherwise the area stays and is returned, and
                        // USER_DISCONNECT is still raised for the closed session.
                        if (area.Sessions.Count() == 0 | atAll)
                        {
                            if (UserAreas.TryRemove(username, out WorkArea _area))
                            {
                                _area.Dispose();
                                UserConnectNotify?.Invoke(this, new DataEventArgs(ConsoleCommon.INTERNAL_EVENT.USER_DISCONNECT, this, username));
                                this.Log(ConsoleCommon.CONSOLE_EVENT.Disconnect, $"Выход из приложения IP {session.ConnectInfo.RemoteIpAddress}", "", username);
                                return null;
                            }
                        }
                        else 
                        {
                            UserConnectNotify?.Invoke(this, new DataEventArgs(ConsoleCommon.INTERNAL_EVENT.USER_DISCONNECT, this, username));
                            this.Log(ConsoleCommon.CONSOLE_EVENT.Disconnect, $"Выход из приложения IP {session.ConnectInfo.RemoteIpAddress}. Есть незакрытые подключения.", "", username);
                            return area;
                        }
                    }
                }
                logger?.LogInfo(GetAreasInfoLine());
            }
            return null;
        }
        public string GetAreasInfoLine()
        {
            // Takes areaLocker, which AddUserArea and SessionClosed already hold when they call
            // it; Monitor allows the same thread to enter again.
            lock (areaLocker)
            {
                string ss = "Информация о подключениях: ";
                foreach (KeyValuePair<string, WorkArea> pair in UserAreas)
                {
                    ss += " " + pair.Key + ": " + pair.Value.SessionsIds;
                }
                return ss;
            }
        }
        public string GetAreasInfo()
        {
            string ss = "";
            // Iterates without areaLocker; ConcurrentDictionary enumeration tolerates concurrent
            // changes but may or may not show them.
            foreach (KeyValuePair<string, WorkArea> pair in UserAreas)
            {
                WorkArea wsp = pair.Value;
                ss += "\n" + $"User: {wsp.Username} ConnectCount: {wsp.Sessions.Count()} Sessions {wsp.SessionsIds}" ;
            }
            return ss;
        }
        public bool AreaIsUsed(string username)
        {
            lock (areaLocker)
            {
                return UserAreas.ContainsKey(username);
            }
        }
        /// <summary>
        /// Получение рабочей области текущего пользователя
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public WorkArea GetArea(string username)
        {
            lock (areaLocker)
            {
                if (UserAreas.TryGetValue(username, out WorkArea area))
                    return area;
                // Null when the user has no area, for example after the last session closed.
                return null;
            }
        }
        public int GetSessionsCount(string username)
        {
            if(UserAreas.TryGetValue(username, out WorkArea area))
            {
                return area.Sessions.Count();
            }
            return 0;
        }
        public IEnumerable<string> GetConnected(string except = "")
        {
            List<string> users = new List<string>();
            foreach (KeyValuePair<string, WorkArea> pair in UserAreas)
            {
                // Lists only user areas: console areas, the "console_area" key and the except name
                // are left out.
                if (!pair.Value.Console && pair.Value.Username != "console_area")
                {
                    if (except != pair.Key) users.Add(pair.Key);
                }
            }
            return users;
        }
        #region Notyfication
        /// <summary>
        /// Most of these events are raised only by NotifyPlease from an INTERNAL_EVENT; the others
        /// are raised directly by the methods above.
        /// </summary>
        public event EventHandler RefreshNotify;
        public event EventHandler UptimeNotify;
        public event EventHandler MetricsNotify;
        public event EventHandler SVGNotify;
        public event EventHandler ReadMemoryMetricsOnOffNotify;
        public event EventHandler ReadCPUMetricsOnOffNotify;
        
        public event EventHandler DisconnectNotify;
        public event EventHandler ReconnectNotify;
        public event EventHandler RerenderNotify;
        public event EventHandler ResetIDLENotify;
        
        public event EventHandler SessionClosedNotify;

        public event EventHandler ReadAllProductsNotify;


        /// <summary>
        /// Кол-во ошибок возникнувших при работе(переход к "Системный отчет")
        /// </summary>
        public int ErrorsCount
        {
            get => errorsCount;
        }
        /// <summary>
        ///  Учесть новую ошибку
        /// </summary>
        public void SetError()
        {
            // ErrorNotify carries the new count as sender: after the third error the sender is 3.
            errorsCount++;
            ErrorNotify?.Invoke(errorsCount, EventArgs.Empty);
        }

        /// <summary>
        /// Подключился пользователь (главный информер)
        /// </summary>
        public event EventHandler UserConnectNotify;
        /// <summary>
        /// Переход в консоль с экстренной остановкой
        /// </summary>
        public event EventHandler EmergencyNotify;

        public event EventHandler NeedErrorNotify;
        public event EventHandler ErrorNotify;
        public event EventHandler UserPermissionsChangedNotify;
        public event EventHandler UserDeletedNotify;

        public event EventHandler TaskRemovedNotify;
        public event EventHandler TaskSendingNotify;
        public event EventHandler TaskSavedNotify;

        public event EventHandler HostStateChangedNotify;
        public event EventHandler HostInsertNotify;
        public event EventHandler TaskStateChangedNotify;
        public event EventHandler HostTaskResultStatusChangedNotify;
        public event EventHandler TaskResultRemovedNotify;

        public event EventHandler LaunchLockedNotify;
        public event EventHandler LaunchFreeNotify;

        public event EventHandler AutoTaskSendNotify;
        public event EventHandler AutoTaskNoSendNotify;

        public event EventHandler SettingsUpdatedNotify;
        public event EventHandler RepoUpdatedNotify;
        public event EventHandler RepoRemovedNotify;
        public event EventHandler RepoAddNotify;
        public event EventHandler GroupAddedNotify;
        public event EventHandler GroupRemovedNotify;
        public event EventHandler GroupChangedNotify;
        public event EventHandler DBSettingsUpdatedNotify;

        public event EventHandler RestartMonitorNotify;
        public event EventHandler RestartConsoleNotify;

        public event EventHandler RepoMountWindowOpenNotify;
        public event EventHandler RepoMountWindowCloseNotify;

        /// <summary>
        /// Менеджер лицензий обновлен.
        /// </summary>
        public event EventHandler LicenseManagerUpdateNotify;
        public event EventHandler LicenseCountNotify;
        public event EventHandler LicenseManagerEnabledNotify;

        public event EventHandler LicenseFreeNotify;
        public event EventHandler LicenseOccupyNotify;

        public event EventHandler MemoryWarningNotify;
        public event EventHandler MemoryDangerousNotify;
        public event EventHandler UpdateWidgetNotify;

        public event EventHandler RepoServiceNotify;
        public event EventHandler RefreshTimerNotify;

        public event EventHandler DeleteOldDataTimerNotify;

        public event EventHandler FilterAddNotify;
        public event EventHandler FilterRemoveNotify;
        #endregion
        private void CreateAgregators()
        {
            // The three handlers only rewrap a batch's EventData as a DataEventArgs with source
            // "DB" and send it through NotifyPlease, so aggregated database notices reach the same
            // public events as internal ones.
            _taskResultAgregatorHandler += new EventHandler(delegate (object sender, EventArgs e)
            {
                if (e is AggregatorEventArgs agevent)
                {
                    NotifyPlease(0, new DataEventArgs(ConsoleCommon.INTERNAL_EVENT.HOST_TASK_RESULT_STATUS_CHANGED, agevent.EventData, "DB"));
                }
            });
            // The numeric arguments 500 and 3000 and the final text go to the aggregator
            // unchanged; the same values are used for all three.
            _taskResultAgregator = new("TaskResult", _taskResultAgregatorHandler, 500, 3000, "DB");

            _hostStateAgregatorHandler += new EventHandler(delegate (object sender, EventArgs e)
            {
                if (e is AggregatorEventArgs agevent)
                {
                    NotifyPlease(0, new DataEventArgs(ConsoleCommon.INTERNAL_EVENT.STATE_CHANGED, agevent.EventData, "DB"));
                }
            });
            _hostStateAgregator = new("HostStateChanged", _hostStateAgregatorHandler, 500, 3000, "monitor");

            _hostInsertAgregatorHandler += new EventHandler(delegate (object sender, EventArgs e)
            {
                if (e is AggregatorEventArgs agevent)
                {
                    NotifyPlease(0, new DataEventArgs(ConsoleCommon.INTERNAL_EVENT.HOST_ADDED, agevent.EventData, "DB"));
                }
            });
            _hostInsertAgregator = new("HostInsert", _hostInsertAgregatorHandler, 500, 3000, "monitor");
        }

        /// <summary>
        /// Maps each INTERNAL_EVENT to exactly one public event, keeping sender and arguments.
        /// LOG_EVENT_TRACING_UPDATE instead reloads event settings with a null connection, and
        /// unmatched events, NOTHING included, are dropped.
        /// </summary>
        public void NotifyPlease(object sender, DataEventArgs eArgs)
        {
            INTERNAL_EVENT evt = INTERNAL_EVENT.NOTHING;
            evt = eArgs.InternalEvent;
            if (evt == INTERNAL_EVENT.RESET_IDLE) ResetIDLENotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.TASK_REMOVED) TaskRemovedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.TASK_SENDING) TaskSendingNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.TASK_SAVED) TaskSavedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.STATE_CHANGED) HostStateChangedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.HOST_ADDED) HostInsertNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.TASK_STATE_CHANGED) TaskStateChangedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.HOST_TASK_RESULT_STATUS_CHANGED) HostTaskResultStatusChangedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.HOST_TASK_RESULT_REMOVED) TaskResultRemovedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.AUTO_TASK_SEND) AutoTaskSendNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.AUTO_TASK_NO_SEND) AutoTaskNoSendNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.LAUNCH_LOCKED) LaunchLockedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.LAUNCH_FREE) LaunchFreeNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.GROUP_ADDED) GroupAddedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.GROUP_REMOVED) GroupRemovedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.GROUP_CHANGED) GroupChangedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.SETTINGS_UPDATED) SettingsUpdatedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.LOG_EVENT_TRACING_UPDATE)
            {
                EventManager.GetEventsSettings(PgEngine, null);
            }
            else if (evt == INTERNAL_EVENT.REPO_UPDATED) RepoUpdatedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.REPO_REMOVED) RepoRemovedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.REPO_ADD) RepoAddNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.DB_SETTINGS_UPDATED) DBSettingsUpdatedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.USER_DELETE) UserDeletedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.USER_PERMISSIONS_CHANGED) UserPermissionsChangedNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.CAUSE_ERROR) NeedErrorNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.RESTART_MONITOR) RestartMonitorNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.RESTART_CONSOLE) RestartConsoleNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.REPO_MOUNT_WINDOW_OPEN) RepoMountWindowOpenNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.REPO_MOUNT_WINDOW_CLOSE) RepoMountWindowCloseNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.UPDATE_WIDGET) UpdateWidgetNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.REPO_SERVICE_NOTIFY) RepoServiceNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.FILTER_ADD) FilterAddNotify?.Invoke(sender, eArgs);
            else if (evt == INTERNAL_EVENT.FILTER_REMOVE) FilterRemoveNotify?.Invoke(sender, eArgs);
            else
            {
                string msg = "workSpace не обрабатывает это сообщение";
            }
        }

        public void OnNeedErrorNotify(object sender, EventArgs eArgs)
        {
            // Only a string sender triggers the deliberate exception; other CAUSE_ERROR senders
            // are ignored.
            if (sender != null && sender is string tempStr)
            {
                CommonData.LogErrorPlus("Сгенерированная пользователем <Ошибка в workSpace>");
                throw new Exception("workSpace exception");
            }
        }

        public void UnlockTasks()
        {
            // Each row gives task id, host id and state. The matching task_result row gets status
            // 4 and a fixed message, and HOST_TASK_RESULT_STATUS_CHANGED is raised with the task
            // id as sender and the host id as data. The SQL contains only the integers read with
            // DBInt.
            List<object[]> locked = PgEngine.GetUnlockTask();
            if (locked != null && locked.Count > 0)
            {
                foreach (object[] taskResult in locked)
                {
                    // A failure on one row is swallowed so the remaining rows are still processed.
                    try
                    {
                        int taskId = taskResult[0].DBInt();
                        int hostId = taskResult[1].DBInt();
                        int stateId = taskResult[2].DBInt();
                        PgEngine.ExecuteSQL($"UPDATE task_result SET status = 4, requestat = Now(), result = 'Ответ о статусе выполнения операции не получен в течение 1 ч' WHERE taskid = {taskId} AND hostid = {hostId}");

                        NotifyPlease(taskId, new DataEventArgs(ConsoleCommon.INTERNAL_EVENT.HOST_TASK_RESULT_STATUS_CHANGED, hostId, "console"));
                    }
                    catch { }
                }
            }
        }
        private void OnDisconnect(object sender, EventArgs eArgs)
        {
            if (!Disconnected)
            {
                Disconnected = true;
                DisconnectNotify?.Invoke(sender, eArgs);
            }
        }
        //отключение сессий в случае отключения настройки ОдноНесколько... 
        public void OnSettingsUpdated(object sender, EventArgs args)
        {
            // Acts only when the setting changes from on to off. Each user with more than one
            // session keeps the highest session id and the others get SessionClosedNotify:
            // sessions 3, 5 and 7 keep 7 and close 3 and 5. The Sessions dictionaries are not
            // changed here.
            bool oldMultiSessionEnabled = MultiSessionEnabled;
            MultiSessionEnabled = area?.ConsoleSettings?.GetBoolParameter("multi_session_enabled") ?? false;
            if (oldMultiSessionEnabled && !MultiSessionEnabled)
            {
                lock (areaLocker)
                {
                    foreach (var pair in UserAreas)
                    {
                        WorkArea area = pair.Value;
                        if (area.Sessions.Count() > 1)
                        { 
                            var lastSessionId = area.Sessions.Keys.OrderBy(id => id).Last();
                            foreach (var pair3 in area.Sessions)
                            {
                                if (pair3.Key == lastSessionId) continue;
                                logger?.LogInfo($"Изменилось значение параметра multi_session_enabled. Сессия {area.Username} {pair3.Key} будет закрыта.");
                                SessionClosedNotify?.Invoke(pair3.Key, EventArgs.Empty);
                            }
                        }
                    }
                }
            }
        }

        private void OnReconnect(object sender, EventArgs eArgs)
        {
            if(Disconnected)
            {
                Disconnected = false;
                logger?.LogInfo("Hurra! workSpace Reconnect!");
                ReconnectNotify?.Invoke(sender, eArgs);
                return;
            }
        }
        private void OnDBNotify(object sender, EventArgs eargs)
        {
            // Messages with no parts, with an unknown channel or with fewer parts than the channel
            // needs are ignored. All parts used must parse as int, or the notice is dropped:
            // "host_state" with ["12", "3"] adds (12, 3).
            if (sender is DBMessage message && message.Parts.Length > 0)
            {
                if (message.Channel == "task_result_status")
                {
                    if (message.Parts.Length >= 3)
                    {
                        // The payload order is host, task, state, as the receivers (host list,
                        // task launcher) read the tuple.
                        if (int.TryParse(message.Parts[0], out int hostId)
                            && int.TryParse(message.Parts[1], out int taskId)
                            && int.TryParse(message.Parts[2], out int taskState))
                            _taskResultAgregator.Add((hostId, taskId, taskState));
                    }
                }
                else if (message.Channel == "host_state")
                {
                    if (message.Parts.Length >= 2)
                    {
                        if (int.TryParse(message.Parts[0], out int hostId)
                            && int.TryParse(message.Parts[1], out int hostState))
                            _hostStateAgregator.Add((hostId, hostState));
                    }
                }
                else if (message.Channel == "host_insert")
                {
                    if (message.Parts.Length >= 2)
                    {
                        if (int.TryParse(message.Parts[0], out int hostId)
                            && int.TryParse(message.Parts[1], out int hostState))
                            _hostInsertAgregator.Add((hostId, hostState));
                    }
                }

            }
        }
        /// <summary>
        /// Постановка информации о статусе монитора от HealtChecker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        public void OnMonitorStatusNotify(object sender, EventArgs eArgs)
        {
            // A bool differing from the current status is stored, and the setter already raises
            // MonitorStatusChangedNotify with the status as sender; the event is then raised again
            // with the original sender and args. Null data always stores null and raises the
            // event.
            if (eArgs  is Console.ConsoleCommon.DataEventArgs args) 
            {
                if (args.EventData is bool monitorStatus)
                {
                    if (monitorStatus != MonitorStatus)
                    {
                        CommonData.LogWarning("Монитор " + (monitorStatus ? "работает" : "не работает"));
                        MonitorStatus = monitorStatus;
                        MonitorStatusChangedNotify?.Invoke(sender, args);
                    }
                }
                if (args.EventData == null)
                {
                    MonitorStatus = null;
                    MonitorStatusChangedNotify?.Invoke(sender, args);
                }
            }
        }
        public bool SlowMonitor { get; set; } = false;
        private bool? _monitorStatus = false;

        /// <summary>
        /// Three states: true means working, false means not working, and null is logged as not
        /// working with the process found. The setter logs and notifies only on a real change.
        /// </summary>
        public bool? MonitorStatus
        {
            get => _monitorStatus;
            set
            {
                if (_monitorStatus != value)
                {
                    _monitorStatus = value;
                    CommonData.LogWarning("Монитор " + (_monitorStatus == true ? "работает" : _monitorStatus == null ? "не работает (процесс найден!)" : "не работает"));
                    MonitorStatusChangedNotify?.Invoke(_monitorStatus, EventArgs.Empty);
                }
            }
        }

        #region Реализация IHostMonitoring для диагностического компонента
        
        IReadOnlyDictionary<int, HostBase> IHostMonitoring.AllHosts 
        { 
            // Returns a read-only wrapper around the host list's live dictionary, so later changes
            // to the list show through it; without data it returns a new empty dictionary.
            get => _mainHostList?.Data is not null 
                ? new ReadOnlyDictionary<int, HostBase>(_mainHostList.Data) 
                : new Dictionary<int, HostBase>(); 
        }

        IEnumerable<HostBase> IHostMonitoring.Hosts
        {
            get
            {
                IEnumerable<HostBase> hosts = _mainHostList?.Data?.Values;
                return hosts ?? Enumerable.Empty<HostBase>();
            }
        }
        IReadOnlyList<HostBase> IHostMonitoring.LicensedHosts
        {
            get => _mainHostList?.LicensedData ?? new List<HostBase>();
        }

        int IHostMonitoring.HostsCount => _mainHostList?.Count() ?? 0;
        bool IHostMonitoring.HasTestHosts => _mainHostList?.HasTest ?? false;
        bool IHostMonitoring.HasVariousOS => _mainHostList?.HasVariousOS ?? false;

        HostBase IHostMonitoring.GetHost(int hostId)
        {
            return _mainHostList?.GetHost(hostId);
        }

        HostBase IHostMonitoring.GetHostByAgentId(string agentId)
        {
            return _mainHostList?.GetHost(agentId);
        }

        string IHostMonitoring.GetHostName(int hostId)
        {
            // The fixed text "Не найден" is returned for both an unknown host and a missing host
            // list.
            return _mainHostList?.GetHostName(hostId) ?? "Не найден";
        }

        string IHostMonitoring.GetHostIds()
        {
            return _mainHostList?.GetHostIDs() ?? string.Empty;
        }

        async Task IHostMonitoring.ReloadHostsAsync()
        {
            if (_mainHostList is not null)
                await _mainHostList.Reload();
        }

        async Task IHostMonitoring.UpdateHostsAsync(string source, IEnumerable<int> hostIds, bool notify)
        {
            if (_mainHostList is not null)
                await _mainHostList.Update(source, hostIds, notify);
        }

        async Task IHostMonitoring.UpdateHostsBlockedByAsync(string hostIds)
        {
            if (_mainHostList is not null)
                await _mainHostList.UpdateHostBlockedByAsync(hostIds);
        }

        async Task<(bool, string)> IHostMonitoring.RemoveTestHostsAsync(string username, string hostnamePattern)
        {
            // Opens its own connection, disposed when the method returns, and passes it to the
            // overload's host-list call.
            if (_mainHostList is null) return (false, "HostBaseList не инициализирован");
            using var con = await PgEngine.GetConnectionAsync("RemoveTestHosts");
            if (!con.IsSuccess) return (false, "Не удалось подключиться к БД");
            
            return await _mainHostList.RemoveTestHostsAsync(con, username, hostnamePattern);
        }

        async Task<(bool, string)> IHostMonitoring.RemoveTestHostsAsync(PGSQL.ConnectionResult con, string username, string hostnamePattern = "")
        {
            if (_mainHostList is null) return (false, "HostBaseList не инициализирован");
            return await _mainHostList.RemoveTestHostsAsync(con, username, hostnamePattern);
        }

        async Task<(bool, string)> IHostMonitoring.RemoveHostsAsync(string hostIds, string username)
        {
            if (_mainHostList is null) return (false, "HostBaseList не инициализирован");
            return await _mainHostList.RemoveHostAsync(hostIds, username);
        }

        (bool, string) IHostMonitoring.AddHostIntoGroup(int[] hosts, int groupId, string username, NpgsqlConnection conn)
        {
            if (_mainHostList is null) return (false, "HostBaseList не инициализирован");
            return _mainHostList.AddHostIntoGroup(hosts, groupId, username, conn);
        }

        (bool, string) IHostMonitoring.RemoveHostFromGroup(int hostId, int groupId, string username, NpgsqlConnection conn)
        {
            if (_mainHostList is null) return (false, "HostBaseList не инициализирован");
            return _mainHostList.RemoveHostFromGroup(hostId, groupId, username, conn);
        }

        (bool, string) IHostMonitoring.RemoveHostsFromGroup(int[] hosts, int[] groups, string username, NpgsqlConnection conn)
        {
            if (_mainHostList is null) return (false, "HostBaseList не инициализирован");
            return _mainHostList.RemoveHostFromGroup(hosts, groups, username, conn);
        }

        async Task<(bool, string)> IHostMonitoring.OccupyHostsAsync(string hostIds, int taskId, bool occupy, string username)
        {
            if (_mainHostList is null) return (false, "HostBaseList не инициализирован");
            return await _mainHostList.OccupyHostAsync(hostIds, taskId, occupy, username);
        }

        async Task<(bool, string)> IHostMonitoring.OccupyTaskHostsAsync(int taskId, string username)
        {
            if (_mainHostList is null) return (false, "HostBaseList не инициализирован");
            return await _mainHostList.OccupyTaskHostsAsync(taskId, username);
        }

        /// <summary>
        /// These three members use _mainHostList without a null check, so they rely on the
        /// constructor having created it.
        /// </summary>
        void IHostMonitoring.UpdateHostInGroups(int[] hosts, NpgsqlConnection conn = null)
        {
            _mainHostList.UpdateHostInGroups(hosts, conn);
        }

        void IHostMonitoring.BlockedByNotify(int hostCount, string username)
        {
            _mainHostList.BlockedByNotify(hostCount, username);
        }

        void IHostMonitoring.RemovedHostsNotify(int hostCount, string username)
        {
            _mainHostList.RemovedHostsNotify(hostCount, username);
        }

        #endregion

        #region События IHostMonitoring

        public event EventHandler HostStateChanged;
        public event EventHandler HostInserted;
        public event EventHandler HostRemoved;
        public event EventHandler HostGroupChanged;
        public event EventHandler HostAgentIdChanged;
        public event EventHandler HostMonitorChanged;
        public event EventHandler HostBlockedByChanged;
        public event EventHandler HostAddedToGroup;
        public event EventHandler HostRemovedFromGroup;
        public event EventHandler HostsAutoUnlocked;
        public event EventHandler HostLicenseChanged;
        public event EventHandler HostListReloaded;
        public event EventHandler HostListChanged;
        public event EventHandler GroupRemoved;
        public event EventHandler HostTaskResultStatusChanged;


        private void SubscribeToHostBaseListEvents()
        {
            // Each handler re-raises with the original sender and args. The task result notice
            // goes to HostTaskResultStatusChangedNotify, the same event NotifyPlease raises for
            // HOST_TASK_RESULT_STATUS_CHANGED.
            if (_mainHostList is null) return;

            _mainHostList.HostStateChangeNotify += (s, e) => 
                HostStateChanged?.Invoke(s, e);
            
            _mainHostList.HostRemovedNotify += (s, e) => 
                HostRemoved?.Invoke(s, e);
            
            _mainHostList.HostTaskResultChangedNotify += (s, e) => 
                HostTaskResultStatusChangedNotify?.Invoke(s, e);
            
            _mainHostList.HostAgentIdChangeNotify += (s, e) => 
                HostAgentIdChanged?.Invoke(s, e);
            
            _mainHostList.HostMonitorChangedNotify += (s, e) => 
                HostMonitorChanged?.Invoke(s, e);
            
            _mainHostList.BlockedByHostChangedNotify += (s, e) => 
                HostBlockedByChanged?.Invoke(s, e);
            
            _mainHostList.HostAddedIntoGroupNotify += (s, e) => 
                HostAddedToGroup?.Invoke(s, e);
            
            _mainHostList.HostRemovedFromGroupNotify += (s, e) => 
                HostRemovedFromGroup?.Invoke(s, e);
            
            _mainHostList.AutoUnlockedNotify += (s, e) => 
                HostsAutoUnlocked?.Invoke(s, e);
            
            _mainHostList.ReloadNotify += (s, e) => 
                HostListReloaded?.Invoke(s, e);
            
            _mainHostList.HostListChangedNotify += (s, e) => 
                HostListChanged?.Invoke(s, e);
            
            _mainHostList.GroupRemovedNotify += (s, e) => 
                GroupRemoved?.Invoke(s, e);
        }

        private void SubscribeToLicenseEvents()
        {
            // Turns the license events into HostLicenseChanged with the host id and a granted
            // flag; only int senders are forwarded, so ReadLicensedHosts' sender 0 produces an
            // event for host 0.
            LicenseOccupyNotify += (s, e) =>
            {
                if (s is int hostId)
                {
                    HostLicenseChanged?.Invoke(this, new HostLicenseChangedEventArgs(hostId, true));
                }
            };
            
            LicenseFreeNotify += (s, e) =>
            {
                if (s is int hostId)
                {
                    HostLicenseChanged?.Invoke(this, new HostLicenseChangedEventArgs(hostId, false));
                }
            };
        }

        #endregion
    }
}
