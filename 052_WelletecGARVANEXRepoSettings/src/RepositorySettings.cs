/*
 * Holds per-repository settings objects and the service that loads them from the PostgreSQL
 * engine. RepositorySettingsService.GetRepository reads each stored row and skips removed rows.
 * For each remaining row it builds a typed subclass whose constructor parses the row's parameter
 * text as JSON into its own properties; GetParameters turns those properties back into that text.
 * The abstract base keeps the shared state: identity, the tri-state Enabled value whose setter
 * raises the defined and changed events, and the timing values that GetEnabled implementations use
 * to reuse recent results. Copy and NewSettings are factories that dispatch on REPO_TYPE and throw
 * InvalidOperationException for types they do not handle.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.PGSQL;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Welletec.GARVANEX.RepoSettings
{
    /// <summary>
    /// Subclasses supply Repotype, IsMounted, GetEnabled, GetParameters and Parse. Almost every
    /// base member is JsonIgnore, so the JSON a subclass writes carries only the subclass's own
    /// unignored properties.
    /// </summary>
    public abstract class RepositorySettings : IDisposable
    {
        /// <summary>
        /// Monitor taken by the Enabled setter, so the compare, the store and the choice of event
        /// happen as one step when several threads report availability.
        /// </summary>
        [JsonIgnore] public object locker = new object();

        /// <summary>
        /// Single-slot gate that WinRepositoryFolderSettings.GetEnabled awaits, so only one
        /// availability check per instance runs at a time.
        /// </summary>
        [JsonIgnore] protected readonly SemaphoreSlim enbSemaphore = new(1);
        [JsonIgnore] protected readonly SemaphoreSlim readSemaphore = new(1);
        [JsonIgnore] public ILogger _logger;
        [JsonIgnore] public HttpClient httpClient = null;
        /// <summary>
        /// Backing value of Enabled. Null means availability has not been determined yet, and that
        /// decides which event the setter raises.
        /// </summary>
        [JsonIgnore] protected bool? enabled = null;

        /// <summary>
        /// Falls back to NullLogger when no factory is given, so _logger is non-null after this
        /// constructor.
        /// </summary>
        public RepositorySettings(int id, string name, bool unixdata, bool use, ILoggerFactory? loggerFactory = null)
        {
            this.Id = id;
            this.Name = name;
            this.Unixdata = unixdata;
            this.Use = use;
            this._logger = loggerFactory?.CreateLogger(GetType()) ?? NullLogger.Instance;
        }

        /// <summary>
        /// Stores the logger exactly as passed. The subclasses call this with null and attach their
        /// own logger afterwards, so _logger may be null and the callers use ?. on it.
        /// </summary>
        public RepositorySettings(ILogger logger, int id, string name, bool unixdata, bool use)
        {
            this.Id = id;
            this.Name = name;
            this.Unixdata = unixdata;
            this.Use = use;

            this._logger = logger;
        }

        /// <summary>
        /// With a source, takes Id, Name, Unixdata and Use from it and ignores the unixdata
        /// argument. With null, yields an in-use entry with Id 0, so Saved is false. No logger is
        /// assigned here.
        /// </summary>
        public RepositorySettings(RepositorySettings source, bool unixdata)
        {
            if (source != null)
            {
                this.Id = source.Id;
                this.Name = source.Name;
                this.Unixdata = source.Unixdata;
                this.Use = source.Use;
            }
            else
            {
                this.Id = 0;
                this.Use = true;
                this.Name = String.Empty;
                this.Unixdata = unixdata;
            }
        }

        /// <summary>
        /// Clones by Repotype, calling the matching subclass copy constructor; the DEB and RPM
        /// copies get a null HttpClient. When the method returns, the result is non-null, because
        /// every path that leaves settings null throws.
        /// </summary>
        public static RepositorySettings? Copy(RepositorySettings source)
        {
            RepositorySettings settings = null;

            switch (source.Repotype)
            {
                case REPO_TYPE.LINUX_DEB_REPOSITORY:
                    if (source is LinuxDebRepositorySettings ssd)
                        if (ssd != null)
                            settings = new LinuxDebRepositorySettings(ssd, (HttpClient)null);
                    break;
                case REPO_TYPE.LINUX_RPM_REPOSITORY:
                    if (source is LinuxRpmRepositorySettings ssr)
                        if (ssr != null)
                            settings = new LinuxRpmRepositorySettings(ssr, (HttpClient)null);
                    break;
                case REPO_TYPE.WIN_REPO_FOLDER:
                    if (source is WinRepositoryFolderSettings wfs)
                        if (wfs != null)
                            settings = new WinRepositoryFolderSettings(wfs);
                    break;
                case REPO_TYPE.WIN_REPO_SERVICE:
                    if (source is WinRepositoryWebServiceSettings wss)
                        if (wss != null)
                            settings = new WinRepositoryWebServiceSettings(wss);
                    break;
                case REPO_TYPE.CONSOLE_API:
                    if (source is ConsoleFileRepositorySettings cs)
                        if (cs != null)
                            settings = new ConsoleFileRepositorySettings(cs);
                    break;
                case REPO_TYPE.SHARE_FOLDER:
                    if (source is ShareFolderRepositorySettings sf)
                        if (sf != null)
                            settings = new ShareFolderRepositorySettings(sf);
                    break;
                default: throw new InvalidOperationException($"RepositorySettings.Copy: Неизвестный тип репозитория {source.Repotype}");
            }

            // Reached when the type pattern fails, for example when Repotype reports SHARE_FOLDER
            // on an object of another class.
            if (settings == null)
                throw new InvalidOperationException($"RepositorySettings.Copy: Не удалось создать копию RepositorySettings {source.Repotype}");

            return settings;
        }

        /// <summary>
        /// Builds a fresh, unsaved settings object for a new repository. The HttpClient and the
        /// welletec flag reach only the DEB and RPM settings. The console settings are built with
        /// an empty string and true.
        /// </summary>
        public static RepositorySettings? NewSettings(REPO_TYPE repoType, ILoggerFactory loggerFactory, HttpClient client, bool welletec = false)
        {
            RepositorySettings settings = null;

            switch (repoType)
            {
                case REPO_TYPE.LINUX_DEB_REPOSITORY:
                    settings = new LinuxDebRepositorySettings(loggerFactory, client, welletec);
                    break;
                case REPO_TYPE.LINUX_RPM_REPOSITORY:
                    settings = new LinuxRpmRepositorySettings(loggerFactory, client, welletec);
                    break;
                case REPO_TYPE.WIN_REPO_FOLDER:
                    settings = new WinRepositoryFolderSettings(loggerFactory);
                    break;
                case REPO_TYPE.WIN_REPO_SERVICE:
                    settings = new WinRepositoryWebServiceSettings(loggerFactory);
                    break;
                case REPO_TYPE.CONSOLE_API:
                    settings = new ConsoleFileRepositorySettings(loggerFactory, "", true);
                    break;
                case REPO_TYPE.SHARE_FOLDER:
                    settings = new ShareFolderRepositorySettings(loggerFactory);
                    break;
                default: throw new InvalidOperationException($"RepositorySettings.GetSettings: Неизвестный тип репозитория {repoType}");
            }

            return settings;
        }

        #region -------------- События --------------------------
        /// <summary>
        /// The Enabled setter raises the first two. RepoRemovedNotify is raised at most once, by
        /// Remove.
        /// </summary>
        public virtual event EventHandler RepoEnabledChangedNotify;
        public virtual event EventHandler RepoEnabledDefinedNotify;
        public virtual event EventHandler RepoRemovedNotify;

        protected void RaiseEnabledDefinedNotify(object sender, EventArgs eArgs) => RepoEnabledDefinedNotify?.Invoke(sender, eArgs);
        protected void RaiseEnabledChangedNotify(object sender, EventArgs eArgs) => RepoEnabledChangedNotify?.Invoke(sender, eArgs);
        #endregion -----------------------------------------------

        [JsonIgnore] public bool Buf { get; set; }


        [JsonIgnore]
        public string RepoTypeName => this.GetTypeName();


        [JsonIgnore] public int DisabledCode { get; set; }


        /// <summary>
        /// Database key. The value 0 marks an entry not yet stored, which is what Saved tests.
        /// </summary>
        [JsonIgnore] public int Id { get; set; }

        [JsonIgnore]
        public abstract REPO_TYPE Repotype { get; }


        [JsonIgnore] public int SubRepoId { get; set; }

        [JsonIgnore]
        public bool Unixdata { get; set; }

        [JsonIgnore]
        public virtual bool Use { get; set; }

        /// <summary>
        /// Set only through Remove. RepositorySettingsService.DelRepoSettings drops entries that
        /// carry this flag.
        /// </summary>
        [JsonIgnore]
        public bool Removed { get; private set; }

        /// <summary>
        /// Idempotent: the first call sets the flag and raises RepoRemovedNotify, and later calls
        /// do nothing, so subscribers hear about a removal once.
        /// </summary>
        public void Remove()
        {
            if (!Removed)
            {
                Removed = true;
                RepoRemovedNotify?.Invoke(this, EventArgs.Empty);
            }
        }

        [JsonIgnore] public bool Updated { get; set; }

        /// <summary>
        /// The setter runs under locker and raises nothing when the value is unchanged. A change
        /// from null to true or false raises RepoEnabledDefinedNotify. A change from a known value
        /// to any other value, including back to null, raises RepoEnabledChangedNotify. For
        /// example, null→true gives Defined, true→false gives Changed, and false→null gives
        /// Changed. Handlers run while locker is held.
        /// </summary>
        [JsonIgnore]
        public bool? Enabled
        {
            // Поле доступно по чтению, чтобы не выполнять тяжелые проверки при генерации кодогенерацией SASS   
            get { return enabled; }
            set
            {
                lock (this.locker)
                {
                    if (value != this.enabled)
                    {
                        var ar = this.enabled;
                        this.enabled = value;
                        if (ar == null)
                        {
                            if (this.enabled != null)
                                this.RaiseEnabledDefinedNotify(this, EventArgs.Empty);
                        }
                        else
                        {
                            this.RaiseEnabledChangedNotify(this, EventArgs.Empty);
                        }
                    }
                }
            }
        }

        [JsonIgnore]
        public abstract bool IsMounted { get; }

        /// <summary>
        /// True once the entry has a positive database key.
        /// </summary>
        [JsonIgnore]
        public bool Saved { get => this.Id > 0; }

        [JsonIgnore]
        public string DisabledMessage { get; set; } = "";


        /// <summary>
        /// Each override of GetWriteEnabled resets this to false before recomputing it, so it
        /// reflects only the latest check.
        /// </summary>
        [JsonIgnore]
        public bool WriteEnabled { get; set; } = false;

        /// <summary>
        /// With MinValue, the elapsed time since the last check is enormous, so a never-checked
        /// repository is never treated as recently checked.
        /// </summary>
        [JsonIgnore]
        public DateTime CheckupTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// How long a positive availability result may be reused by
        /// WinRepositoryFolderSettings.GetEnabled before it probes again.
        /// </summary>
        [JsonIgnore]
        public virtual int CheckupEnabledMinInterval { get; set; } = 10; // интервал в минутах

        [JsonIgnore]
        public virtual int GetDataMinInterval { get; set; } = 360; // интервал в минутах

        [JsonIgnore]
        public virtual string Name { get; set; } = "";

        /// <summary>
        /// Raw JSON the settings came from. The subclass constructors store it only when Parse
        /// accepts the text.
        /// </summary>
        [JsonIgnore]
        public string Parameters { get; set; } = "";

        /// <summary>
        /// Probes reachability and records the result in Enabled. The force flag lets
        /// implementations that reuse recent results skip that reuse, and requestSource is text for
        /// log messages.
        /// </summary>
        public abstract Task<bool?> GetEnabled(string requestSource, bool force = false, CancellationToken ct = default(CancellationToken));

        public virtual async Task<bool> GetWriteEnabled()
        {
            WriteEnabled = false;
            return WriteEnabled;
        }

        public void SetLogger(ILogger logger)
        {
            this._logger = logger;
        }

        /// <summary>
        /// Display label for each REPO_TYPE, with "??" for any value not listed.
        /// </summary>
        public string GetTypeName()
        {
            switch (this.Repotype)
            {
                case REPO_TYPE.LINUX_DEB_REPOSITORY: return "DEB-репозиторий Linux";
                case REPO_TYPE.LINUX_RPM_REPOSITORY: return "RPM-репозиторий Linux";
                case REPO_TYPE.WIN_REPO_FOLDER: return "Windows-репозиторий";
                case REPO_TYPE.WIN_REPO_SERVICE: return "Служба Windows-репозиториев";
                case REPO_TYPE.CONSOLE_API: return "Файловый репозиторий";
                case REPO_TYPE.SHARE_FOLDER: return "Общая папка";
                default: return "??";
            }
        }

        /// <summary>
        /// Produces the JSON kept in the parameters column of the database row; Parse reads it
        /// back.
        /// </summary>
        public abstract string GetParameters();

        /// <summary>
        /// Fills this object from parameter text and returns false when the text is empty or cannot
        /// be read.
        /// </summary>
        public abstract bool Parse(ILogger logger, string parameters);

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Settings for a plain shared folder. The JSON holds a Windows location and a Linux location,
    /// and Parse picks one of them as Location for the running OS.
    /// </summary>
    public class ShareFolderRepositorySettings : RepositorySettings
    {
        /// <summary>
        /// The JSON deserializer builds instances through this constructor, giving the default
        /// name, Id 0, Use true and no logger.
        /// </summary>
        [JsonConstructor]
        public ShareFolderRepositorySettings(bool unixdata = false) : base((ILogger)null, 0, "Общая папка", unixdata, true)
        {
        }

        public ShareFolderRepositorySettings(ILoggerFactory? loggerFactory, bool unixdata = false) : base((ILogger)null, 0, "Общая папка", unixdata, true)
        {
            SetLogger(loggerFactory?.CreateLogger<ShareFolderRepositorySettings>());
        }

        /// <summary>
        /// Takes identity through the base copy constructor and then copies the three locations.
        /// The source must be non-null, because source.Unixdata is evaluated before the base call.
        /// </summary>
        public ShareFolderRepositorySettings(ShareFolderRepositorySettings source) : base(source, source.Unixdata)
        {
            if (source != null)
            {
                this.Win_Location = source.Win_Location;
                this.Lin_Location = source.Lin_Location;
                this.Location = source.Location;
            }
        }

        /// <summary>
        /// Database-loading path. Parameters is kept only if Parse accepts the text; otherwise it
        /// stays empty.
        /// </summary>
        public ShareFolderRepositorySettings(ILoggerFactory? loggerFactory, int id, string name, bool unixdata, string parameters, bool use) : base((ILogger)null, id, name, unixdata, use)
        {
            this._logger = loggerFactory?.CreateLogger<WinRepositoryFolderSettings>();
            if (Parse(this._logger, parameters))
                this.Parameters = parameters;
        }


        [JsonIgnore]
        public override REPO_TYPE Repotype { get; } = REPO_TYPE.SHARE_FOLDER;

        /// <summary>
        /// These three properties are the only members without JsonIgnore, so they alone make up
        /// GetParameters' output.
        /// </summary>
        public string Win_Location { get; set; } = string.Empty;
        public string Lin_Location { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;

        /// <summary>
        /// Clears Enabled first, so a previously known state raises RepoEnabledChangedNotify and
        /// the new result then raises RepoEnabledDefinedNotify. With an empty Location the result
        /// stays null. Every call probes the path: force is not consulted and no earlier result is
        /// reused.
        /// </summary>
        public override async Task<bool?> GetEnabled(string requestSource, bool force = false, CancellationToken ct = default(CancellationToken))
        {
            this.Enabled = null;
            if (!string.IsNullOrEmpty(this.Location))
            {
                (bool, string) t = await CommonFunc.PathEnabled(this.Location, ct, 5);
                this.Enabled = t.Item1;
            }

            return this.Enabled;
        }

        /// <summary>
        /// Write access is tested only after a fresh availability check returns true. A result of
        /// null or false leaves WriteEnabled false.
        /// </summary>
        public override async Task<bool> GetWriteEnabled()
        {
            this.WriteEnabled = false;
            bool? fe = await GetEnabled("GetWriteEnabled");

            if (fe == true)
            {
                this.WriteEnabled = CommonFunc.FolderWriteEnabled(this.Location);
            }

            return this.WriteEnabled;
        }

        /// <summary>
        /// Управление монтированием удалённого репозитория - не реализовано
        /// </summary>
        [JsonIgnore]
        public override bool IsMounted
        {
            get
            {
                return false;
            }
        }

        public override string GetParameters()
        {
            return JsonSerializer.Serialize(this, CommonSerializeOptions.Get());
        }

        /// <summary>
        /// Deserializes into a temporary instance and copies both locations, then picks Location
        /// for the running OS. For example, with Lin_Location "/mnt/a" and Win_Location "D:\a",
        /// Location becomes "/mnt/a" on Linux or macOS and "D:\a" on Windows. Exceptions are logged
        /// and turn into false.
        /// </summary>
        public override bool Parse(ILogger logger, string parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                try
                {
                    // A JSON literal null deserializes to null, and the fallback instance then
                    // supplies empty locations.
                    ShareFolderRepositorySettings? dst = JsonSerializer.Deserialize<ShareFolderRepositorySettings>(parameters, CommonSerializeOptions.Get()) ?? new ShareFolderRepositorySettings(this.Unixdata);
                    if (dst != null)
                    {
                        dst.SetLogger(logger);
                        this.Win_Location = dst.Win_Location;
                        this.Lin_Location = dst.Lin_Location;
                        this.Location = RuntimeInformation.IsOSPlatform(OSPlatform.OSX) || RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? this.Lin_Location : this.Win_Location;
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        logger.LogError("Ошибка парсинга параметров ShareFolderRepository: " + parameters + ":\n" + ex.Message);
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// In-memory registry of repository settings keyed by database id. It is filled from the
    /// PostgreSQL engine when one exists and reports Enabled.
    /// </summary>
    public class RepositorySettingsService
    {
        public bool dbEnabled { get; set; } = false;
        private PGSQLEngine _pgEngine { get; set; }

        public ILoggerFactory loggerFactory;
        public ILogger logger;

        public ConcurrentDictionary<int, RepositorySettings> ReposSettings { get; set; } = new ConcurrentDictionary<int, RepositorySettings>();

        /// <summary>
        /// Stores in dbEnabled whether the engine exists and is enabled. The registry is reloaded
        /// only in that case; otherwise its current contents stay.
        /// </summary>
        public void DBConnect(PGSQLEngine pgEngine)
        {
            this.dbEnabled = pgEngine != null && pgEngine.Enabled;
            if (this.dbEnabled)
            {
                this.GetRepository(pgEngine);
            }
        }

        /// <summary>
        /// Reads the engine from dbe, so dbe must not be null, and loads settings at once. Without
        /// an engine the registry starts empty and dbEnabled stays false.
        /// </summary>
        public RepositorySettingsService(DBE dbe, ILoggerFactory loggerFactory)
        {
            this.loggerFactory = loggerFactory;
            logger = loggerFactory?.CreateLogger<RepositorySettingsService>();
            CommonData.ConsoleInfo("RepositorySettingsService created.");
            var pgEngine = dbe.PgEngine;
            if (pgEngine != null)
            {
                this._pgEngine = pgEngine;
                DBConnect(pgEngine);
            }
        }

        /// <summary>
        /// Removes every entry whose Removed flag is set. Removing while enumerating is allowed
        /// here because the ConcurrentDictionary enumerator tolerates concurrent changes.
        /// </summary>
        public void DelRepoSettings(int id)
        {
            foreach (KeyValuePair<int, RepositorySettings> kv in this.ReposSettings)
            {
                if (kv.Value.Removed)
                    this.ReposSettings.TryRemove(kv.Key, out _);
            }
        }

        /// <summary>
        /// Replaces the entry only if it exists and is still the instance just read. TryUpdate
        /// compares against that snapshot, so a missing id or a concurrent replacement makes the
        /// call a silent no-op.
        /// </summary>
        public void UpdateSettings(int id, RepositorySettings newSettings)
        {
            if (this.ReposSettings.TryGetValue(id, out RepositorySettings settings))
            {
                this.ReposSettings.TryUpdate(id, newSettings, settings);
            }
        }


        /// <summary>
        /// Matches each value's Id property rather than the key, over a snapshot list, and returns
        /// null when nothing matches.
        /// </summary>
        public RepositorySettings Find(int id)
        {
            return ReposSettings.Values.ToList().Find(r => r.Id == id);
        }


        /// <summary>
        /// Tests the dictionary key only.
        /// </summary>
        public bool Any(int id)
        {
            return this.ReposSettings.ContainsKey(id);
        }

        /// <summary>
        /// Clears the registry first, so a null engine or an empty result leaves it empty. Each row
        /// is read by position: 0 id, 1 name, 2 type, 3 unixdata, 4 JSON parameters, 5 use, 6
        /// removed flag. Removed rows and types missing from the switch are skipped. On duplicate
        /// ids, TryAdd keeps the first row.
        /// </summary>
        public void GetRepository(PGSQLEngine pgEngine)
        {

            this.ReposSettings.Clear();

            if (pgEngine != null)
            {
                List<object[]> rows = pgEngine.GetAllRepository();
                if (rows != null && rows.Count() > 0)
                {
                    foreach (object[] row in rows)
                    {
                        // Holds the row's columns. The parameter text stays in a local and goes
                        // straight to the subclass constructor, which parses it.
                        var rdb = new RepoDBSettings();
                        // загружаем данные из базы
                        
                        rdb.Id = CommonFunc.DBInt(row[0]);
                        rdb.Name = CommonFunc.DBString(row[1]);
                        rdb.Repotype = (REPO_TYPE)CommonFunc.DBInt(row[2]);
                        rdb.Unixdata = CommonFunc.DBBool(row[3]);
                        string parameters = CommonFunc.DBString(row[4]);
                        rdb.Use = CommonFunc.DBBool(row[5]);
                        bool repoRemoved = CommonFunc.DBBool(row[6]);

                        // ----- Обработка удалённых репозиториев -------------
                        // если репозиторий не удалён
                        if (!repoRemoved)
                        {
                            // The row's Unixdata is passed only to the share-folder and console
                            // constructors.
                            switch (rdb.Repotype)
                            {
                                case REPO_TYPE.SHARE_FOLDER:
                                    this.ReposSettings.TryAdd(rdb.Id, new ShareFolderRepositorySettings(this.loggerFactory, rdb.Id, rdb.Name, rdb.Unixdata, parameters, rdb.Use));
                                    break;
                                case REPO_TYPE.WIN_REPO_FOLDER:
                                    this.ReposSettings.TryAdd(rdb.Id, new WinRepositoryFolderSettings(this.loggerFactory, rdb.Id, rdb.Name, parameters, rdb.Use));
                                    break;
                                case REPO_TYPE.WIN_REPO_SERVICE:
                                    this.ReposSettings.TryAdd(rdb.Id, new WinRepositoryWebServiceSettings(this.loggerFactory, rdb.Id, rdb.Name, parameters, rdb.Use));
                                    break;
                                case REPO_TYPE.LINUX_DEB_REPOSITORY:
                                    this.ReposSettings.TryAdd(rdb.Id, new LinuxDebRepositorySettings(this.loggerFactory, rdb.Id, rdb.Name, parameters, rdb.Use));
                                    break;
                                case REPO_TYPE.LINUX_RPM_REPOSITORY:
                                    this.ReposSettings.TryAdd(rdb.Id, new LinuxRpmRepositorySettings(this.loggerFactory, rdb.Id, rdb.Name, parameters, rdb.Use));
                                    break;
                                case REPO_TYPE.CONSOLE_API:
                                    this.ReposSettings.TryAdd(rdb.Id, new ConsoleFileRepositorySettings(this.loggerFactory, rdb.Id, rdb.Name, rdb.Unixdata, parameters, rdb.Use));
                                    break;
                            }
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Carrier for one repository row as read from the database.
    /// </summary>
    public class RepoDBSettings
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public REPO_TYPE Repotype { get; set; }
        public bool Unixdata { get; set; }
        public string Parameters { get; set; }
        public bool Use { get; set; }
        public RepoDBSettings()
        {

        }
    }


    /// <summary>
    /// SSH access data that adds a codename and the upload and script paths to the base fields.
    /// </summary>
    public class SshRepoAccessData : SshAccessData
    {
        public string Codename { get; set; } = string.Empty;
        public string UploadPath { get; set; } = "";
        public string ScriptPath { get; set; } = "";
        public SshRepoAccessData() : base()
        {
        }

        /// <summary>
        /// When EncryptedPassword is non-blank, first sets Password on this instance by decrypting
        /// it. The source and the copy then both carry the plain password alongside the encrypted
        /// form. Only the listed properties are copied.
        /// </summary>
        public override SshRepoAccessData Copy()
        {
            if (!string.IsNullOrWhiteSpace(this.EncryptedPassword))
            {
                this.Password = Welletec.GARVANEX.Common.Crypt.SimpleCrypt.Decrypt(this.EncryptedPassword, "SshRepoAccessData.Copy", false).Item2;
            }

            return new SshRepoAccessData()
            {
                Host = this.Host,
                Username = this.Username,
                EncryptedPassword = this.EncryptedPassword,
                Password = this.Password,
                ScriptPath = this.ScriptPath,
                UploadPath = this.UploadPath,
                Passphrase = this.Passphrase,
                UseRsync = this.UseRsync,
                Codename = this.Codename
            };
        }

    }

    /// <summary>
    /// Windows share repository. All location, mount and credential state lives in RepoFolder,
    /// which is also the only member written to the parameters JSON.
    /// </summary>
    public class WinRepositoryFolderSettings : RepositorySettings
    {
        /// <summary>
        /// Starts true, matching the Use value the parameterless constructors pass to the base.
        /// </summary>
        [JsonIgnore]
        private bool use = true;
        /// <summary>
        /// C# runs field initializers before the base constructor body, so RepoFolder already
        /// exists when the base constructor assigns Use and that assignment dispatches to the
        /// override below.
        /// </summary>
        public MountedFolder RepoFolder { get; set; } = new MountedFolder();

        [JsonConstructor]
        public WinRepositoryFolderSettings() : base((ILogger)null, 0, "Windows-Репозиторий ЦОК", false, true)
        {
        }

        public WinRepositoryFolderSettings(ILoggerFactory? loggerFactory) : base((ILogger)null, 0, "Windows-Репозиторий ЦОК", false, true)
        {
            SetLogger(loggerFactory?.CreateLogger<WinRepositoryFolderSettings>());
        }

        /// <summary>
        /// Database-loading path. When Parse rejects the text, an error is logged and Parameters
        /// stays empty.
        /// </summary>
        public WinRepositoryFolderSettings(ILoggerFactory? loggerFactory, int id, string name, string parameters, bool use) : base((ILogger)null, id, name, false, use)
        {
            this._logger = loggerFactory?.CreateLogger<WinRepositoryFolderSettings>();
            if (Parse(this._logger, parameters))
                this.Parameters = parameters;
            else
                this._logger?.LogError("Не удалось распарсить параметры Win-репозитория: \n" + parameters);

        }

        /// <summary>
        /// Takes identity through the base constructor and folder state through CopyFrom, and
        /// shares the source's logger.
        /// </summary>
        public WinRepositoryFolderSettings(WinRepositoryFolderSettings source) : base(source, false)
        {
            if (source != null)
            {
                this._logger = source._logger;
                CopyFrom(source);
            }
        }

        /// <summary>
        /// Use is assigned through its override, so a change of value switches RepoFolder on or off
        /// before the folder state is copied over.
        /// </summary>
        public void CopyFrom(WinRepositoryFolderSettings source)
        {
            this.Id = source.Id;
            this.Name = source.Name;
            this.Use = source.Use;
            RepoFolder.CopyFrom(source.RepoFolder);
        }

        /// <summary>
        /// Compares RepoFolder only, so entries that differ in Id, Name or Use still compare equal
        /// when their folders do.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj != null)
            {
                if (obj is WinRepositoryFolderSettings rs)
                    if (rs != null)
                        return rs.RepoFolder.Equals(this.RepoFolder);
            }
            return false;
        }

        [JsonIgnore]
        public override REPO_TYPE Repotype { get; } = REPO_TYPE.WIN_REPO_FOLDER;

        [JsonIgnore]
        public override int CheckupEnabledMinInterval { get; set; } = 10; // интервал в минутах

        [JsonIgnore]
        public override int GetDataMinInterval { get; set; } = 180; // интервал в минутах


        /// <summary>
        /// Acts only on a real change: a flip calls RepoFolder.On or RepoFolder.Off, and setting
        /// the same value again does nothing.
        /// </summary>
        [JsonIgnore]
        public override bool Use 
        { 
            get
            {   return use; } 
            set
            {
                if (use != value)
                {
                    this.use = value;
                    if (this.use)
                    {
                        RepoFolder.On();
                    }
                    else
                    {
                        RepoFolder.Off();
                    }
                }
            }
        }

        public override async Task<bool> GetWriteEnabled()
        {
            this.WriteEnabled = false;
            return this.WriteEnabled;
        }

        /// <summary>
        /// On Windows, returns the share location. Elsewhere, returns the local mount path when the
        /// folder is mounted and that path is set, and otherwise falls back to the share location.
        /// </summary>
        [JsonIgnore]
        public string Path
        {
            get
            {
                if (OperatingSystem.IsWindows())
                    return this.RepoFolder.iPath.Location;
                else if (this.RepoFolder.Mounted && !string.IsNullOrEmpty(this.RepoFolder.iMountPath.Location))
                    return this.RepoFolder.iMountPath.Location;
                else
                    return this.RepoFolder.iPath.Location;
            }
        }

        /// <summary>
        /// For an unmounted folder, returns the first piece that CommonFunc.DismemberPath gives for
        /// Path, or Path itself if it gives none. A mounted folder returns Path.
        /// </summary>
        [JsonIgnore]
        public string ResourcePath {
            get 
            {
                if (!RepoFolder.Mounted)
                {
                    var parts = Welletec.GARVANEX.Common.CommonFunc.DismemberPath(Path);
                    if (parts.Length > 0)
                        return parts[0];
                }
                return Path;
            } 
        }

        [JsonIgnore]
        public string ShareLocation
        {
            get { return RepoFolder.iPath.Location; }
        }

        [JsonIgnore]
        public bool UseNeworkCredentials
        {
            get
            {
                return this.RepoFolder.UseNetworkCredential;
            }
        }
        [JsonIgnore]
        public bool NetworkDriveMapped
        {
            get
            {
                return RepoFolder.NetworkDriveMapped;
            }
        }

        public string NetworkCredentialsInfo()
        {
            return RepoFolder.NetworkCredentialsInfo();
        }

        [JsonIgnore]
        public override bool IsMounted
        {
            get
            {
                return this.RepoFolder.IsMountPoint;
            }
        }

        public async Task<(bool?, string)> UmountAuto()
        {
            return await this.RepoFolder.UmountShare(true, "UmountAuto", false);
        }

        [JsonIgnore]
        public string MountLocation
        {
            get { return RepoFolder.iMountPath.Location; }
        }

        /// <summary>
        /// Held under enbSemaphore, which is released in finally even if a check throws. A true
        /// result younger than CheckupEnabledMinInterval is returned without probing unless force
        /// is set. With the interval at 10, a check made 4 minutes ago is reused, while one made 11
        /// minutes ago is probed again. DisabledMessage and DisabledCode are cleared on every call,
        /// including reused ones.
        /// </summary>
        public override async Task<bool?> GetEnabled(string requestSource, bool force = false, CancellationToken ct = default)
        {
            await this.enbSemaphore.WaitAsync();
            bool? enb = this.Enabled;
            this.DisabledMessage = string.Empty;
            this.DisabledCode = 0;
            // Marks a reused result so that finally keeps the old CheckupTime. Refreshing the time
            // there would let frequent calls reuse a true result indefinitely.
            bool cached = false;
            try
            {
                // проверяем, что ранее был успешно проверен и не истек интервал
                if (this.Enabled == true && !force)
                {
                    DateTime time = DateTime.Now;
                    TimeSpan timeSpan = time.Subtract(this.CheckupTime);
                    if (timeSpan.TotalMinutes < this.CheckupEnabledMinInterval) // if не истек интервал
                    {
                        cached = true;
                        return true;
                    }
                }

                // A mount point is checked through RepoFolder. Otherwise the network drive is
                // mapped before the share path itself is probed.
                if (RepoFolder.IsMountPoint)
                {
                    (bool?, int, string?) mr = await RepoFolder.CheckupMountPointEnabled("WinRepo(" + Name + ")Settings.GetEnabled << " + requestSource, ct, CommonData.SoftEnabled("smbclient", false));
                    enb = mr.Item1;
                    DisabledMessage = mr.Item3 ?? "";
                    DisabledCode = mr.Item2;
                    if (enb == false)
                        _logger?.LogWarning("Win-репо " + Name + " " + RepoFolder.iPath.Location + " НЕДОСТУПЕН!!!! Является точкой монтирования!!!! << " + requestSource);
                }
                else
                {
                    // With no share location configured, nothing is probed and enb keeps the
                    // Enabled value read on entry.
                    if (!string.IsNullOrWhiteSpace(ShareLocation))
                    {
                        await RepoFolder.MapNetworkDrive("GetEnabled " + Name + " << " + requestSource, 10, false);
                        enb = (await CommonFunc.PathEnabled(ShareLocation, ct, 10)).Item1;
                        if (enb == false)
                        {
                            _logger?.LogWarning("Win-репо " + Name + " " + ShareLocation + " НЕДОСТУПЕН!!!! НЕДОСТУПЕН!!!! << " + requestSource + " " + (UseNeworkCredentials ? NetworkCredentialsInfo() : ""));
                        }
                    }
                }
            }
            finally
            {
                // Runs even after an exception. A check that throws before producing a result
                // leaves Enabled at the value read on entry, while CheckupTime is still refreshed.
                this.Enabled = enb;
                if (!cached)
                    this.CheckupTime = DateTime.Now;
                this.enbSemaphore.Release();
            }

            return this.Enabled;
        }

        public async Task<(bool, string)> MountShare(string requestSource)
        {
            return await this.RepoFolder.MountShare("WinRepoSettings.MountShare << " + requestSource);
        }
        /// <summary>
        /// RepoFolder.GetLocation runs before serializing, so whatever it updates is part of the
        /// JSON.
        /// </summary>
        public override string GetParameters()
        {
            this.RepoFolder.GetLocation();
            return JsonSerializer.Serialize(this, CommonSerializeOptions.Get());
        }

        /// <summary>
        /// Deserializes a temporary instance, runs SetLocation on its folder and copies that folder
        /// into this one. A stored encrypted mount password is then decrypted into MountPassword.
        /// When CommonData.VersionUp511 is set, Decrypt is called with its last argument true, and
        /// on success the password is encrypted again into MountEncryptedPassword. Exceptions are
        /// logged and yield false.
        /// </summary>
        public override bool Parse(ILogger logger, string parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                try
                {
                    WinRepositoryFolderSettings? dst = JsonSerializer.Deserialize<WinRepositoryFolderSettings>(parameters, CommonSerializeOptions.Get()) ?? new WinRepositoryFolderSettings();
                    if (dst != null)
                    {
                        dst.RepoFolder.SetLocation();
                        this.RepoFolder.CopyFrom(dst.RepoFolder);
                        if (!string.IsNullOrWhiteSpace(this.RepoFolder.MountEncryptedPassword))
                        {
                            if (CommonData.VersionUp511)
                            {
                                var (ok, pwd) = Welletec.GARVANEX.Common.Crypt.SimpleCrypt.Decrypt(this.RepoFolder.MountEncryptedPassword, "WinRepositorySettings.Parse", true);
                                if (ok)
                                {
                                    this.RepoFolder.MountPassword = pwd;
                                    this.RepoFolder.MountEncryptedPassword = Welletec.GARVANEX.Common.Crypt.SimpleCrypt.Encrypt(this.RepoFolder.MountPassword, false);
                                }
                            }
                            else
                            {
                                this.RepoFolder.MountPassword = Welletec.GARVANEX.Common.Crypt.SimpleCrypt.Decrypt(this.RepoFolder.MountEncryptedPassword, "WinRepositorySettings.Parse", false).Item2;
                            }

                        }
                        // Having mount data alone is enough to set Mounted, whatever the stored
                        // JSON held.
                        if (this.RepoFolder.HasMountData && !this.RepoFolder.Mounted)
                        {
                            this.RepoFolder.Mounted = true;
                        }
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        logger.LogError("Ошибка парсинга параметров WinRepository: " + parameters + ":\n" + ex.Message);
                    }
                }
            }

            return false;
        }

    }

    /// <summary>
    /// One sub-repository entry in lower-case JSON property names. NotFound is kept out of that
    /// JSON.
    /// </summary>
    public class SubRepo
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("unc")]
        public string UNC { get; set; } = string.Empty;

        [JsonPropertyName("id")]
        public int Id { get; set; } = 0;

        [JsonPropertyName("isLoadingData")]
        public bool IsLoadingData { get; set; } = false;

        [JsonPropertyName("isAvailable")]
        public bool IsAvailable { get; set; } = true;

        [JsonIgnore]
        public bool? NotFound { get; set; } = false;
    }
}
