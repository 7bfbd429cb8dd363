/*
 * Adapts the ORM's driver contract to PostgreSQL through Npgsql. It builds the connection string,
 * opens connections, creates typed parameters, runs commands and converts errors. The constructor
 * records the settings, checks them and builds the pooled connection string that CreateConnection
 * uses. DefaultConnectionString and CreateDefaultConnection reuse that string with only the
 * database switched to postgres. OpenConnection and the Execute methods pass their work and a
 * caller-given retry count to the base Retry helper. CheckRetry classifies failures by SQLSTATE
 * code through the shared PostgreSqlExceptionHandler, which also converts most failures into the
 * ORM's exceptions. TransformValue reshapes parameter values to fit PostgreSQL types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Net.Sockets;
using System.Text;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Orm.DbSchema;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Npgsql;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    /// <summary>
    /// Драйвер PostgreSQL.
    /// </summary>
    internal class PostgreSqlDriver : Driver
    {
        /// <summary>
        /// Reduces Npgsql exceptions to SQLSTATE codes for CheckRetry and turns failures into the
        /// ORM's exceptions; it is assigned at the end of the constructor.
        /// </summary>
        private readonly PostgreSqlExceptionHandler _exceptionHandler;
        /// <summary>
        /// Database used when no catalog is given and for the default connection string; a standard
        /// PostgreSQL install creates a database of this name.
        /// </summary>
        private const string DEFAULT_INITIAL_CATALOG = "postgres";

        /// <summary>
        /// SQLSTATE codes that CheckRetry treats as retryable; the constructor replaces this set
        /// with the one built by FillRetryCode.
        /// </summary>
        private HashSet<string> _retryCodeSet = new HashSet<string>();

        public PostgreSqlDriver(
            string dataSource,
            int port,
            string initialCatalog,
            bool integratedSecurity,
            string userId,
            string password,
            string schemaName)
            : base(new PostgreSqlDialect())
        {
            FillRetryCode();
            // A null or empty catalog falls back to postgres before the settings are stored, so
            // InitialCatalog never holds an empty name.
            ConnectionString = FormatConnectionString(dataSource, port, string.IsNullOrEmpty(initialCatalog) ? DEFAULT_INITIAL_CATALOG : initialCatalog, integratedSecurity, userId, password, schemaName);
            _exceptionHandler = new PostgreSqlExceptionHandler();
        }

        #region Свойства

        public override DbmsTypes ProviderType => DbmsTypes.PostgreSql;

        public override string DefaultSchemaName => "public";

        /// <summary>
        /// Copies the main connection string, keeping host, port, credentials and pool settings,
        /// and swaps only the database to postgres.
        /// </summary>
        public override string DefaultConnectionString
        {
            get
            {
                var builder = new NpgsqlConnectionStringBuilder(ConnectionString) { Database = DEFAULT_INITIAL_CATALOG };

                return builder.ToString();
            }
        }
        #endregion

        #region Открытые методы

        /// <summary>
        /// Builds the Npgsql connection string from the stored properties. It runs on the
        /// constructor path and again in SetDefaultInitialCatalog, so property changes reach
        /// ConnectionString only through such a call.
        /// </summary>
        protected override string FormatConnectionString()
        {
            var builder = new NpgsqlConnectionStringBuilder
            {
                Host = DataSource,
                Port = Port,
                Database = InitialCatalog,
                CommandTimeout = CommandTimeout
            };

            // With integrated security the username and password are left out of the string.
            if (!IntegratedSecurity)
            {
                // PersistSecurityInfo keeps the password in the ConnectionString that an opened
                // NpgsqlConnection reports.
                builder.PersistSecurityInfo = true;
                builder.Password = Password;
                builder.Username = UserId;
            }
            builder.Timeout = ConnectionTimeout;
            builder.Pooling = true;
            // Pool settings are in seconds. Idle connections above the minimum of 0 are closed
            // after 5 s, pruning runs every 5 s, and a connection older than 180 s is not reused.
            builder.MinPoolSize = 0;
            builder.MaxPoolSize = DefaultMaxPoolSize;
            builder.ConnectionIdleLifetime = 5;
            builder.ConnectionPruningInterval = 5;
            builder.ConnectionLifetime = 180;
            builder.Encoding = "UTF8";
            // IncludeErrorDetail makes Npgsql put the server's error details into its exceptions.
            builder.IncludeErrorDetail = true;


            var connectionString = builder.ConnectionString;

            return connectionString;
        }

        /// <summary>
        /// SHOW returns settings as text, so the string branch parses it, for example "100" becomes
        /// 100. A non-numeric string makes int.Parse throw, and any value that is neither a string
        /// nor an int fails the cast.
        /// </summary>
        protected override int GetMaxConnections(IDbConnection connection)
        {
            using var command = CreateCommand(connection, "SHOW max_connections;");
            var result = ExecuteScalar(command);

            return result is string ? int.Parse((string)result) : (int)result;
        }

        /// <summary>
        /// Returns the server_version text as the server reports it, or an empty string when the
        /// scalar is not a string.
        /// </summary>
        protected override string GetDatabaseVersion(IDbConnection connection)
        {
            using var command = CreateCommand(connection, "SHOW server_version;");
            var result = ExecuteScalar(command);

            return result as string ?? string.Empty;
        }


        /// <summary>
        /// Форматирует строку соединения.
        /// </summary>
        /// <param name="dataSource">Источник данных.</param>
        /// <param name="port">Порт.</param>
        /// <param name="initialCatalog">Начальный каталог.</param>
        /// <param name="userId">Идентификатор пользователя.</param>
        /// <param name="password">Пароль.</param>
        /// <returns>Строка соединения.</returns>
        private string FormatConnectionString(string dataSource, int port, string initialCatalog, bool integratedSecurity, string userId, string password, string schemaName)
        {
            // Every setting is stored on the driver before the string is built. DataSourceCatalog
            // is a plain concatenation, so host "db1" and catalog "sales" give "db1sales".
            DataSourceCatalog = dataSource + initialCatalog;
            DataSource = dataSource;
            Port = port;
            SchemaName = schemaName;
            InitialCatalog = string.IsNullOrEmpty(initialCatalog) ? DEFAULT_INITIAL_CATALOG : initialCatalog;
            IntegratedSecurity = integratedSecurity;
            UserId = userId;
            Password = password;
            // Runs after all fields are set and before formatting, so it sees the final values.
            CheckConnectionSettings();

            return FormatConnectionString();
        }

        /// <summary>
        /// Retryable SQLSTATEs are deadlock detected (40P01), internal error (XX000), serialization
        /// failure (40001) and a command sent inside an aborted transaction (25P02).
        /// </summary>
        private void FillRetryCode()
        {
            _retryCodeSet = new HashSet<string>
            {
                "40P01", "XX000", "40001", "25P02"
            };
        }

        /// <summary>
        /// Takes the NpgsqlException from ex or from its direct inner exception and asks the
        /// handler for its code. When neither is one, GetErrorCode receives null and returns "0",
        /// which is not in the set, so the failure is not retried. A wrapped timeout yields "2",
        /// which is not retried either.
        /// </summary>
        protected override bool CheckRetry(Exception ex)
        {
            var npgsqlException = ex as NpgsqlException ?? ex.InnerException as NpgsqlException;
            var code = _exceptionHandler.GetErrorCode(npgsqlException);

            return _retryCodeSet.Contains(code);
        }

        /// <summary>
        /// Switches to postgres and rebuilds ConnectionString from the current properties;
        /// DataSourceCatalog keeps its old value.
        /// </summary>
        protected override void SetDefaultInitialCatalog()
        {
            InitialCatalog = DEFAULT_INITIAL_CATALOG;
            ConnectionString = FormatConnectionString();
        }

        public override string ConvertSpecificTerms(string value)
        {
            // Brackets are copied character by character unchanged: PostgreSQL's LIKE treats them
            // literally, so "a[b]" stays "a[b]".
            var sb = new StringBuilder(256);

            // Every other character is also appended unchanged; a null value throws
            // NullReferenceException when it is enumerated.
            foreach (var ch in value)
            {
                switch (ch)
                {
                    case '[':
                        sb.Append($"{ch}");
                        continue;
                    case ']':
                        sb.Append($"{ch}");
                        continue;
                }

                sb.Append(ch);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Конвертирует идентификатор в Guid.
        /// </summary>
        /// <param name="id">Переменная содержащая идентификатор.</param>
        /// <returns>Идентификатор в формате Guid.</returns>
        public override Guid ConvertToGuid(object id)
        {
            try
            {
                // Null and DBNull read as Guid.Empty, which mirrors TransformValue storing
                // Guid.Empty as NULL. Any other non-Guid value fails the unboxing cast, and the
                // InvalidCastException goes through ExceptionHandler.
                return id == null || id == DBNull.Value ? Guid.Empty : (Guid)id;
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        public override IDbConnection CreateConnection()
        {
            // Each call returns a new connection that is not yet open, built on the pooled
            // ConnectionString; callers open it with OpenConnection.
            return new NpgsqlConnection(ConnectionString);
        }

        public override IDbConnection CreateDefaultConnection()
        {
            return new NpgsqlConnection(DefaultConnectionString);
        }

        public override void OpenConnection(IDbConnection connection, int maxRetries = 5)
        {
            try
            {
                // An NpgsqlConnection that is already open is returned from at once; otherwise
                // Open is passed to Retry together with maxRetries.
                if (connection is NpgsqlConnection sqlConnection && sqlConnection.State == ConnectionState.Open)
                    return;

                Retry(connection.Open, maxRetries: maxRetries);
            }
            catch (NullReferenceException ex)
            {
                // A NullReferenceException is wrapped in DatabaseException directly instead of
                // going through the handler.
                throw new DatabaseException(ex);
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        public override void CloseConnection(IDbConnection connection)
        {
            // Only an open NpgsqlConnection is closed; closed connections and other connection
            // types are left as they are.
            if (connection is NpgsqlConnection sqlConnection && sqlConnection.State == ConnectionState.Open)
                sqlConnection.Close();
        }

        public override IDbDataParameter CreateParameter(IDbCommand command, string name, DbType type)
        {
            IDbDataParameter result;

            var paramName = Dialect.FormatNameForParameter(name);

            // An existing parameter with the formatted name is returned as it is, and type is
            // ignored, so a repeat call with the same name keeps the first type.
            if (command.Parameters.Contains(paramName))
            {
                result = command.Parameters[paramName] as IDbDataParameter;
            }
            else
            {
                result = command.CreateParameter();
                result.ParameterName = paramName;
                command.Parameters.Add(result);
                // PostgreSQL has no unsigned integer types, so each unsigned DbType maps to the
                // signed type of the same width. DateTime and DateTime2 become timestamp without
                // time zone through the Npgsql-specific property, and the cast throws unless the
                // command creates NpgsqlParameter objects.
                switch (type)
                {
                    case DbType.UInt16:
                        result.DbType = DbType.Int16;
                        break;
                    case DbType.UInt32:
                        result.DbType = DbType.Int32;
                        break;
                    case DbType.UInt64:
                        result.DbType = DbType.Int64;
                        break;
                    case DbType.DateTime:
                    case DbType.DateTime2:
                        ((NpgsqlParameter)result).NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Timestamp;
                        break;
                    default:
                        result.DbType = type;
                        break;
                }
            }

            return result;
        }

        public override IDbDataParameter CreateParameter(IDbCommand command, string name, DbType type, object value)
        {
            try
            {
                // Creates or reuses the parameter, then SetValue assigns the value; a failure in
                // either step goes through ExceptionHandler.
                var result = CreateParameter(command, name, type);
                SetValue(result, type, value);

                return result;
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        protected override object TransformValue(DbType valueType, object value)
        {
            // Null and DBNull both become DBNull before the type is looked at, so each case below
            // sees a real value.
            if (value == null || value == DBNull.Value)
                return DBNull.Value;

            switch (valueType)
            {
                // Unsigned values narrow to signed through Convert, which throws OverflowException
                // past the signed range: a UInt16 of 40000 exceeds Int16's maximum of 32767.
                case DbType.UInt16:
                    return Convert.ToInt16(value);
                case DbType.UInt32:
                    return Convert.ToInt32(value);
                case DbType.UInt64:
                    return Convert.ToInt64(value);
                case DbType.String:
                    // PostgreSQL text cannot hold the NUL character, so it is stripped: "a\0b" is
                    // sent as "ab".
                    return Convert.ToString(value)?.Replace("\0", "");
                case DbType.Guid:
                    // Guid.Empty is stored as NULL; any other value must already be a Guid, or the
                    // cast throws InvalidCastException.
                    var guidValue = (Guid)value;

                    if (guidValue == Guid.Empty)
                    {
                        return DBNull.Value;
                    }

                    return guidValue;
                case DbType.DateTime:
                case DbType.DateTime2:
                    // SpecifyKind only relabels the value as Local and does not shift the clock
                    // time; a value that is not a DateTime makes the cast throw.
                    return DateTime.SpecifyKind((DateTime)value, DateTimeKind.Local);
                default:
                    return value;
            }
        }

        public override IDbTransaction BeginTransaction(IDbConnection connection, IsolationLevel isolationLevel = IsolationLevel.ReadCommitted)
        {
            try
            {
                // Starts the transaction directly on the connection, with READ COMMITTED unless
                // the caller passes another level.
                return connection.BeginTransaction(isolationLevel);
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Выполняет команду с заданным временем ожидания.
        /// </summary>
        /// <param name="command">Команда.</param>
        /// <param name="commandTimeout">Время ожидания ответа сервера.</param>
        /// <returns>Количество обработанных записей.</returns>
        public override int ExecuteNonQuery(IDbCommand command, int commandTimeout, int maxRetries)
        {
            try
            {
                // The timeout is set before Retry so that every attempt runs with it.
                command.CommandTimeout = commandTimeout;

                return Retry(command.ExecuteNonQuery, maxRetries: maxRetries);
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Выполняет команду с заданным временем ожидания.
        /// </summary>
        /// <param name="command">Команда.</param>
        /// <param name="commandTimeout">Время ожидания ответа сервера.</param>
        /// <returns>Читатель данных.</returns>
        public override IDataReader ExecuteReader(IDbCommand command, int commandTimeout, int maxRetries)
        {
            try
            {
                command.CommandTimeout = commandTimeout;
                // Only the call that produces the reader goes through Retry; rows are read later
                // by the caller, outside this method.
                return Retry(command.ExecuteReader, maxRetries: maxRetries);
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Выполняет команду с заданным временем ожидания.
        /// </summary>
        /// <param name="command">Команда.</param>
        /// <param name="commandTimeout">Время ожидания ответа сервера.</param>
        /// <returns>Скалярное значение.</returns>
        public override object ExecuteScalar(IDbCommand command, int commandTimeout, int maxRetries)
        {
            // Unlike the other Execute methods, this one passes only NpgsqlException failures
            // through ExceptionHandler; any other exception propagates as thrown.
            try
            {
                command.CommandTimeout = commandTimeout;

                return Retry(command.ExecuteScalar, maxRetries: maxRetries);
            }
            catch (NpgsqlException ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        public override void Execute(Action method, int maxRetries)
        {
            try
            {
                // Runs a caller-supplied action through the base Retry helper with the given retry
                // count, so a whole block of work is handled like a single command.
                Retry(method, maxRetries: maxRetries);
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        public override Exception ExceptionHandler(Exception ex)
        {
            // Returns the converted exception instead of throwing it; the handler gets this driver
            // as context, and callers write throw ExceptionHandler(ex) inside their own catch.
            return _exceptionHandler.Throw(ex, this);
        }

        /// <summary>
        /// Устанавливает блокировку.
        /// </summary>
        /// <param name="connection">Соединение.</param>
        /// <param name="transaction">Транзакция.</param>
        /// <param name="mutexName">Имя блокировки.</param>
        /// <returns></returns>
        public override bool LockMutex(IDbConnection connection, IDbTransaction transaction, string mutexName)
        {
            // pg_advisory_lock waits until the lock is granted, so true is returned only once the
            // lock is held. mutexName goes into the SQL text as is, so it must be a valid bigint
            // key expression such as "42".
            var cmd = CreateCommand(connection, "SELECT pg_advisory_lock(" + mutexName + ");");
            // Binding the command to the transaction only makes it run there; a session-level
            // advisory lock is not released by commit or rollback.
            cmd.Transaction = transaction;
            cmd.ExecuteNonQuery();

            return true;
        }

        /// <summary>
        /// Снимает блокировку.
        /// </summary>
        /// <param name="connection">Соединение.</param>
        /// <param name="transaction">Транзакция.</param>
        /// <param name="mutexName">Имя блокировки.</param>
        public override void UnlockMutex(IDbConnection connection, IDbTransaction transaction, string mutexName)
        {
            // pg_advisory_unlock releases one hold of the key taken by this session; its boolean
            // result is not read here.
            var cmd = CreateCommand(connection, "SELECT pg_advisory_unlock(" + mutexName + ");");
            cmd.Transaction = transaction;
            cmd.ExecuteNonQuery();
        }

        public override string GetDatabaseId(IDbConnection connection, IDbTransaction transaction)
        {
            // pg_control_system() reports the cluster's system identifier, a bigint set when the
            // cluster was created, which is returned as decimal text.
            var cmd = CreateCommand(connection, "SELECT system_identifier FROM pg_control_system()");
            cmd.Transaction = transaction;
            using var reader = cmd.ExecuteReader();
            if (!reader.Read())
            {
                // With no row, the result is VaultKey converted to text.
                return VaultKey.ToString();
            }

            var databaseId = ConvertToInt64(reader[0]);

            return databaseId.ToString();
        }
        #endregion

    }
}
