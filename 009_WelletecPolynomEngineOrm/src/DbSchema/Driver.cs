/*
 * Base for database drivers: it copies connection settings from DbmsSettingsInfo, keeps its own
 * clone of the dialect, and leaves connecting, transactions, execution with retries, exception
 * mapping and server queries to subclasses. Server facts, the maximum connection count and the
 * version text, are fetched lazily: reading MaxConnections or DbMajorVersion calls InitServerData
 * until a probe has succeeded. VaultKey and DbKey are MD5-derived GUIDs of the settings, computed
 * once and cached. The ExecuteNonQuery, ExecuteReader and ExecuteScalar shorthands fill in
 * CommandTimeout and a maxRetries of 1, and the Retry helpers repeat a delegate with random pauses
 * while the retry check allows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Orm.Common;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools.Log;
using Microsoft.Data.SqlClient;
using Npgsql;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal abstract class Driver : IDriver
    {
        /// <summary>
        /// Used only to pick the pause between Retry attempts.
        /// </summary>
        private readonly Random _random;
        private string _schemaName;
        private readonly Dialect _dialect;
        private string _dbVersion;
        /// <summary>
        /// Set once a probe connection has read the server facts; until then MaxConnections and
        /// DbMajorVersion trigger InitServerData.
        /// </summary>
        private bool _connectedOnce;

        private const int DefaultConnectionTimeout = 60;
        private const int DefaultCommandTimeout = 600;
        protected readonly int DatabaseMutexWait;
        protected const int DefaultMaxPoolSize = 1024;

        /// <summary>
        /// Caches for VaultKey and DbKey; once filled they no longer follow changes to the
        /// settings.
        /// </summary>
        private Guid? _vaultKey;
        private Guid? _dbKey;

        public abstract DbmsTypes ProviderType { get; }

        protected abstract void SetDefaultInitialCatalog();

        protected abstract string FormatConnectionString();

        protected abstract int GetMaxConnections(IDbConnection connection);

        protected abstract string GetDatabaseVersion(IDbConnection connection);

        public abstract Guid ConvertToGuid(object value);

        public abstract IDbConnection CreateConnection();

        public abstract IDbConnection CreateDefaultConnection();

        public abstract void OpenConnection(IDbConnection connection, int maxRetries = 5);

        public abstract void CloseConnection(IDbConnection connection);

        public abstract IDbTransaction BeginTransaction(IDbConnection connection, IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);

        public abstract string DefaultConnectionString { get; }

        public abstract string DefaultSchemaName { get; }

        /// <summary>
        /// Stays 0 until TestConnection or InitServerData reads it from the server.
        /// </summary>
        private int _maxConnections;

        public int MaxConnections
        {
            get
            {
                // If CreateConnection returns null, InitServerData returns without setting the
                // flag, so the value stays 0 and the next read tries again.
                if (!_connectedOnce)
                    InitServerData();
                return _maxConnections;
            }
        }

        public abstract IDbDataParameter CreateParameter(IDbCommand command, string name, DbType type);

        public abstract IDbDataParameter CreateParameter(IDbCommand command, string name, DbType type, object value);

        /// <summary>
        /// Checks run in order, so the first missing setting decides the exception; a port of 0
        /// counts as missing, and with integrated security the user name and password are not
        /// checked.
        /// </summary>
        protected void CheckConnectionSettings()
        {
            if (string.IsNullOrEmpty(DataSource))
                throw new EmptyDataSourceException();
            if (Port == 0)
                throw new EmptyPortException();
            if (string.IsNullOrEmpty(InitialCatalog))
                throw new EmptyInitialCatalogException();
            if (IntegratedSecurity)
                return;
            if (string.IsNullOrEmpty(UserId))
                throw new EmptyUserNameException();
            if (string.IsNullOrEmpty(Password))
                throw new EmptyPasswordException();
        }

        protected abstract object TransformValue(DbType valueType, object value);

        public abstract int ExecuteNonQuery(IDbCommand command, int commandTimeout, int maxRetries);

        public abstract void Execute(Action method, int maxRetries);

        public abstract IDataReader ExecuteReader(IDbCommand command, int commandTimeout, int maxRetries);

        public abstract object ExecuteScalar(IDbCommand command, int commandTimeout, int maxRetries);

        public abstract Exception ExceptionHandler(Exception ex);

        public abstract bool LockMutex(IDbConnection connection, IDbTransaction transaction, string mutexName);

        public abstract void UnlockMutex(IDbConnection connection, IDbTransaction transaction, string mutexName);

        public abstract string GetDatabaseId(IDbConnection connection, IDbTransaction transaction);

        protected Driver(DbmsSettingsInfo dbmsSettings)
        {
            _random = new Random();
            // Cloning gives this driver its own dialect fields, though the copy is shallow and the
            // type map and quote cache stay shared; with no dialect in the settings, Dialect
            // returns null.
            _dialect = dbmsSettings.Dialect is not null ? (Dialect)dbmsSettings.Dialect.Clone() : null!;
            _dbVersion = string.Empty;
            ConnectionTimeout = DefaultConnectionTimeout;
            CommandTimeout = DefaultCommandTimeout;
            DatabaseMutexWait = 5000;
            // SchemaName may be empty here; the getter then falls back to DefaultSchemaName.
            SchemaName = dbmsSettings.SchemaName;
            DataSource = dbmsSettings.Reference;
            Port = dbmsSettings.Port;
            InitialCatalog = dbmsSettings.BaseName;
            UserId = dbmsSettings.UserId;
            Password = dbmsSettings.Password;
            _connectedOnce = false;
        }

        /// <summary>
        /// Drivers that fill their settings themselves start from their dialect alone.
        /// </summary>
        protected Driver(Dialect dialect)
            : this(new DbmsSettingsInfo { Dialect = dialect })
        {
        }

        public Engine.Orm.Interfaces.IDialect Dialect
        {
            get { return _dialect; }
        }

        public int ConnectionTimeout { get; private set; }

        public string DataSourceCatalog { get; protected set; }

        /// <summary>
        /// ConnectionString is rebuilt from all current settings each time the timeout changes.
        /// </summary>
        private void SetConnectionTimeout(int timeout)
        {
            ConnectionTimeout = timeout;
            ConnectionString = FormatConnectionString();
        }

        /// <summary>
        /// Resets to 60 whatever was in force before a probe; the constructor and these two private
        /// setters are the only writers, so outside a probe ConnectionTimeout is 60.
        /// </summary>
        private void SetDefaultConnectionTimeout()
        {
            ConnectionTimeout = DefaultConnectionTimeout;
            ConnectionString = FormatConnectionString();
        }

        public int CommandTimeout { get; private set; }

        /// <summary>
        /// Only commands created afterwards by CreateCommand, and the overloads that read
        /// CommandTimeout, see the new value.
        /// </summary>
        public void SetCommandTimeout(int timeout)
        {
            CommandTimeout = timeout;
        }

        public void SetDefaultCommandTimeout()
        {
            CommandTimeout = DefaultCommandTimeout;
        }

        public string ConnectionString { get; protected set; }

        public string DataSource { get; protected set; }

        public int Port { get; protected set; }

        public string InitialCatalog { get; protected set; }

        public string SchemaName
        {
            get
            {
                // A null or empty configured schema falls back to the subclass's DefaultSchemaName
                // on every read.
                if (!string.IsNullOrEmpty(_schemaName))
                    return _schemaName;
                return DefaultSchemaName;
            }
            protected set { _schemaName = value; }
        }

        public bool IntegratedSecurity { get; protected set; }

        public string UserId { get; protected set; }

        public string Password { get; protected set; }

        public Guid VaultKey
        {
            get
            {
                if (_vaultKey.HasValue)
                {
                    return _vaultKey.Value;
                }

                // The key text is DataSource, Port, the numeric ProviderType, InitialCatalog and
                // SchemaName joined without separators; for example server srv, port 5432,
                // provider value 2, catalog db and schema main give "srv54322dbmain". Its 16-byte
                // MD5 hash becomes the GUID, cached on first read.
                var str = new StringBuilder(DataSource).Append(Port).Append((int)ProviderType).Append(InitialCatalog).Append(SchemaName);
                _vaultKey = new Guid(MD5.HashData(Encoding.ASCII.GetBytes(str.ToString())));
                return _vaultKey.Value;
            }
        }

        public Guid DbKey
        {
            get
            {
                if (_dbKey.HasValue)
                {
                    return _dbKey.Value;
                }

                // Same as VaultKey without SchemaName, so every schema of one database shares a
                // DbKey while each gets its own VaultKey.
                var str = new StringBuilder(DataSource).Append(Port).Append((int)ProviderType).Append(InitialCatalog);
                _dbKey = new Guid(MD5.HashData(Encoding.ASCII.GetBytes(str.ToString())));
                return _dbKey.Value;
            }
        }

        public int DbMajorVersion
        {
            get
            {
                if (!_connectedOnce)
                    InitServerData();
                // Only the text before the first dot is parsed: "15.4" gives 15, while a version
                // starting with words, or the empty text left when no probe has succeeded, gives
                // 0.
                if (!int.TryParse(_dbVersion.Split('.')[0], out var version))
                    return 0;
                return version;
            }
        }

        /// <summary>
        /// Any failure is passed to ExceptionHandler, the exception it returns is discarded, and
        /// false is returned.
        /// </summary>
        public bool HaveConnection()
        {
            try
            {
                TestConnection();
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex);
            }
            return false;
        }

        public void TestConnection()
        {
            try
            {
                // The probe runs with half the default connection timeout, 30, and one open
                // attempt; the finally block restores the default even if opening fails.
                SetConnectionTimeout(DefaultConnectionTimeout / 2);
                try
                {
                    ConnectionString = FormatConnectionString();
                    // Unlike InitServerData, this keeps InitialCatalog, so it probes the
                    // configured database itself.
                    using (var connection = CreateConnection())
                    {
                        if (connection == null)
                            return;
                        OpenConnection(connection, 1);
                        try
                        {
                            _maxConnections = GetMaxConnections(connection);
                            _dbVersion = GetDatabaseVersion(connection);
                            _connectedOnce = true;
                        }
                        finally
                        {
                            CloseConnection(connection);
                        }
                    }
                }
                finally
                {
                    SetDefaultConnectionTimeout();
                }
            }
            catch (Exception ex)
            {
                // Every failure, including ones from the timeout handling, leaves as whatever
                // ExceptionHandler returns.
                throw ExceptionHandler(ex);
            }
        }

        internal void InitServerData()
        {
            try
            {
                SetConnectionTimeout(DefaultConnectionTimeout / 2);
                // The configured catalog is saved in schema and then replaced by the subclass's
                // default catalog for the probe.
                var schema = InitialCatalog;
                SetDefaultInitialCatalog();
                try
                {
                    using (var connection = CreateConnection())
                    {
                        // Returning here still runs the outer finally, so the catalog and timeout
                        // are restored.
                        if (connection == null)
                            return;
                        OpenConnection(connection, 1);
                        try
                        {
                            _maxConnections = GetMaxConnections(connection);
                            _dbVersion = GetDatabaseVersion(connection);
                            _connectedOnce = true;
                        }
                        finally
                        {
                            CloseConnection(connection);
                        }
                    }
                }
                finally
                {
                    // The timeout reset rebuilds ConnectionString while the default catalog is
                    // still set, so the string is rebuilt again after the saved catalog is put
                    // back.
                    SetDefaultConnectionTimeout();
                    InitialCatalog = schema;
                    ConnectionString = FormatConnectionString();
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        public string ConvertToString(Guid value)
        {
            // Gives 32 upper-case hex digits without hyphens.
            return value.ToString("N").ToUpper();
        }

        public virtual ushort ConvertToUInt16(object value)
        {
            // DBNull becomes 0; other values go through Convert, which returns 0 for null and
            // throws OverflowException for out-of-range numbers such as -1 here.
            return Convert.ToUInt16(value == DBNull.Value ? 0 : value);
        }

        public virtual uint ConvertToUInt32(object value)
        {
            return Convert.ToUInt32(value == DBNull.Value ? 0 : value);
        }

        public virtual ulong ConvertToUInt64(object value)
        {
            return Convert.ToUInt64(value == DBNull.Value ? 0 : value);
        }

        public short ConvertToInt16(object value)
        {
            return Convert.ToInt16(value == DBNull.Value ? 0 : value);
        }

        public int ConvertToInt32(object value)
        {
            return Convert.ToInt32(value == DBNull.Value ? 0 : value);
        }

        public long ConvertToInt64(object value)
        {
            return Convert.ToInt64(value == DBNull.Value ? 0 : value);
        }

        public virtual string ConvertSpecificTerms(string value)
        {
            return value;
        }

        /// <summary>
        /// The raw value, DBNull included, goes to the subclass's ConvertToGuid.
        /// </summary>
        public object GetGuidValue(System.Data.IDataRecord record, int ordinal)
        {
            return ConvertToGuid(record[ordinal]);
        }

        public byte[] GetBinaryValue(System.Data.IDataRecord record, int ordinal)
        {
            if (!record.IsDBNull(ordinal))
            {
                // Calling GetBytes with a null buffer returns the field length, and the second
                // call reads that many bytes; both NULL and a zero-length value come back as null.
                var length = record.GetBytes(ordinal, 0L, null, 0, 0);
                if (length > 0L)
                {
                    var buffer = new byte[length];
                    record.GetBytes(ordinal, 0L, buffer, 0, (int)length);
                    return buffer;
                }
            }
            return null;
        }

        /// <summary>
        /// These readers turn DBNull into null and return everything else as the provider gave it;
        /// the text and double versions are virtual so a provider can convert further.
        /// </summary>
        public virtual object GetTextValue(System.Data.IDataRecord record, int ordinal)
        {
            var value = record[ordinal];
            if (value == DBNull.Value)
                value = null;
            return value;
        }

        public virtual object GetDoubleValue(System.Data.IDataRecord record, int ordinal)
        {
            var value = record[ordinal];
            if (value == DBNull.Value)
                value = null;
            return value;
        }

        public object GetValue(System.Data.IDataRecord record, int ordinal)
        {
            var value = record[ordinal];
            if (value == DBNull.Value)
                value = null;
            return value;
        }

        public ITransactionScope CreateTransactionScope(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted)
        {
            return new TransactionScope(this, isolationLevel);
        }

        public IReadonlyTransactionScope EnsureReadonlyTransactionScope(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted)
        {
            return new ReadonlyTransactionScope(this, isolationLevel);
        }

        public virtual IDbCommand CreateCommand(IDbConnection connection)
        {
            // A null connection yields a null command instead of an exception; otherwise the
            // command takes the driver's current CommandTimeout and the plain text type.
            if (connection == null)
            {
                return null;
            }

            var command = connection.CreateCommand();
            command.CommandTimeout = CommandTimeout;
            command.CommandType = CommandType.Text;
            return command;
        }

        public IDbCommand CreateCommand(IDbConnection connection, string commandText)
        {
            if (connection == null)
            {
                return null;
            }

            var command = CreateCommand(connection);
            command.CommandText = commandText;
            return command;
        }

        public IDbCommand CreateCommand(IDbConnection connection, IDbTransaction transaction)
        {
            // Both connection and transaction are required: a null transaction gives a null
            // command rather than one without a transaction, so callers without a transaction must
            // use the one-argument overload.
            if (connection == null || transaction == null)
            {
                return null;
            }

            var command = CreateCommand(connection);
            command.Transaction = transaction;
            return command;
        }

        public IDbCommand CreateCommand(IDbConnection connection, IDbTransaction transaction, string commandText)
        {
            if (connection == null || transaction == null)
            {
                return null;
            }

            var command = CreateCommand(connection);
            command.CommandText = commandText;
            command.Transaction = transaction;
            return command;
        }

        public virtual object FormatGuidValue(object value)
        {
            return value;
        }

        public void SetValue(IDbDataParameter parameter, DbType valueType, object value)
        {
            try
            {
                if (parameter == null)
                    throw new ArgumentNullException(nameof(parameter));
                // Both null and DBNull are stored as DBNull.Value, and only other values pass
                // through the subclass's TransformValue; errors, including a null parameter, are
                // rethrown as ExceptionHandler's result.
                if (value == null || value == DBNull.Value)
                    parameter.Value = DBNull.Value;
                else
                    parameter.Value = TransformValue(valueType, value);
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// These shorthands pass CommandTimeout and a maxRetries of 1 to the abstract overloads.
        /// </summary>
        public void ExecuteNonQuery(IDbCommand command)
        {
            ExecuteNonQuery(command, CommandTimeout, 1);
        }

        public void ExecuteNonQuery(IDbCommand command, int maxRetries)
        {
            ExecuteNonQuery(command, CommandTimeout, maxRetries);
        }

        public void Execute(Action method)
        {
            Execute(method, 1);
        }

        public int ExecuteNonQuery(string commandText)
        {
            return ExecuteNonQuery(commandText, CommandTimeout, 1);
        }

        public int ExecuteNonQuery(string commandText, int maxRetries)
        {
            return ExecuteNonQuery(commandText, CommandTimeout, maxRetries);
        }

        public int ExecuteNonQuery(string commandText, int commandTimeout, int maxRetries)
        {
            // Empty text returns 0 without opening a connection; otherwise a new connection is
            // opened with Open, not OpenConnection, and disposed after the one command.
            if (string.IsNullOrEmpty(commandText))
            {
                return 0;
            }

            using (var connection = CreateConnection())
            {
                connection.Open();
                return ExecuteNonQuery(connection, commandText, commandTimeout, maxRetries);
            }
        }

        public int ExecuteNonQuery(IDbConnection connection, string commandText, int commandTimeout, int maxRetries)
        {
            using (var command = CreateCommand(connection, commandText))
            {
                // The given timeout replaces the driver default that CreateCommand set.
                command.CommandTimeout = commandTimeout;
                return command.ExecuteNonQuery();
            }
        }

        public int ExecuteNonQuery(IList<string> scripts)
        {
            return ExecuteNonQuery(scripts, CommandTimeout, 1);
        }

        public int ExecuteNonQuery(IList<string> scripts, int maxRetries)
        {
            return ExecuteNonQuery(scripts, CommandTimeout, maxRetries);
        }

        public int ExecuteNonQuery(IList<string> scripts, int commandTimeout, int maxRetries)
        {
            // All scripts share one connection and one command whose text is replaced per script,
            // and each count is added as returned, so results 3 and -1 sum to 2; an empty list
            // opens a connection and returns 0.
            ArgumentNullException.ThrowIfNull(scripts, nameof(scripts));

            var count = 0;
            using (var connection = CreateConnection())
            {
                connection.Open();
                using (var command = CreateCommand(connection))
                {
                    foreach (var script in scripts)
                    {
                        command.CommandText = script;
                        count += ExecuteNonQuery(command, commandTimeout, maxRetries);
                    }

                    return count;
                }
            }
        }

        public IDataReader ExecuteReader(IDbCommand command)
        {
            return ExecuteReader(command, CommandTimeout, 1);
        }

        public IDataReader ExecuteReader(IDbCommand command, int maxRetries)
        {
            return ExecuteReader(command, CommandTimeout, maxRetries);
        }

        public object ExecuteScalar(IDbCommand command)
        {
            return ExecuteScalar(command, CommandTimeout, 1);
        }

        public object ExecuteScalar(IDbCommand command, int maxRetries)
        {
            return ExecuteScalar(command, CommandTimeout, maxRetries);
        }

        public object ExecuteScalar(string script)
        {
            return ExecuteScalar(script, CommandTimeout, 1);
        }

        public object ExecuteScalar(string script, int commandTimeout)
        {
            return ExecuteScalar(script, commandTimeout, 1);
        }

        public object ExecuteScalar(string script, int commandTimeout, int maxRetries)
        {
            // Both null and empty scripts throw ArgumentNullException.
            if (string.IsNullOrEmpty(script))
            {
                throw new ArgumentNullException(nameof(script));
            }

            using (var connection = CreateConnection())
            {
                connection.Open();
                using (var command = CreateCommand(connection, script))
                {
                    var value = ExecuteScalar(command, commandTimeout, maxRetries);
                    // A DBNull result comes back as null, as with the value readers.
                    return value == DBNull.Value ? null : value;
                }
            }
        }

        /// <summary>
        /// Each failure increments the attempt count. While the count is still below maxRetries and
        /// the exception passes checkRetry, or CheckRetry when none is given, the thread pauses and
        /// tries again; otherwise the exception is rethrown. With maxRetries 3 and a failure that
        /// is always retryable, attempts one and two are each followed by a pause and the third
        /// failure is thrown. A maxRetries of 0 or less never calls method.
        /// </summary>
        public void Retry(Action method, int maxTimeout = 1000, int maxRetries = 5,
            Func<Exception, bool> checkRetry = null)
        {
            var retry = 0;
            while (retry < maxRetries)
            {
                try
                {
                    method();
                }
                catch (Exception ex)
                {
                    var canRetry = checkRetry != null ? checkRetry(ex) : CheckRetry(ex);
                    // Random.Next excludes its upper bound, so the default maxTimeout of 1000
                    // gives a pause of 100 to 999 milliseconds.
                    if ((++retry < maxRetries) & canRetry)
                        Thread.Sleep(_random.Next(maxTimeout / 10, maxTimeout));
                    else
                        throw;
                    continue;
                }
                // Reached only after method succeeds, ending the loop.
                break;
            }
        }

        public T Retry<T>(Func<T> method, int maxTimeout = 1000, int maxRetries = 5,
            Func<Exception, bool> checkRetry = null)
        {
            // Same loop as the Action version, but a success returns method's result directly.
            var retry = 0;
            while (retry < maxRetries)
            {
                try
                {
                    return method();
                }
                catch (Exception ex)
                {
                    var canRetry = checkRetry != null ? checkRetry(ex) : CheckRetry(ex);
                    if ((++retry < maxRetries) & canRetry)
                        Thread.Sleep(_random.Next(maxTimeout / 10, maxTimeout));
                    else
                        throw;
                }
            }

            // Reached only when maxRetries is 0 or less, since every other path returns or throws
            // inside the loop.
            return default;
        }

        public void Retry(Action<int> method, int maxTimeout = 1000, int maxRetries = 5,
            Func<Exception, bool> checkRetry = null)
        {
            // Same loop again, passing method the zero-based attempt number: 0 first, then 1, 2
            // and so on.
            var retry = 0;
            while (retry < maxRetries)
            {
                try
                {
                    method(retry);
                }
                catch (Exception ex)
                {
                    var canRetry = checkRetry != null ? checkRetry(ex) : CheckRetry(ex);
                    if ((++retry < maxRetries) & canRetry)
                        Thread.Sleep(_random.Next(maxTimeout / 10, maxTimeout));
                    else
                        throw;
                    continue;
                }
                break;
            }
        }

        public T Retry<T>(Func<int, T> method, int maxTimeout = 1000, int maxRetries = 5,
            Func<Exception, bool> checkRetry = null)
        {
            // Combines the attempt number with a returned result; as before, default comes back
            // only when maxRetries is 0 or less.
            var retry = 0;
            while (retry < maxRetries)
            {
                try
                {
                    return method(retry);
                }
                catch (Exception ex)
                {
                    var canRetry = checkRetry != null ? checkRetry(ex) : CheckRetry(ex);
                    if ((++retry < maxRetries) & canRetry)
                        Thread.Sleep(_random.Next(maxTimeout / 10, maxTimeout));
                    else
                        throw;
                }
            }

            return default;
        }

        /// <summary>
        /// Decides which exceptions Retry repeats when the caller gives no checkRetry.
        /// </summary>
        protected abstract bool CheckRetry(Exception ex);
    }
}
