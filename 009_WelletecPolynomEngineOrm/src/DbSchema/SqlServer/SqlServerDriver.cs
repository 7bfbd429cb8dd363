/*
 * Connects the engine to SQL Server. The constructor stores the connection settings in base-class
 * properties, checks them and builds a pooled SqlClient connection string, which CreateConnection
 * and OpenConnection then use. Commands run through the base Retry helper, and CheckRetry limits
 * retries on connection open to the SQL error numbers in _retryCodeSet. Most failures are turned
 * into engine exceptions by SqlServerExceptionHandler. Parameters and values are adapted to SQL
 * Server types here: unsigned integers are narrowed to signed ones and empty GUIDs are sent as
 * NULL. Named application locks built on sp_getapplock serve as database-side mutexes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Orm.Dialects;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Microsoft.Data.SqlClient;
using System.Diagnostics;
using System.Text;

namespace Welletec.Polynom.Engine.Orm.DbSchema.SqlServer
{
    /// <summary>
    /// Драйвер для SQL-сервера
    /// </summary>
    class SqlServerDriver : Driver
    {
        #region Fields

        /// <summary>
        /// Catalog used when no initial catalog is given and by DefaultConnectionString;
        /// SetDefaultInitialCatalog also switches the driver back to it.
        /// </summary>
        private const string DefaultInitialCatalog = "master";
        /// <summary>
        /// For this port FormatConnectionString writes the bare DataSource; any other port is
        /// appended after a comma, so data source 'srv' with port 1434 becomes 'srv, 1434'.
        /// </summary>
        private const int DefaultPort = 1433;

        /// <summary>
        /// Turns provider exceptions into engine exceptions; every wrapper method reaches it
        /// through ExceptionHandler.
        /// </summary>
        private readonly SqlServerExceptionHandler _exceptionHandler;
        /// <summary>
        /// SqlException.Number values that CheckRetry treats as transient; FillRetryCode replaces
        /// the whole set in the constructor.
        /// </summary>
        private HashSet<int> _retryCodeSet = new HashSet<int>();

        #endregion Fields

        #region Constructors

        public SqlServerDriver(string dataSource, int port, string initialCatalog, bool integratedSecurity, string userId, string password, string schemaName)
            : base(new SqlServerDialect())
        {
            FillRetryCode();

            _exceptionHandler = new SqlServerExceptionHandler();

            // An empty or null catalog becomes master here, so data source 'srv' with no catalog
            // gives DataSourceCatalog the value 'srvmaster'.
            ConnectionString = FormatConnectionString(dataSource, port, 
                string.IsNullOrEmpty(initialCatalog) ? DefaultInitialCatalog : initialCatalog, integratedSecurity, userId, password, schemaName);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Тип СУБД для которой необходим драйвер
        /// </summary>
        public override DbmsTypes ProviderType =>
            DbmsTypes.MsSql;

        /// <summary>
        /// Схема по умолчанию
        /// </summary>
        public override string DefaultSchemaName =>
            "dbo";

        /// <summary>
        /// Строка подключения с явным указанием master-базы (для десктопа)
        /// </summary>
        public override string DefaultConnectionString =>
            new SqlConnectionStringBuilder(ConnectionString) { InitialCatalog = DefaultInitialCatalog }.ToString();

        #endregion Properties

        #region Methods

        /// <summary>
        /// Overwrites _retryCodeSet with a fixed list of error numbers. Being in this set is the
        /// only test CheckRetry applies, so adding a number here makes that error repeat on
        /// connection open.
        /// </summary>
        private void FillRetryCode()
        {
            _retryCodeSet = new HashSet<int>(
                new int[]
                {
                    //Ждем соединения 30 секунд. Если не дождались тогда выдаем ошибку.
                    0,
                    // The wait operation timed out
                    -2,
                    // The source machine could not be reached
                    64,
                    //Timeout expired
                    121,
                    //The wait operation timed out
                    258,
                    // The storage subsystem is temporarily unavailable due to I/O suspension
                    845,
                    // SQL Server обнаружил конфликт блокировок
                    1204,
                    // Была выбрана жертва взаимоблокировки
                    1205,
                    // Время ожидания запроса истекло. Инструкция прервана
                    8645
                });
        }

        /// <summary>
        /// Форматирование строки подключения
        /// </summary>
        protected override string FormatConnectionString()
        {
            //настройки подключения
            SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder
            {
                DataSource = Port == DefaultPort ? DataSource : $"{DataSource}, {Port}",
                InitialCatalog = InitialCatalog
            };

            // Windows authentication leaves UserID and Password unset. Otherwise SQL login
            // credentials are written, and PersistSecurityInfo keeps the password readable in the
            // connection string after the connection opens.
            if (IntegratedSecurity)
            {
                csb.IntegratedSecurity = true;
            }
            else
            {
                csb.PersistSecurityInfo = true;
                csb.UserID = UserId;
                csb.Password = Password;
            }
            csb.ConnectTimeout = ConnectionTimeout; //время ожидания пока будет установлено подключение
            // Pooling is on with no minimum, so the pool may shrink to zero idle connections.
            csb.Pooling = true;

            csb.MinPoolSize = 0;
            csb.MaxPoolSize = DefaultMaxPoolSize; //количество доступных подключений к БД
            csb.LoadBalanceTimeout = 15; //время жизни подключения 

            // ConnectRetryCount lets SqlClient itself reconnect a broken idle connection up to 2
            // times; this is separate from the Retry calls in this class.
            csb.ConnectRetryCount = 2;
            csb.Encrypt = false;

            return csb.ConnectionString;
        }

        /// <summary>
        /// Получение размера пула подключений для текущего соединения
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        protected override int GetMaxConnections(IDbConnection connection)
        {
            // @@MAX_CONNECTIONS reports how many simultaneous user connections the server allows,
            // not the size of the client pool.
            using (var cmd = CreateCommand(connection,
                "SELECT @@MAX_CONNECTIONS;"))
            {
                return (int)ExecuteScalar(cmd);
            }
        }


        protected override string GetDatabaseVersion(IDbConnection connection)
        {
            using var cmd = CreateCommand(connection, "SELECT SERVERPROPERTY('ProductVersion') AS ProductVersion;");
            var result = ExecuteScalar(cmd);
            // A NULL server property comes back as DBNull and yields an empty string rather than
            // an exception.
            return result is DBNull ? String.Empty : result.ToString();
        }

        /// <summary>
        /// Форматирует строку подключения.
        /// </summary>
        /// <param name="dataSource">Источник данных (например, IP-адрес или имя сервера).</param>
        /// <param name="port">Порт.</param>
        /// <param name="initialCatalog">Исходный каталог.</param>
        /// <param name="integratedSecurity">Integrated Security - синоним Trusted_Connection, который может быть установлен в true (= true), 
        /// yes (= true), false (= false) или no (= false). Рекомендуется установить значение yes.</param>
        /// <param name="userId">ID пользователя.</param>
        /// <param name="password">Пароль.</param>
        /// <param name="schemaName">Имя схемы.</param>
        /// <returns></returns>
        private string FormatConnectionString(string dataSource, int port, string initialCatalog, bool integratedSecurity, string userId, string password, string schemaName)
        {
            // These properties are the inputs the parameterless FormatConnectionString reads, so
            // they are set before it is called. DataSourceCatalog joins source and catalog with no
            // separator.
            DataSourceCatalog = dataSource + initialCatalog; 
            DataSource = dataSource;
            SchemaName = schemaName;
            InitialCatalog = string.IsNullOrEmpty(initialCatalog) ? DefaultInitialCatalog : initialCatalog;
            Port = port;
            IntegratedSecurity = integratedSecurity;
            UserId = userId;
            Password = password;

            CheckConnectionSettings();

            return FormatConnectionString();
        }

        protected override bool CheckRetry(Exception ex)
        {
            // Looks at the exception itself and, failing that, one level of InnerException. A
            // non-SQL exception, or one whose Number is not in _retryCodeSet, is not retried; a
            // SqlException with Number 1205 wrapped inside another exception is retried.
            SqlException sqlEx = ex as SqlException ?? ex.InnerException as SqlException;
            return sqlEx != null && _retryCodeSet.Contains(sqlEx.Number);
        }

        /// <summary>
        /// Преобразование идентификатора объекта
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override Guid ConvertToGuid(object id)
        {
            try
            {
                // Null and DBNull both map to Guid.Empty, the reverse of TransformValue sending
                // Guid.Empty as NULL. Any other non-Guid value fails the unbox, is traced, and is
                // rethrown wrapped.
                return id == null || id == DBNull.Value ?
                    Guid.Empty : (Guid)id;
            }
            catch (Exception e)
            {
                Trace.TraceError("[SqlServerDriver.ConvertToGuid] error text: " + e.Message);
                throw new Exception(e.Message, e);
            }
        }

        /// <summary>
        /// Преобразование spectial-символов
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override string ConvertSpecificTerms(string value)
        {
            // Each '[' becomes '[[]', the bracket form SQL Server LIKE uses for a literal bracket,
            // so 'a[b' becomes 'a[[]b'; every other character is copied unchanged. A null value
            // throws on value.Length.
            StringBuilder sb = new StringBuilder(value.Length * 2);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '[':
                        sb.Append($"[{c}]");
                        break;
                    case ']':
                        sb.Append($"{c}");
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        public override Exception ExceptionHandler(Exception ex)
        {
            // Converts the exception and returns it; callers throw the result themselves.
            return _exceptionHandler.Throw(ex, this);
        }

        #region Mutex strategy

        public override bool LockMutex(IDbConnection connection, IDbTransaction transaction, string mutexName)
        {
            // The lock is owned by the session, not the transaction, so it survives commit or
            // rollback and stays held until UnlockMutex runs on the same session or the session
            // ends. sp_getapplock returns 0 or 1 when the lock is granted and a negative code
            // otherwise, which is why any result of at least 0 counts as success.
            // DatabaseMutexWait is the timeout in milliseconds.
            var cmd = CreateCommand(connection, "exec @result = sp_getapplock @Resource=@ResourceName, @LockMode='Exclusive', @LockOwner='Session', @LockTimeout = @LockTimeout");
            cmd.Transaction = transaction;
            CreateParameter(cmd, "ResourceName", DbType.String, mutexName);
            CreateParameter(cmd, "LockTimeout", DbType.Int32, DatabaseMutexWait);
            var rt = CreateParameter(cmd, "result", DbType.Int32);
            rt.Direction = ParameterDirection.Output;

            cmd.ExecuteNonQuery();

            return (int)rt.Value >= 0;
        }

        public override void UnlockMutex(IDbConnection connection, IDbTransaction transaction, string mutexName)
        {
            // The return code of sp_releaseapplock lands in the output parameter, and this method
            // does not read it.
            var sql = "exec @result = sp_releaseapplock @Resource=@ResourceName, @LockOwner='Session'";
            var cmd = CreateCommand(connection, sql);
            cmd.Transaction = transaction;
            
            CreateParameter(cmd, "ResourceName", DbType.String, mutexName);
            var result = CreateParameter(cmd, "result", DbType.Int32);
            result.Direction = ParameterDirection.Output;
            
            cmd.ExecuteNonQuery();
        }

        public override string GetDatabaseId(IDbConnection connection, IDbTransaction transaction)
        {
            var sql = "select DB_ID()";
            var cmd = CreateCommand(connection, sql);
            cmd.Transaction = transaction;
            using (var reader = cmd.ExecuteReader())
            {
                // Returns DB_ID() of the current database as a decimal string; if the query yields
                // no row, the text of VaultKey is returned instead.
                return reader.Read() ? ConvertToInt64(reader[0]).ToString() : VaultKey.ToString();
            }
        }

        #endregion

        public override IDbConnection CreateConnection()
        {
            // Each call builds a new, unopened SqlConnection; with pooling on, opening it draws
            // from the pool for this connection string.
            return new SqlConnection(ConnectionString);
        }

        public override IDbConnection CreateDefaultConnection()
        {
            // Connects to master with the same server and credentials.
            return new SqlConnection(DefaultConnectionString);
        }

        public override void OpenConnection(IDbConnection connection, int maxRetries = 5)
        {
            try
            {
                // A SqlConnection that is already open is left as it is, so repeated calls do
                // nothing. In other states the connection goes through Retry with 1000 as the
                // delay argument and CheckRetry as the filter, so only the error numbers in
                // _retryCodeSet are tried again, up to maxRetries (5 by default).
                SqlConnection sqlConnection = connection as SqlConnection;
                if (sqlConnection != null &&
                    sqlConnection.State == ConnectionState.Open)
                    return;

                Retry(connection.Open, 1000, maxRetries, CheckRetry);
            }
            catch (SqlException ex)
            {
                // Only SqlException is converted here; other exception types from Open or Retry
                // propagate unchanged.
                throw ExceptionHandler(ex);
            }
        }

        public override void CloseConnection(IDbConnection connection)
        {
            SqlConnection sqlConnection = connection as SqlConnection;
            if (sqlConnection != null && sqlConnection.State == ConnectionState.Open)
                sqlConnection.Close();
        }

        /// <summary>
        /// При смене инициализирующей базы (создание базы данных), сбрасываем ее на базу master 
        /// (для CREATE DATABASE запросов)
        /// </summary>
        protected override void SetDefaultInitialCatalog()
        {
            // Overwrites the stored catalog as well as the connection string, so connections
            // created afterwards through CreateConnection also target master.
            InitialCatalog = DefaultInitialCatalog;
            ConnectionString = FormatConnectionString();
        }

        /// <summary>
        /// If a parameter with the formatted name already exists on the command, it is returned as
        /// it is and the requested type is ignored, so repeated calls for one name share a single
        /// parameter.
        /// </summary>
        public override IDbDataParameter CreateParameter(IDbCommand command, string name, DbType type)
        {
            IDbDataParameter p;
            var parameterName = Dialect.FormatNameForParameter(name);
            if (command.Parameters.Contains(parameterName))
                p = command.Parameters[parameterName] as IDbDataParameter;
            else
            {
                p = command.CreateParameter();
                command.Parameters.Add(p);
                p.ParameterName = parameterName;

                //конвертируем типы данных, которые не поддерживаются sql-сервером
                switch (type)
                {
                    // Each unsigned type maps to the signed type of the same width; TransformValue
                    // converts the values to match.
                    case DbType.UInt16:
                        p.DbType = DbType.Int16;
                        break;

                    case DbType.UInt32:
                        p.DbType = DbType.Int32;
                        break;

                    case DbType.UInt64:
                        p.DbType = DbType.Int64;
                        break;

                    // Binary parameters raise the command timeout to 600 seconds when created; a
                    // later assignment to CommandTimeout, such as the one in the Execute methods,
                    // replaces it.
                    case DbType.Binary:
                        p.DbType = type;
                        command.CommandTimeout = 600;
                        break;

                    default:
                        p.DbType = type;
                        break;
                }
            }

            return p;
        }

        public override IDbDataParameter CreateParameter(IDbCommand command, string name, DbType type, object value)
        {
            try
            {
                // A reused parameter gets its value overwritten by SetValue; any failure while
                // creating it or assigning the value goes through ExceptionHandler.
                var p = CreateParameter(command, name, type);
                SetValue(p, type, value);
                return p;
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        protected override object TransformValue(DbType valueType, object value)
        {
            // Null and DBNull both become DBNull, so the provider sends SQL NULL.
            if (value == null || value == DBNull.Value)
                return DBNull.Value;

            try
            {
                switch (valueType)
                {
                    // Convert.ToInt16 throws OverflowException above 32767, so a ushort of 40000
                    // fails and the overflow goes through ExceptionHandler. UInt32 and UInt64
                    // values above the signed maxima behave the same way.
                    case DbType.UInt16:
                        return Convert.ToInt16(value);

                    case DbType.UInt32:
                        return Convert.ToInt32(value);

                    case DbType.UInt64:
                        return Convert.ToInt64(value);

                    case DbType.Guid:
                        // Guid.Empty is stored as NULL; a value that is not a Guid fails this
                        // unbox with InvalidCastException.
                        Guid guid = (Guid)value;
                        if (guid == Guid.Empty)
                            return DBNull.Value;
                        return guid;

                    default:
                        return value;
                }
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        public override IDbTransaction BeginTransaction(IDbConnection connection, IsolationLevel isolationLevel = IsolationLevel.ReadCommitted)
        {
            try
            {
                // ReadCommitted is the default isolation level; provider errors, such as a
                // connection that is not open, go through ExceptionHandler.
                return connection.BeginTransaction(isolationLevel);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        public override int ExecuteNonQuery(IDbCommand command, int commandTimeout, int maxRetries)
        {
            try
            {
                // The inner catch passes the failure through ExceptionHandler; the outer catch
                // then inspects the converted exception and the connection state to decide whether
                // to reconnect.
                try
                {
                    command.CommandTimeout = commandTimeout;
                    // Retry is called without a filter here, so which failures repeat is decided
                    // by the base overload.
                    return Retry(command.ExecuteNonQuery, 1000, maxRetries);
                }
                catch (Exception e)
                {
                    throw ExceptionHandler(e);
                }
            }
            catch (Exception ex)
            {
                // On a DatabaseConnectionException, or a broken or closed connection, the
                // connection is closed and reopened and the command rerun, each step with at most
                // 2 attempts through Retry. Any other exception is rethrown and, like a failure
                // during recovery, goes through ExceptionHandler once more.
                try
                {
                    // Сброс пула потоков
                    if (ex is Exceptions.DatabaseConnectionException ||
                        command.Connection.State == ConnectionState.Broken ||
                        command.Connection.State == ConnectionState.Closed)
                    {
                        command.Connection.Close();

                        Retry(command.Connection.Open, 1000, 2);

                        Retry(command.ExecuteNonQuery, 1000, 2);
                    }
                    else
                        throw;
                }
                catch (Exception ex1)
                {
                    throw ExceptionHandler(ex1);
                }
            }

            // Reached only after the reconnect path succeeds; its affected-row count is not
            // returned, so the caller sees 0.
            return 0;
        }

        public override IDataReader ExecuteReader(IDbCommand command, int commandTimeout, int maxRetries)
        {
            try
            {
                try
                {
                    command.CommandTimeout = commandTimeout;
                    // The reader is returned open, and the caller must dispose it; the retry and
                    // reconnect flow matches ExecuteNonQuery.
                    return Retry(command.ExecuteReader, 1000, maxRetries);
                }
                catch (Exception e)
                {
                    throw ExceptionHandler(e);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Сброс пула потоков
                    if (ex is Exceptions.DatabaseConnectionException ||
                        command.Connection.State == ConnectionState.Broken ||
                        command.Connection.State == ConnectionState.Closed)
                    {
                        command.Connection.Close();

                        Retry(command.Connection.Open, 1000, 2);

                        // After reconnecting, the command runs again and that new reader is
                        // returned.
                        return Retry(command.ExecuteReader, 1000, 2);
                    }

                    throw;
                }
                catch (Exception ex1)
                {
                    throw ExceptionHandler(ex1);
                }
            }
        }

        public override object ExecuteScalar(IDbCommand command, int commandTimeout, int maxRetries)
        {
            try
            {
                try
                {
                    command.CommandTimeout = commandTimeout;
                    // Same flow as ExecuteReader; on the reconnect path the scalar from the second
                    // execution is returned.
                    return Retry(command.ExecuteScalar, 1000, maxRetries);

                }
                catch (Exception e)
                {
                    throw ExceptionHandler(e);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Сброс пула потоков
                    if (ex is Exceptions.DatabaseConnectionException ||
                        command.Connection.State == ConnectionState.Broken ||
                        command.Connection.State == ConnectionState.Closed)
                    {
                        command.Connection.Close();

                        Retry(command.Connection.Open, 1000, 2);

                        return Retry(command.ExecuteScalar, 1000, 2);
                    }

                    throw;
                }
                catch (Exception ex1)
                {
                    throw ExceptionHandler(ex1);
                }
            }
        }

        public override void Execute(Action method, int maxRetries)
        {
            try
            {
                // Runs any action under Retry; there is no reconnect step, and only the final
                // failure is converted.
                Retry(method, 1000, maxRetries);
            }
            catch (Exception e)
            {
                throw ExceptionHandler(e);
            }
        }

        #endregion Methods
    }
}
