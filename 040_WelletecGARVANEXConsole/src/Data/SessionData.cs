/*
 * Holds the state of one console session: who is signed in, the work area it uses, and an idle
 * timeout that can force the session closed. The constructor registers the session with Add and
 * subscribes to four WorkSpace events, and Dispose undoes both. SignIn and DeveloperSignIn check
 * access against PostgreSQL, take a WorkArea from the WorkSpace, record the sign-in in
 * console_users and start the idle timers. SignOut reverses these steps. Idle detection uses two
 * SimpleTimers that share the UserLive flag under a lock, and when the long timer expires it calls
 * Close, which raises ForcedCloseNotify. Soft is a separate JSON-serializable description of a
 * software package file.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data.Services;
using Welletec.GARVANEX.PGSQL;
using MudBlazor;
using Npgsql;
using System.Resources;
using System.Text.RegularExpressions;

namespace Welletec.GARVANEX.Console.Data
{
    //== Сессии ==============================================================================
    public class SessionData : GARVANEXScoped
    {
        private readonly ILogger? logger;
        private readonly WorkSpace _workSpace;
        public NotifyService? NotifyService;
        public event EventHandler? ForcedCloseNotify;
        public event EventHandler? AuthorizationNotify;
        public event EventHandler? SettingsUpdatedNotify;
        /// <summary>
        /// Never null after construction: SignOut replaces it with an empty UserInfo, and SignIn
        /// assigns the record it looked up.
        /// </summary>
        public UserInfo user { get; private set; }
        /// <summary>
        /// Null until a sign-in succeeds. The WorkSpace can hand the same area to several sessions
        /// of one username, so it is disposed only after AreaIsUsed reports it free.
        /// </summary>
        public WorkArea? area { get; private set; }
        /// <summary>
        /// Exposes the inherited Id. It is the key passed to Remove and the value compared with the
        /// boxed int sender in OnSessionClosed.
        /// </summary>
        public int SessionId
        {
            get
            {
                return Id;
            }
        }
        
        /// <summary>
        /// The setter writes through at once: it builds the "notify_bottom" parameter for the
        /// current Username and saves it. If SetSelectableParameter returns null, only the
        /// in-memory field changes.
        /// </summary>
        public bool NotifyDrawerBottom
        {
            get
            {
                return notifyDrawerBottom;
            }
            set
            { 
                notifyDrawerBottom = value;
                var param =ConsoleSettings.SetSelectableParameter(null, value, pgEngine, "notify_bottom", Username);
                if (param != null) param.ToDB(pgEngine, Username);
            }
        }
    
        public ConnectionInfo ConnectInfo { get; set; } = new ConnectionInfo() { Name = "noname", RemoteIpAddress = "IP not defined" };

        public bool AfterKilledProcess { get; set; } = false;

        public bool IsNavMenuDrawerOpened { get; set; } = false;

        /// <summary>
        /// This placeholder means "no user": EmptyUsername tests for it, and SignIn rejects it
        /// ignoring case.
        /// </summary>
        public string Username { get; set; } = "Войти";

        /// <summary>
        /// Kept after sign-in so OnReconnect can call SignIn again with the same credentials.
        /// SignOut clears it.
        /// </summary>
        public string Password { get; set; } = "";

        public List<string> SaveLogFilters = new List<string>();

        public bool IsNotifyDrawerOpened { get; set; } = false;

        public bool notifyDrawerBottom = false;
        /// <summary>
        /// Activity flag. ResetIDLE sets it and OnLittleIDLETimer consumes it, always under locker.
        /// </summary>
        private bool UserLive { get; set; } = false;

        public bool Authorized { get; set; } = false;

        public DateTime StartTime { get; } = DateTime.Now;

        /// <summary>
        /// While authorized, shows "????" if ConnectInfo has no sign-in time recorded.
        /// </summary>
        public string AuthorityTime
        {
            get
            {
                if (Authorized)
                {
                    if (ConnectInfo.AuthorityTime.HasValue) return ConnectInfo.AuthorityTime.Value.ToString("dd.MM.yy HH:mm:ss");
                    else return "????";
                }
                else return "Не авторизован";

            }
        }

        public string Launcher
        {
            get
            {
                return "console/computers/tasks/launcher";
            }
        }

        /// <summary>
        /// Only the placeholder and the exact empty string count as empty; a name made of spaces
        /// does not.
        /// </summary>
        public bool EmptyUsername()
        {
            if (Username == "Войти" || Username == "") return true;
            else return false;
        }

        public bool WantAuthorized { get; set; } = false;

        public bool WantChangeDBSettings { get; set; } = false;
        
        /// <summary>
        /// Guards UserLive and the replacement of both idle timers, because timer callbacks and UI
        /// calls can run on different threads.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Idle limit in hours, taken from the "session_timeout" setting. A value of zero or less
        /// turns off the idle timers.
        /// </summary>
        int sessionTimeout = 0;
        
        //==================================================================================
        public SessionData(WorkSpace workSpace, ILoggerFactory? loggerFactory)
        {
            // Registers the session before the event subscriptions; Dispose removes it with
            // Remove(SessionId).
            Add(this);

            _workSpace = workSpace;
            user = new UserInfo();
            logger = loggerFactory?.CreateLogger<SessionData>();
            try
            {
                // Flags the session when the workspace's last recorded event is
                // CONSOLE_EVENT.Start, meaning no other event was logged after the start.
                if (_workSpace.LastEvent != null &&
                   _workSpace.LastEvent.LogEvent == (int) CONSOLE_EVENT.Start)
                {
                    AfterKilledProcess = true;
                }

                // These handlers stay attached until Dispose detaches them, so until then the
                // workspace keeps a reference to this session.
                _workSpace.ReconnectNotify += OnReconnect;
                _workSpace.ResetIDLENotify += OnResetIDLE;
                _workSpace.SessionClosedNotify += OnSessionClosed;
                _workSpace.DBSettingsUpdatedNotify += OnDBSettingsUpdated;
                logger?.LogWarning($"New session id {SessionId}");
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so the session can exist with only some
                // handlers attached.
                logger?.LogErrorPlus("SessionData.Constructor error: " + e.Message);
            }
        }

        /// <summary>
        /// The sender carries a session id as a boxed int. Only the session with that id closes
        /// itself, through Close, which leaves the sign-out to the ForcedCloseNotify subscribers.
        /// </summary>
        private void OnSessionClosed(object? sender, System.EventArgs args)
        {
            if (sender != null) if (sender is int && SessionId == (int)sender)
                {
                    Close("Открыта еще одна сессия");
                }
        }

        /// <summary>
        /// Both timers are created by StartIDLETimer and dropped by SignOut. IDLETimer measures the
        /// full idle limit; IDLELittleTimer samples activity every ten minutes.
        /// </summary>
        SimpleTimer? IDLETimer = null;
        SimpleTimer? IDLELittleTimer = null;
        /// <summary>
        /// Runs in this order: notify, log, stamp signout_time, reset the session fields, stop the
        /// timers, release the area. step records the stage reached for the error log, and any
        /// exception is swallowed there.
        /// </summary>
        public void SignOut(string reason)
        {
            string step = "start";
            try
            {
                if (Authorized)
                {
                    NotifyService?.AddNotify("", "Выход из сессии пользователя " + Username, Severity.Normal, true, false, Username, Username);
                }
                string address = ConnectInfo?.RemoteIpAddress ?? "????";
                logger?.LogInfo($"{DateTime.Now.ToString("HH:mm:ss")}>> session {SessionId} {Username} IP {address} SignOut: {reason}");
                // Writes only when console_users has a launch_address column, the same check
                // SignIn makes before it writes signin_time.
                if (pgEngine != null && pgEngine.Enabled && pgEngine.TableContaintColumn("console_users", "launch_address"))
                {
                    pgEngine?.ExecuteNoQuery($"UPDATE console_users SET signout_time = now() WHERE username = '{Username.SQLEscape()}'");
                }

                user = new UserInfo();
                IsNavMenuDrawerOpened = false;
                IsNotifyDrawerOpened = false;
                Password = "";
                Authorized = false;
                // After signing out, the session is marked as waiting for a new sign-in.
                WantAuthorized = true;
                WantChangeDBSettings = false;

                step = "StopTimers";
                // Both timers are stopped before the references are dropped, so an IDLETimeout
                // from the old sign-in has nothing left to fire.
                IDLELittleTimer?.Stop("");
                IDLETimer?.Stop("");
                IDLELittleTimer = null;
                IDLETimer = null;

                step = "area";
                if (area != null)
                {
                    step = "area free";
                    area.Jobs?.Clear();
                    if (_workSpace == null) throw new Exception("workSpace is null");
                    step = "close session";
                    // The workspace is told first that this session has left the area. The area is
                    // then disposed only if no other session of that username still uses it.
                    _workSpace.SessionClosed(area.Username, this);
                    if (area != null && !_workSpace.AreaIsUsed(area.Username))
                    {
                        step = "area dispose";
                        area.Dispose();
                    }
                    area = null;
                }
            }
            catch (Exception e)
            {
                CommonData.LogError($"!!!SessionData.SignOut step {step} error: {e.Message} ");
            }
        }
        //-----------------------------------------------------------------------------------------
        public void Close(string reason)
        {
            if (Authorized) NotifyService?.AddNotify("", $"Принудительно закрытие сессии {SessionId} {Username}: {reason}", Severity.Normal, true, false, Username, Username);
            logger?.LogInfo($"{DateTime.Now.ToString("HH:mm:ss")}>> Принудительное закрытие сессии {SessionId} {Username}: {reason}");
            ForcedCloseNotify?.Invoke(reason, EventArgs.Empty);
        }

        public bool IsDisposed { get; set; }
        /// <summary>
        /// A second call only logs. Unlike SignOut, this also detaches the area's
        /// SettingsUpdatedNotify handler, but it does not call _workSpace.SessionClosed.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            { 
                logger?.LogInfo($"{DateTime.Now.ToString("HH:mm:ss")}>> Session УЖЕ DISPOSED {SessionId} {Username}");
                return;
            }
            logger?.LogInfo($"{DateTime.Now.ToString("HH:mm:ss")}>> Session DISPOSED {SessionId} {Username}");
            _workSpace.ReconnectNotify -= OnReconnect;
            _workSpace.ResetIDLENotify -= OnResetIDLE;
            _workSpace.SessionClosedNotify -= OnSessionClosed;
            _workSpace.DBSettingsUpdatedNotify -= OnDBSettingsUpdated;
            if (area != null)
            {
                area.SettingsUpdatedNotify -= OnSettingsUpdatedNotify;
                if (!_workSpace.AreaIsUsed(area.Username))
                {
                    area.Dispose();
                }
                area = null;
            }
            Remove(SessionId);
            IsDisposed = true;
        }

        public string RoleName()
        {
            return user.RoleName();
        }

        /// <summary>
        /// The null-forgiving operator only hides the warning: the workspace engine can still be
        /// null, which is why callers test it.
        /// </summary>
        public ConsolePGSQLEngine pgEngine
        {
            get
            {
                return _workSpace.PgEngine!;
            }
        }

        /// <summary>
        /// True only when the session is signed in as "linux" in a development workspace running on
        /// a non-Unix host.
        /// </summary>
        public bool AsUnix
        {
            get
            {
                return Authorized && _workSpace.IsDevelopment &&
                       !_workSpace.IsUnix &&
                       Username == "linux";
            }
        }

        /// <summary>
        /// Requires an authorized username starting with "tester" (case-sensitive) and a
        /// non-production workspace.
        /// </summary>
        public bool Chummy
        {
            get
            {
                return Authorized && Username.StartsWith("tester") && _workSpace.NoProduction;
            }
        }

        /// <summary>
        /// The sender is a username, so every session signed in under that name records activity,
        /// not just the one that raised the event.
        /// </summary>
        public void OnResetIDLE(object? sender, System.EventArgs eArgs)
        {
            if (sender is string username && username == Username)
            {
                ResetIDLE("SessionData.OnResetIDLE");
            }
        }

        //-----------------------------------------------------------------------------------------
        public void OnReconnect(object? sender, System.EventArgs eArgs)
        {
            if(Authorized)
            { 
                if (SignIn(Username, Password, "Reconnect", out var errMsg))
                {
                    CommonData.ConsoleInfo(DateTime.Now.ToString("HH:mm:ss") + ">> Session reconnect successfully " + Username);
                    return;
                }
            }
            SignOut("OnReconnect");
        }
        //-----------------------------------------------------------------------------------------
        public void OnDBSettingsUpdated(object? sender, System.EventArgs eArgs)
        {
            if(Authorized)
            { 
                SignOut("OnReconnect");
            }
        }
        //-----------------------------------------------------------------------------------------
        public bool SetNewPassword(string Username, string Password)
        {
            NpgsqlConnection.ClearAllPools();
            string name = Username ?? "";
            string role = Regex.IsMatch(name, @"^[A-Za-z_][A-Za-z0-9_$]*$") ? name : "\"" + name.Replace("\"", "\"\"") + "\"";
            string sql = $"ALTER USER {role} WITH ENCRYPTED PASSWORD '{Password?.Replace("'", "''")}'";
            return pgEngine?.ExecuteNoQuery(sql).Item2 ?? false;
        }

        /// <summary>
        /// Reacts only to a "session_timeout" change whose new int value differs from the current
        /// one, and then restarts both timers.
        /// </summary>
        private void OnSettingsUpdatedNotify(object? sender, System.EventArgs eargs)
        {
            if(sender is string paramName && paramName == "session_timeout")
            {
                if(eargs is DataEventArgs e && e.EventData is ConsoleParam param)
                {
                    if(param.Name == "session_timeout")
                    {
                        if(param.ValueObject is int timeout && sessionTimeout != timeout)
                        {
                            sessionTimeout = timeout;
                            StartIDLETimer();
                        }
                    }
                }
            }
        }

        //-----------------------------------------------------------------------------------------
        public bool DeveloperSignIn(out string errMsg)
        {
            errMsg = "";
            string username = "Developer";
            string password = "********";
            if (pgEngine != null)
            {
                PostgresSettings sett = new PostgresSettings(_workSpace!._dbe.ConnectParams!);
                
                var engine = ConsolePGSQLEngine.CreatePGEngine("Test", sett, null, out errMsg);
                try
                {
                    if (engine != null && engine.Enabled)
                    {
                        user = new UserInfo()
                        {
                            Password = password,
                            NewData = false,
                            ConsoleUser = true,
                            Developer = true
                        };
                        user.Roles.Add(UserRole.garvanexRuler);
                        Authorized = true;
                        Username = username;
                        Password = password;

                        // The finally block runs on success and on failure, so AuthorizationNotify
                        // fires even when area creation throws and false is returned. Authorized
                        // stays true in that case.
                        try
                        {
                          ConnectInfo.AuthorityTime = DateTime.Now;
                          area = _workSpace.AddUserArea(this);
                          area.SettingsUpdatedNotify += OnSettingsUpdatedNotify;
                          if (pgEngine != null && pgEngine.Enabled && pgEngine.TableContaintColumn("console_users", "launch_address"))
                          {
                            pgEngine?.ExecuteNoQuery($"UPDATE console_users SET signin_time = now(), launch_address = '{ConnectInfo.RemoteIpAddress.SQLEscape()}' WHERE username = '{Username.SQLEscape()}'");
                          }
                          // Seeds the timeout from the area settings. StartIDLETimer then reads
                          // the database value and overrides it if the two differ.
                          sessionTimeout = area?.ConsoleSettings?.GetIntParameter("session_timeout") ?? 0;
                          StartIDLETimer();
                          return true;
                        }
                        catch (Exception e)
                        {
                            logger?.LogErrorPlus($"Ошибка создания UserArea {username}: {e.Message}\n{e.StackTrace}");
                            return false;
                        }
                        finally
                        {
                            logger?.LogWarning($"Пользователь авторизован: {Username} SessionId {SessionId}");
                            AuthorizationNotify?.Invoke(this, EventArgs.Empty);
                        }
                    }

                    logger?.LogErrorPlus("SessionData.DeveloperSignIn: No successfully " + errMsg);
                    return false;
                }
                finally
                {
                    engine?.Dispose();
                }
            }
            else
            {
                errMsg = "Нет подключения";
                return false;
            }
        }

        /// <summary>
        /// Three checks must all pass. First, the user must exist and have roles, checked through
        /// GetConsoleUser using the session's own engine. Next, TryAuthorize must succeed with the
        /// workspace connection parameters but this user's credentials. Finally, the record must be
        /// a console user with roles. Failures leave errMsg set and return false.
        /// </summary>
        public bool SignIn(string username, string password, string reason, out string errMsg)
        {
            errMsg = "";
            if (username.Equals("Войти", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }
            if (pgEngine != null)
            {
                var (getUser, consoleUser, userErr) = GetConsoleUser(username);
                if (!getUser)
                {
                    errMsg = $"Не зарегистрирован пользователь ЦОК {username}";
                    return false;
                }
                PostgresSettings sett = new PostgresSettings(_workSpace!._dbe.ConnectParams!);
                sett.Username = username;
                sett.Password = password;
                if (PGSQLEngine.TryAuthorize(sett, reason, out errMsg))
                {
                    // The looked-up record is stored even when the role check below fails, so
                    // `user` can hold an unauthorized user's data.
                    user = consoleUser;
                    if (user.ConsoleUser && user.Roles.Count > 0)
                    {
                        Authorized = true;
                        Username = username;
                        Password = password;
                    }
                    else
                    {
                        Authorized = false;
                        errMsg = userErr;
                    }
                    // Follows the same pattern as DeveloperSignIn: the finally block notifies and
                    // raises AuthorizationNotify even if creating the area throws.
                    if (Authorized)
                    {
                        try
                        {
                            pgEngine?.SetUserConnected(username);
                            ConnectInfo.AuthorityTime = DateTime.Now;
                            area = _workSpace.AddUserArea(this);
                            area.SettingsUpdatedNotify += OnSettingsUpdatedNotify;
                            if (pgEngine != null && pgEngine.Enabled && pgEngine.TableContaintColumn("console_users", "launch_address"))
                            {
                              pgEngine?.ExecuteNoQuery($"UPDATE console_users SET signin_time = now(), launch_address = '{ConnectInfo.RemoteIpAddress.SQLEscape()}' WHERE username = '{Username.SQLEscape()}'");
                            }
                            StartIDLETimer();
                            return Authorized;
                        }
                        catch (Exception e)
                        {
                            logger?.LogErrorPlus($"Ошибка создания UserArea {username}: {e.Message}\n{e.StackTrace}");
                            return false;
                        }
                        finally
                        {
                            NotifyService?.AddNotify("Авторизация", $"Пользователь авторизован: {Username} SessionId {SessionId}", Severity.Info, send:false, false, Username, Username);
                            logger?.LogWarning($"Пользователь авторизован: {Username} SessionId {SessionId}");
                            AuthorizationNotify?.Invoke(this, EventArgs.Empty);
                        }
                    }
                    return false;
                }

                // The password is passed through ShadePassword before it goes into the log.
                logger?.LogErrorPlus($"SessionData.SignIn({username},{password.ShadePassword(true)}): No successfully {errMsg}");
                return false;
            }
            else
            {
                errMsg = "Нет подключения";
                return false;
            }
        }

        /// <summary>Reloads the signed-in user's record (rights, role) from the database.</summary>
        public async Task<bool> CheckUser()
        {
            // The lookup runs on the thread pool. A user with no roles counts as not found, so
            // `user` is left unchanged and false is returned.
            if (EmptyUsername()) return false;
            var (found, consoleUser, _) = await Task.Run(() => GetConsoleUser(Username));
            if (found && consoleUser != null) user = consoleUser;
            return found;
        }

        /// <summary>
        /// Returns (found, record, error). An existing user with no roles gives (false, user, "").
        /// A missing user gives an empty UserInfo and the engine's last Postgres message, or a
        /// no-connection message when pgEngine is null.
        /// </summary>
        public (bool, UserInfo, string) GetConsoleUser(string username)
        {
            var user = Admin.GetUser(this.pgEngine, username);
            if (user != null)
            {
                return (user.Roles.Count() > 0, user, string.Empty);
            }
            else
            {
                return (false, new UserInfo(), pgEngine == null ? "Не установлено соединение с БД" : pgEngine.PostgresExceptionMessage);
            }
        }

        //-----------------------------------------------------------------------------------------
        private void StartIDLETimer()
        {
            lock (locker)
            {
                UserLive = false;
                IDLELittleTimer?.Stop("SessionData.StartIDLETimer");
                IDLETimer?.Stop("SessionData.StartIDLETimer");

                var param = ConsoleSettings.GetConsoleParamFromDB(pgEngine, "session_timeout", Username);
                if (param != null)
                {
                    if (param.ValueObject is int timeout && sessionTimeout != timeout)
                    {
                        sessionTimeout = timeout;
                    }
                }
                
                if (sessionTimeout > 0)
                {
                    IDLETimer = new SimpleTimer("Session IDLE", sessionTimeout * 3600, IDLETimeout, false);
                    IDLELittleTimer = new SimpleTimer("Session little IDLE", 10 * 60, OnLittleIDLETimer, true);
                }
                else UserLive = true;
            }
        }

        /// <summary>
        /// On each tick, activity seen since the last tick is consumed and IDLETimer.Start is
        /// called again. Only a stretch of sessionTimeout with no such tick lets IDLETimeout fire.
        /// For example, with a 1-hour limit, a user active every 5 minutes keeps restarting the
        /// long timer. Without activity, only developers get a log line.
        /// </summary>
        private void OnLittleIDLETimer()
        {
            lock (locker)
            {
                if (UserLive)
                {
                    UserLive = false;
                    if (user.Developer)
                    {
                        CommonData.LogWarning("Session " + Username + " little IDLE timer : ПОЛЬЗОВАТЕЛЬ РАБОТАЕТ!!!");
                    }
                    IDLETimer?.Start();
                }
                else
                {
                    if (user.Developer)
                    {
                        CommonData.LogWarning($"Session {Username} little IDLE timer : ПОЛЬЗОВАТЕЛЬ НЕ РАБОТАЛ {IDLELittleTimer?.LastStartTime ?? ""} - {DateTime.Now.ToString("HH:mm:ss")} IdleTime {IDLETimer?.LastTimeInfo ?? ""}");
                    }
                }
            }
        }

        /// <summary>
        /// Only sets the flag; the timers notice it on the next ten-minute tick.
        /// </summary>
        public void ResetIDLE(string source)
        {
            lock (locker)
            {
                UserLive = true;
            }
        }

        /// <summary>
        /// The message states the limit in hours, matching the hours-to-seconds factor used in
        /// StartIDLETimer.
        /// </summary>
        private void IDLETimeout()
        {
            Close($"Таймаут. Сессия пользователя {Username} неактивна в течение {sessionTimeout}ч.");
        }
        //-------------------------------------------------------------------------------

        //-------------------------------------------------------------------------------
    }
    //=============================================================================

    //=============================================================================
    public class Soft
    {
        /// <summary>
        /// For files where Alt is true, drops the last six characters and appends "rpm", so a
        /// 20-character name shows its first 14 characters plus "rpm". A name shorter than six
        /// characters would make the range throw.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public string FileNameView {
            get {
                if (Alt) return FileName[..^6] + "rpm";
                else return FileName;
            }
        }
        /// <summary>
        /// Computed from FileName on every read and not serialized.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public bool Alt { get { return OSNuance.Alt(FileName); } }
        public string Description { get; set; } = "";
        public VersionInfo? Version { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public string VersionString { get { return Version?.ToString() ?? string.Empty; } }
        public string FileName { get; set; } = "";
        public string Notes { get; set; } = "";
        public bool Stable { get; set; } = false;
        public string RelativePath { get; set; } = "";
        /// <summary>
        /// A public field, not a property, so System.Text.Json writes it only when the serializer
        /// options include fields.
        /// </summary>
        public System.Reflection.ProcessorArchitecture Architecture = System.Reflection.ProcessorArchitecture.None;
        public string UpdateAddress { get; set; } = "";
        [System.Text.Json.Serialization.JsonIgnore]
        public bool NotFound { get; set; } = false;
        [System.Text.Json.Serialization.JsonIgnore]
        public bool Saved { get; set; } = false;
        public DateTime? UpdateDate { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public string FullRelativeName
        {
            get
            {
                return Path.Combine(RelativePath, FileName);
            }
        }

        /// <summary>
        /// System.Text.Json uses this parameterless constructor and then fills the properties.
        /// </summary>
        [System.Text.Json.Serialization.JsonConstructor]
        public Soft() { }

        public Soft(Soft source)
        {
            Copy(source);
        }

        //для экрана редактирования
        public void Copy(Soft source)
        {
            Description = source.Description;
            FileName = source.FileName;
            Notes = source.Notes;
            UpdateAddress = source.UpdateAddress;
            RelativePath = source.RelativePath;
            Stable = source.Stable;
            NotFound = source.NotFound;
            Version = source.Version;
            Architecture = source.Architecture;
            UpdateDate = source.UpdateDate;
            Saved = source.Saved;
        }
    }
    //=============================================================================
}
