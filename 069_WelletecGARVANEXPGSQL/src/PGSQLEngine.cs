/*
 * Wraps a PostgreSQL database for the application: it builds a connection string from
 * PostgresSettings, probes it with one connection, and then installs a connection manager that
 * later hands out connections for commands. Connect calls TryConnect, and on success OnConnect
 * starts LISTEN subscriptions and raises ConnectNotify; the manager's disconnect and reconnect
 * events flip Enabled and are passed on to subscribers. The OpenConnection family and
 * GetConnection either take a connection from ConnManager or wrap one that is already open in a
 * ConnectionResult, and they return an unsuccessful result rather than throw. Errors become
 * messages with host, database, user, command text and parameters, which are stored in
 * PostgresExceptionMessage and raised through DBErrorNotify. A process-wide ban flag from
 * CommonData blocks new connections and calls Connect again when it is lifted.
 */
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.Text.Json;

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.Metrics;

using Microsoft.Extensions.Logging;

using Npgsql;

namespace Welletec.GARVANEX.PGSQL {
    /// <summary>
    /// Класс 'PGSQL'
    /// </summary>
    public partial class PGSQLEngine : IPGSQL, IDisposable {
#pragma warning disable CS1591
        /// <summary>
        /// Chosen at construction; decides whether a full-function engine gets a
        /// SimpleConnectionManager or an AdvancedConnectionManager in TryConnect.
        /// </summary>
        protected readonly bool _simpleManager;
        #region прослушка
        protected NpgsqlConnection ListenerConn;
        #endregion
        public readonly string Name;
        protected bool disposedValue;
        public readonly ILogger _logger;
        protected readonly ILoggerFactory _loggerFactory;
        protected ConnectionManager ConnManager;
        /// <summary>
        /// True when ConnManager was supplied by a caller of TryConnect; such a manager is detached
        /// but never disposed by this engine.
        /// </summary>
        protected bool _rentedManager;
        private const int msLockTimeoutMin = 30;
        private const int msLockTimeoutMax = 60000;

        public NpgsqlConnection Connection { get; private set; }

        /// <summary>
        /// Потеря соединения с БД
        /// </summary>
        public event EventHandler<EventArgs> DisconnectNotify;
        /// <summary>
        /// Возобновление соединения с БД
        /// </summary>
        public event EventHandler<EventArgs> ReconnectNotify;
        /// <summary>
        /// Установление соединения с БД - выполняется первый раз при недоступности БД на старте
        /// </summary>
        public event EventHandler<EventArgs> ConnectNotify;
        /// <summary>
        /// Превышено число соединений к БД
        /// </summary>
        public event EventHandler<EventArgs> TooManyClientNotify;
        /// <summary>
        /// Получено сообщение от БД
        /// </summary>
        public event EventHandler<EventArgs> DBNotify;
        /// <summary>
        /// Получено сообщения об ошибке от БД
        /// </summary>
        public event EventHandler<EventArgs> DBErrorNotify;
        protected virtual void DBNotifyInvoke(object sender, EventArgs eargs) {
            DBNotify?.Invoke(sender, eargs);
        }
        protected virtual void DBErrorNotifyInvoke(object sender, EventArgs eargs) {
            DBErrorNotify?.Invoke(sender, eargs);
        }
        public bool Banned { get; set; } = false;
        protected NpgsqlConnectionStringBuilder ConnectionStringBuilder { get; set; }
        
        protected bool FullFunctionally { get; set; }  // полнота функциональности подключения зависит от объекта (например, для вебсервисов)
        public PostgresSettings ConnectSettings { get; private set; }
        protected bool noPooling { get; set; }
        public string DBName {
            get {
                return ConnectSettings == null ? "???" : ConnectSettings.Database;
            }
        }
        /// <summary>
        /// Set from the result of TryConnect in Connect and toggled by Disconnect and Reconnect;
        /// those handlers use it to act only on a real state change.
        /// </summary>
        public bool Enabled { get; set; }
        public ConnectionManager ConnectionManager {
            get {
                return ConnManager;
            }
        }
        /// <summary>
        /// Delegates to the current manager, so the figures refer to whichever manager the last
        /// TryConnect installed.
        /// </summary>
        public ( int reserve, int reserveFree) GetReserve( string name, int lastQueueSize = 0 ) {
            return ConnManager.GetReserveSize(name, lastQueueSize);
        }
        /// <summary>
        /// Reports the host, database and user of the last built connection string, using "??" for
        /// each part that is null; the password is not included.
        /// </summary>
        public string ConnectionInfo() {
            string strinf = "";
            strinf = "Connection:";
            if(ConnectionStringBuilder == null) {
                strinf += " Подключение на настроено";
                return strinf;
            }
            strinf += $" DB-Host {ConnectionStringBuilder.Host ?? "??"} DB {ConnectionStringBuilder.Database ?? "??"} User {ConnectionStringBuilder.Username ?? "??"}";
            return strinf;
        }
        /// <summary>
        /// The Enabled guard makes repeated disconnect events from the manager act once: listeners
        /// are closed, DisconnectNotify is raised and one error metric is recorded until Reconnect
        /// sets Enabled again.
        /// </summary>
        protected virtual void Disconnect(object sender, EventArgs eargs) {
            if(Enabled) {
                Enabled = false;
                PostgresExceptionMessage = "Соединение с БД потеряно";
                CloseListenersAsync( );
                DisconnectNotify?.Invoke( this, EventArgs.Empty );
                MonitorMetrics.ErrorMetrics.AddError( GetType( ).Name + "_Disconnect", "Connection error", "Потеря соединения с БД", "", 1 );
            }
        }
        protected virtual void OnTooManyClient(object sender, EventArgs eargs) {
            TooManyClientNotify?.Invoke( this, EventArgs.Empty );
        }
        /// <summary>
        /// Runs only when the engine was disabled, so it pairs with Disconnect; OnConnect reopens
        /// listeners before ReconnectNotify reaches subscribers.
        /// </summary>
        protected virtual void Reconnect(object sender, EventArgs eargs) {
            if(!Enabled) {
                Enabled = true;
                OnConnect( );
                ReconnectNotify?.Invoke( this, EventArgs.Empty );
                MonitorMetrics.ErrorMetrics.AddWarning( GetType( ).Name, "Reconnect", "Соединение с БД востановлено", 1 );
            }

        }
        /// <summary>
        /// Listeners and the agent name trim are needed only for full-function engines; for the
        /// others a connect or reconnect only changes state and events.
        /// </summary>
        protected virtual void OnConnect() {
            if(FullFunctionally) { // чтобы не открывать второй раз
                OpenListeners();
                TrimAgentOSName();
            }
        }
        public string PostgresExceptionMessage { get; set; } = "";
        public List<ErrorStat> err = new List<ErrorStat>();
        #region конструкторы
        public PGSQLEngine(string name, PostgresSettings connectParams, ILoggerFactory loggerFactory, 
                                bool immediatelyConnect = false, bool fullFunc = false, bool simpleManager = false ) {
            Name = name;
            _simpleManager = simpleManager;
            FullFunctionally = fullFunc;
            _loggerFactory = loggerFactory;
            // A null factory is allowed (TryAuthorize passes one), which is why every log call
            // below checks _logger first.
            _logger = loggerFactory?.CreateLogger<PGSQLEngine>( );
            // The ban notification sends the new mode as a bool sender; any other sender is
            // ignored, and lifting the ban (true to false) reconnects with the stored settings.
            CommonData.BannNotify += ((sender, eargs) => {
                if(sender is bool) {
                    bool mode = (bool)sender;
                    if(Banned != mode) {
                        Banned = mode;
                        if(!mode)
                            Connect( );
                    }
                }
            } );
            // Without immediate connection the settings are only stored, and a later Connect()
            // with no argument uses them.
            if(immediatelyConnect) {
                Connect(connectParams);
            } else {
                ConnectSettings = connectParams;
            }
        }
#pragma warning restore CS1591
        #endregion
        #region подключение
        /// <summary>
        /// Подключение к БД на основании установленных параметров
        /// </summary>
        /// <param name="connectSettings">Параметры подключения к БД</param>
        public virtual bool Connect(PostgresSettings connectSettings = null) {
            // A null argument keeps the previously stored settings, which is how the ban handler
            // reconnects.
            if(connectSettings != null)
                ConnectSettings = connectSettings;
            if(ConnectSettings != null) {
                _logger?.LogInformation("********************************************************************");
                if(_logger != null)
                    CommonData.LogWarning(_logger, "Выполняется подключение : " + ConnectSettings.Info());
                _logger?.LogInformation("********************************************************************");
                // Only the connected flag is used; the error text from TryConnect is dropped here
                // and has already been logged by it when a logger exists.
                Enabled = TryConnect(ConnectSettings).connected;
                if(Enabled) {
                    OnConnect( );
                    ConnectNotify?.Invoke(this, EventArgs.Empty);
                    return Enabled;
                }
            } else
                CommonData.LogError(_logger, "Попытка подключения с СonnectSettings = null");
            // Reached both when settings are missing and when TryConnect fails, so a failed
            // attempt always leaves the engine disabled.
            Enabled = false;
            return Enabled;
        }
        /// <summary>
        /// Попытка подключения с заданной временной задержкой
        /// </summary>
        /// <param name="connectParams">Настройки подключения к БД</param>
        /// <param name="desc">Текст описания процесса в случае неудачи</param>
        /// <param name="manager">
        /// Менеджер соединений, который будет использован для авторизации.
        /// Для сторонних вебсервисов (WinAgent, AscidtorService и т.п.) можно использовать null.
        /// Для вебсервиса GarvanexService возможно лучшим решением будет использовать его менеджер соединений.
        /// </param>
        public static bool TryAuthorize(PostgresSettings connectParams, string desc, out string errorMessage, ConnectionManager manager = null) {
            errorMessage = "";
            // A throwaway engine with no logger and no full functionality: TryConnect will not
            // clear pools or start listeners, and without an external manager it ends with a
            // SingleConnectionManager.
            PGSQLEngine en = new PGSQLEngine("Authorize "+connectParams.Username, connectParams, null, false, false);
            // Четко выверенная последовательность для garvanexService:
            // 1. EmptyConnectionManager связывается с БД (предполагается, что в этом случае менеджер не будет создавать свой).
            // 2. PGSQLEngine может использовать внешний менеджер для авторизации.
            var result = en.TryConnect(connectParams, false, manager);
            // The engine is disposed on both paths; only the outcome and the error text leave this
            // method.
            if(result.connected) {
                en.Dispose();
                return true;
            }
            errorMessage = result.opMessage;
            en.Dispose();
            return false;
        }
        protected virtual (bool connected, Exception exception, string opMessage) TryConnect(PostgresSettings connectSettings, bool asAdmin = false, ConnectionManager manager = null) {
            // Before a new attempt the previous manager is unhooked from the three handlers so its
            // events cannot reach this engine, and it is disposed unless it was borrowed.
            if(ConnManager != null) {
                ConnManager.DisconnectNotify -= Disconnect;
                ConnManager.ReconnectNotify -= Reconnect;
                ConnManager.TooManyClientNotify -= OnTooManyClient;
                if(!_rentedManager)
                    ConnManager.Dispose();
            }
            _rentedManager = false;
            // A placeholder manager so ConnManager is never null while the attempt runs; every
            // exit below either keeps it or replaces it.
            ConnManager = new EmptyConnectionManager(CommonData.AppName, null, string.Empty, _loggerFactory);   // для виртуальной настройки
            try {
                // Clearing all Npgsql pools drops idle pooled connections left over from earlier
                // settings before a full-function engine reconnects.
                if(FullFunctionally) 
                    NpgsqlConnection.ClearAllPools();
                if(connectSettings != null) {
                    // Database, user and password must all pass the Empty check; otherwise control
                    // falls to the "not enough parameters" path after this block.
                    if(!connectSettings.Database.Empty() && !connectSettings.Username.Empty() && !connectSettings.Password.Empty()) {
                        // Only the first label of the host name is used; for a host "srv1.corp"
                        // the application name becomes AppName + ".srv1." + the time in
                        // dd.MM.yy_HH.mm form.
                        var part = CommonData.Hostname.Split('.');
                        var applicationName = CommonData.AppName + "." + part[0] + "." + DateTime.Now.ToString("dd.MM.yy_HH.mm");
                        var connectionStringBuilder = new NpgsqlConnectionStringBuilder {
                            KeepAlive = 30,
                            Encoding = "UTF8",
                            Host = connectSettings.Host != null ? connectSettings.Host : "",
                            Port = connectSettings.port,
                            Database = connectSettings.Database != null ? connectSettings.Database : "",
                            Username = connectSettings.Username != null ? connectSettings.Username : "",
                            Password = connectSettings.Password != null ? connectSettings.Password : "",
                            IncludeErrorDetail = true,
                            NoResetOnClose = true,
                            ApplicationName = applicationName,
                            Timeout = 15,
                            ClientEncoding = "UTF8"
                        };
                        // The stored builder is a copy with pooling off and is used for the probe
                        // connection below; the managers are given the original string, which has
                        // no Pooling override.
                        ConnectionStringBuilder = new NpgsqlConnectionStringBuilder(connectionStringBuilder.ConnectionString) {
                            Pooling = false 
                        };
                        NpgsqlConnection conn = null;
                        ConnectionResult result = null;
                        try {
                            // Without an external manager the probe opens its own connection; with
                            // one, a connection is borrowed for up to 120 seconds and its failure
                            // returns at once.
                            if(manager == null) { 
                                conn = new NpgsqlConnection(ConnectionStringBuilder.ConnectionString);
                                conn.Open();
                            } else {  // менеджер для пользователя задан авторизатором (GarvanexService), чтобы не плодить подключения
                                result = manager.GetConnection(GetType().Name + ".TryConnect " + connectSettings.Username, new TimeSpan(0, 0, 120));
                                if(result.IsSuccess) 
                                    conn = result.Connection;
                                else 
                                    return new(false, result.Error, "Не удалось подключиться к БД");
                            }
                            // Each return inside this try runs the finally block first, and that
                            // block decides which manager the engine keeps.
                            return (true, null, "OK");
                        } catch(NpgsqlException ex) {
                            if(_logger != null)
                                CommonData.LogError(_logger, "TryConnect " + connectSettings?.Info(), ex);
                            return (false, ex, ex.Message);
                        } catch (Exception ex) {
							if(_logger != null)
								CommonData.LogError(_logger, "TryConnect " + connectSettings?.Info(), ex);
							return (false, ex, ex.Message);
                        } finally {
                            // This branch runs whenever the external manager produced a result,
                            // successful or not: the borrowed connection goes back, the manager is
                            // adopted as rented and the result is disposed.
                            if(manager != null && result != null) {
                                _rentedManager = true;
                                manager.ReturnConnection(result, "TryConnect");  // возвращаем соединение только тогда, когда менеджер был задан первым вызовом (у авторизатории)
                                ConnManager = manager;
                                result?.Dispose();
                            }
                            else if(conn == null || conn.State != ConnectionState.Open) {
                                ConnManager?.Dispose();
                                ConnManager = new EmptyConnectionManager(CommonData.AppName, null, string.Empty, _loggerFactory);
                            } else if(FullFunctionally) {
                                ConnManager?.Dispose();
                                if(!_simpleManager)
                                    ConnManager = new AdvancedConnectionManager(CommonData.AppName, conn, connectionStringBuilder.ConnectionString, _loggerFactory);
                                else
                                    ConnManager = new SimpleConnectionManager(CommonData.AppName, conn, connectionStringBuilder.ConnectionString, _loggerFactory);
                                ConnManager.DisconnectNotify += Disconnect;
                                ConnManager.ReconnectNotify += Reconnect;
                                ConnManager.TooManyClientNotify += OnTooManyClient;
                            } else {
                                ConnManager?.Dispose();
                                ConnManager = new SingleConnectionManager(CommonData.AppName, conn, connectionStringBuilder.ConnectionString, _loggerFactory);
                            }
                        }
                    }
                    // если не задан database или username или password
                    ConnManager?.Dispose();
                    ConnManager = new EmptyConnectionManager(CommonData.AppName, null, string.Empty, _loggerFactory);
                    if(_logger != null)
                        CommonData.LogError(_logger, "TryConnect: Недостаточно параметров для подключения: " + connectSettings.FullInfo());
                    return (false, null, "Недостаточно параметров для подключения: " + connectSettings.FullInfo());
                }
                // connectSettings itself was null.
                return (false, null, "Недостаточно данных для подключения: connectSettings is null");
            } catch(Exception ex) {
                if(_logger != null)
                    CommonData.LogError(_logger, "TryConnect: ошибка при попытке подключения "+ex.Message + "\n" + ex.StackTrace);
                return (false, ex, ex.Message);
            }
        }
        /// <summary>
        /// The listening task is started without being awaited, so OpenListeners returns at once
        /// and listening begins in the background on the listed channels.
        /// </summary>
        protected virtual void OpenListeners() {
            if(FullFunctionally) {
				string[] channels = new string[] { "task_next_step_enabled", "task_command_state", "task_composite_status", "task_result_status", "db_error", "db_warning" };
                _ = Task.Run(() => StartListeningAsync(channels));
            }
        }
		/// <summary>
		/// Repeats LISTEN every second until the server accepts it; cancellation is checked only
		/// after a failure and its delay, so a successful first call returns without looking at the
		/// token.
		/// </summary>
		protected virtual async Task ListenNotifyAsync(string notifyName, NpgsqlConnection connection) {
			using(var cmd = new NpgsqlCommand("LISTEN " + notifyName, connection)) {
				while(true) {
					try {
						await cmd.ExecuteNonQueryAsync();
						CommonData.LogInfo(_logger, $"ListenNotify: Successfully listening to {notifyName}");
						return; // Успешное подключение - выходим из метода
					} catch(Exception ex) {
						CommonData.LogError(_logger, $"ListenNotify {notifyName} error: {ex.Message}. Retrying in 1 second...");
						await Task.Delay(1000); // Ждем 1 секунду перед повторной попыткой

						if(cancelListenersTokenSource.Token.IsCancellationRequested) {
							break; // Выходим, если запрошена отмена
						}
					}
				}
			}
		}
        /// <summary>
        /// Handler for server notifications: db_error is logged and raised on DBErrorNotify with
        /// the payload string as sender, db_warning is only logged, and every other channel goes to
        /// DBNotify wrapped in a DBMessage.
        /// </summary>
        protected virtual void OnNotification(object sender, NpgsqlNotificationEventArgs e) {
            try {
                DBMessage message = new DBMessage(e.Channel, e.Payload);
				CommonData.LogInfo(_logger, "DBNotify " + e.Channel + ": " + e.Payload);
                switch(e.Channel) {
                    case "db_error":
                        if(_logger != null)
                            CommonData.LogErrorPlus(_logger, e.Payload);
                        DBErrorNotify?.Invoke(e.Payload, EventArgs.Empty);
                        break;
                    case "db_warning":
                        if(_logger != null)
                            CommonData.LogErrorPlus(_logger, e.Payload);
                        break;
                    default:
                        DBNotify?.Invoke(message, EventArgs.Empty);
                        break;
                }
            } catch(Exception ex) {
                CommonData.LogError(_logger, "EOnNotification error: " + ex.Message);
            }
        }
        /// <summary>
        /// Shared by the listener loops; cancelling it stops retries in ListenNotifyAsync.
        /// </summary>
        protected CancellationTokenSource cancelListenersTokenSource = new CancellationTokenSource();
        #region доп. функции
        /// <summary>
        /// Преобразование набора данных в массив массивов объектов
        /// </summary>
        /// <param name="DSet">набор данных</param>
        /// <returns>list строк таблицы</returns>
        protected List<object[]> ConvertFromDataSet(DataSet DSet) {
            List<object[]> list = new List<object[]>();
            if(DSet != null) {
                if(DSet.Tables.Count > 0) {
                    foreach(DataRow r in DSet.Tables[0].Rows) {
                        list.Add(r.ItemArray);
                    }
                }
            }
            return list;
        }
        protected virtual void ResetError() {
            PostgresExceptionMessage = string.Empty;
        }
        /// <summary>
        /// Stores the exception message, or msg when there is no exception, in
        /// PostgresExceptionMessage, then builds a longer text with connection context, the command
        /// and its parameters for DBErrorNotify and the log.
        /// </summary>
        protected void LogPgError(string msg, Exception ex = null, NpgsqlCommand command = null, string commandInfo = "") {
            PostgresExceptionMessage = ex == null ? msg : ex.Message;
            string pref = "";
            if(ConnectionStringBuilder == null) {
                pref = "нет подключения";
            } else {
                pref = $"DB-Host {ConnectionStringBuilder?.Host ?? ""} DB {ConnectionStringBuilder?.Database ?? ""} User {ConnectionStringBuilder?.Username ?? ""}";
            }
            if(ex != null) {
                msg = $"{msg} : {ex.Message}\nПодключение: {pref}";
                // Npgsql throws this when the connection is still busy with another command; the
                // busy command's text is appended to help find the overlap.
                if(ex is NpgsqlOperationInProgressException epr && epr.CommandInProgress != null)
                    msg += "Предыдущая команда: " + epr.CommandInProgress.CommandText;
            } else {
                msg += "\nПодключение: " + pref;
            }
            if(command != null) {
                string cmdText = (command.CommandText ?? "???").FewerLines(300, 5);
                msg += "\nCommand: " + cmdText;
                if(command.Parameters != null && command.Parameters.Count > 0) {
                    foreach(NpgsqlParameter parameter in command.Parameters) {
                        // A parameter without a value is logged separately and appears as "???" in
                        // the message, one "name [value]" line per parameter.
                        if(parameter.Value == null) {
                            if(_logger != null)
                                CommonData.LogError(_logger, "Не задано значение параметра " + parameter.ParameterName + " в команде " + (command.CommandText ?? "???"));
                        }
                        msg += $"\r\n{(parameter.ParameterName ?? "")} [{(parameter.Value == null ? "???" : $"{parameter.Value}")}]";
                    }
                }
            } else if(!string.IsNullOrEmpty(commandInfo)) {
                string trimmed = commandInfo.FewerLines(300, 5);
                msg += "\r\n" + trimmed;
            }
            DBErrorNotify?.Invoke(msg, EventArgs.Empty);
            if(_logger != null)
                CommonData.LogError(_logger, msg);
        }
        /// <summary>
        /// Like the command part of LogPgError but without trimming the command text; parameter
        /// values are left out when networkError is true.
        /// </summary>
        protected string CommandInfo(NpgsqlCommand command, bool networkError = false) {
            string ret = "";
            if(command != null) {
                string cmdText = command.CommandText;
                ret += "\nCommand: " + (command.CommandText ?? "???");
                if(command.Parameters != null && command.Parameters.Count > 0 && !networkError) {
                    foreach(NpgsqlParameter parameter in command.Parameters) {
                        if(parameter.Value == null) {
                            if(_logger != null)
                                CommonData.LogError(_logger, "Не задано значение параметра " + parameter.ParameterName + " в команде " + (command.CommandText ?? "???"));
                        }
                        ret += $"\r\n{(parameter.ParameterName ?? "")} [{(parameter.Value == null ? "???" : $"{parameter.Value}")}]";
                    }
                }
            }
            return ret;
        }
        public string GetConnectionString() {
            if(ConnectionStringBuilder == null)
                return "";
            return ConnectionStringBuilder.ToString();
        }
        /// <summary>
        /// преднастройка выполнения запросов: подключается соединение и выставляется источник (инф отладки)
        /// </summary>
        /// <param name="Command">Запрос</param>
        /// <param name="conn">Соединение для открытия, если не указать - откроется из пула соединений</param>
        /// <param name="source">оператор и место вызова</param>
        /// <param name="owner">описание задачи, вызвавшей процесс(например номер входящего сообщения сервиса)</param>
        protected ConnectionResult OpenConnection(NpgsqlCommand Command, NpgsqlConnection conn = null,  int timeoutSec = 90, string source = "", string owner = "") {
            // While banned, no connection is taken and a banned result is returned at once.
            if(Banned) 
                return ConnectionResult.Banned(null, source, owner);
            ConnectionResult result = new(ConnManager);
            PostgresExceptionMessage = string.Empty;
            // The source label gets a prefix and the first 30 characters of the trimmed command
            // text, which are passed to the manager with the request.
            source = "OpenConnection " + source + " " + Command.CommandText?.TrimUndue().Left(30, true);
            #region open connection
            try {
                NpgsqlConnection openconn = conn;
                if(conn == null) {
                    // A null builder means TryConnect never reached a full parameter set, so there
                    // is nothing the manager can connect to.
                    if(ConnectionStringBuilder != null) {
						result = ConnManager.GetConnection(source,new TimeSpan(0, 0, timeoutSec), owner);
                        if(result.Connection == null)
                            throw result.Error ?? new Exception("Не удалось получить подключение к БД");
                        openconn = result.Connection;
                    } else {
                        throw new Exception("Подключение к БД не установлено");
                    }
                } else if(conn.State == ConnectionState.Open) {
                    result.SetConnection(conn, 0);
                    openconn = conn;
                } else {
                    throw new Exception("Подключение к БД не установлено");
                }
                Command.Connection = openconn;
                return result;
            } catch(Exception) {
                result?.Dispose();
            }
            return new(ConnManager);
            #endregion
        }
        protected async Task<ConnectionResult> OpenConnectionAsync(NpgsqlCommand Command, NpgsqlConnection conn = null, int timeoutSec = 60, string source = "", string owner = "") {
            if(Banned) 
                return ConnectionResult.Banned(null, source, owner);
            ConnectionResult result = new(ConnManager);
            PostgresExceptionMessage = string.Empty;
            source = "OpenConnectionAsync " + source + " " + Command.CommandText?.TrimUndue().Left(30, true);
            #region open connection
            try {
				NpgsqlConnection openconn = conn;
				if(conn == null) {
					if(ConnectionStringBuilder != null) {
						result = await ConnManager.GetConnectionAsync(source, new TimeSpan(0,0,timeoutSec), owner);
						if(result.Connection == null)
							throw result.Error ?? new Exception("Не удалось получить подключение к БД");
						openconn= result.Connection;
					} else {
						throw new Exception("Подключение к БД не установлено");
					}
				} else if(conn.State == ConnectionState.Open) {
					result.SetConnection(conn, 0);
					openconn = conn;
				} else {
					throw new Exception("Подключение к БД не установлено");
				}
				Command.Connection = openconn;
				return result;
			} catch(Exception ex) {
                result?.Dispose();
				// Unlike the synchronous overload, a failure here is also counted in the error
				// metrics with the prefixed source.
				MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_OpenConnectionAsync [644]", "Connection error", ex.Message, source, 1);
			}
			return new(ConnManager);
            #endregion
        }
		/// <summary>
		/// Makes up to loopCount attempts, and at least one even for zero: with loopCount 3, idx 0,
		/// 1 and 2 each try, and the check 3 &lt; 3 stops; the last failed result is returned.
		/// </summary>
		public ConnectionResult OpenConnectionInsistently(string source, string owner, int loopCount, int timeoutSec=30) {
			source = "OpenConnectionInsistently " + source;
			ConnectionResult result = new(ConnManager);
            int idx = 0;
            do {
                // Each earlier failed result, including the initial placeholder, is disposed
                // before the next attempt.
                result?.Dispose();
				// With no command argument this resolves to the overload taking a connection,
				// which goes straight to the manager without the connection-string check.
				result = OpenConnection(null, timeoutSec, source, owner);
                if(result.IsSuccess)
                    return result;
            } while(++idx < loopCount);
            return result;
		}
        public async Task<ConnectionResult> OpenConnectionInsistentlyAsync(string source, string owner, int loopCount, int timeoutSec = 30) {
            source = "OpenConnectionInsistently " + source;
            ConnectionResult result = new(ConnManager);
            int idx = 0;
            do {
                result?.Dispose();
                result = await OpenConnectionAsync(null, timeoutSec, source, owner);
                if(result.IsSuccess)
                    return result;
            } while(++idx < loopCount);
            return result;
        }
        /// <summary>
        /// Takes a connection from the manager, or wraps a caller's connection only when it is
        /// open; failures log through LogPgError while enabled, so a database already known to be
        /// down does not flood the log.
        /// </summary>
        protected ConnectionResult OpenConnection(NpgsqlConnection conn = null, int connTimeoutSec = 90, string source = "", string owner = "") {
            if(Banned)
                return ConnectionResult.Banned(null, source, owner);

            ConnectionResult result = new(ConnManager);
            PostgresExceptionMessage = string.Empty;
            #region open connection
            try {
                if(conn == null) {
                    result = ConnManager.GetConnection("OpenConnection(" + source + ")", new TimeSpan(0, 0, connTimeoutSec), owner);
                    if(result == null || result.Connection == null)
                        throw result.Error ?? new Exception("Не удалось получить подключение к БД");
                    conn = result.Connection;
                } else {
                    if(conn.State != ConnectionState.Open)
                        throw new Exception("Подключение к БД не установлено");
                    result.SetConnection(conn, 0);
                }
                return result;
            } catch(Exception ex) {
                if(Enabled)
                    LogPgError("OpenConnection", ex);
                result?.Dispose();
                MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_OpenConnection", "Connection error", ex.Message, source, 1);
            }
            return new(ConnManager);
            #endregion
        }
        /// <summary>
        /// Same flow as the synchronous overload, but the manager receives the fixed label
        /// "OpenConnection", while the prefixed source goes only to the error metric.
        /// </summary>
        protected async Task<ConnectionResult> OpenConnectionAsync(NpgsqlConnection conn = null, int connTimeoutSec = 90, string source = "", string owner = "") {
            if(Banned)
                return ConnectionResult.Banned(null, source, owner);
            source = "OpenConnectionAsync " + source;
            ConnectionResult result = new(ConnManager);
            PostgresExceptionMessage = string.Empty;

            #region open connection
            try {
                if(conn == null) {
                    result = await ConnManager.GetConnectionAsync("OpenConnection", new TimeSpan(0, 0, connTimeoutSec), owner);
                    if(result.Connection == null)
                        throw result.Error ?? new Exception("Не удалось получить подключение к БД");
                    conn = result.Connection;
                } else {
                    if(conn.State != ConnectionState.Open)
                        throw new Exception("Подключение к БД не установлено");
                    result.SetConnection(conn, 0);
                }
                return result;
            } catch(Exception ex) {
                if(Enabled)
                    LogPgError("OpenConnection", ex);
                result?.Dispose( );
                MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_OpenConnectionAsync [730]", "Connection error", ex.Message, source, 1);
            }
            return new(ConnManager);
            #endregion
        }
		/// <summary>
		/// Gives a connection from any OpenConnection or GetConnection call back to the manager
		/// currently in use.
		/// </summary>
		public void ReturnConnection(ConnectionResult connResult, string source) {
			ConnManager.ReturnConnection(connResult, source);
		}
		/// <summary>
		/// Логика смены соединения для дочерней транзакции
		/// 1) Если на месте оставлять – то так как смена соединения выполняется внутри транзакции, то .ReturnConnection(connResult) внутри GetConnection в конце закрывает прямо соединение! Потом команды работают на закрытом соединении с пустым текстом!
		/// 2) Можно было бы открывать новое соединение – но, так как запрос не всегда из пула соединений, то начиная с определенного момента будет происходить закрытие первого родительского соединения потом процедуры ROLLBACK высвечивают ошибку оборванного первого соединения.
		/// </summary>
		public ConnectionResult GetConnection(string source, ConnectionResult connResult = null, int timeoutSec = 60, string owner = "") {
			// A missing, empty or closed result is returned to the manager and replaced by a new
			// one; SUCCESS or FAIL is logged, and a failed result is returned as it is.
			if(connResult == null || connResult.Connection == null || connResult.Connection.State != ConnectionState.Open) {
				if(connResult != null)
					ConnManager.ReturnConnection(connResult, "GetConnection (поломалось) " + source);
				connResult = ConnManager.GetConnection("GetConnection " + source,new TimeSpan(0,0,timeoutSec), owner);
                if(connResult.IsSuccess) {
				    CommonData.LogInfo(_logger, "GetConnection " + source + ": SUCCESS");
                    return connResult;
                }
                CommonData.LogInfo(_logger, "GetConnection " + source + ": FAIL");
                return connResult;
			}
			// An open connection is reused through a copy of its result, so the transaction stays
			// on the same connection and is not returned to the manager here.
			return connResult.Copy(source + ".copy", true);  
		}
        /// <summary>
        /// Same replacement of a broken result as GetConnection, but an open result is returned as
        /// the same object, not a copy, and nothing is logged.
        /// </summary>
        public ConnectionResult CheckupConnection(string source, ConnectionResult connResult = null, int timeoutSec = 30, string owner = "") {
            if(connResult == null || connResult.Connection == null || connResult.Connection.State != ConnectionState.Open) {
                if(connResult != null)
                    ConnManager.ReturnConnection(connResult, "GetConnection (поломалось) " + source);
                connResult = ConnManager.GetConnection("CheckupConnection " + source, new TimeSpan(0, 0, timeoutSec), owner);
                return connResult;
            }
            return connResult;
        }
        #endregion
        #endregion
    }
}
