/*
 * Provides a provider-neutral base for database administration on top of an IDriver. Connection
 * details are read live from the driver. Tables, columns, indexes, views and primary keys are
 * created or dropped by sending each object's own create or drop text to the driver.
 * Provider-specific queries for logins, grants, schemas, renames and index metadata are left to
 * derived classes. GetTableInfo fills an ITable in two passes, columns first and then indexes and
 * the primary key, and the second pass looks up the columns the first one added.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Welletec.Polynom.Engine.Orm.DbTools
{
    public abstract class DatabaseTools : IDatabaseTools
    {
        /// <summary>
        /// Bare table names without a schema; GetExcludedTablesForReindex turns each into a quoted,
        /// upper-cased, schema-qualified name.
        /// </summary>
        private readonly List<string> _exludeTablesForReindex;

        protected DatabaseTools(IDriver driver)
        {
            // A null driver is rejected here because every property and operation below
            // dereferences Driver without checking it.
            Driver = driver ?? throw new ArgumentNullException(nameof(driver));
            _exludeTablesForReindex = new List<string>();
        }

        /// <summary>
        /// The setter is public and the connection properties below are computed on each read, so
        /// assigning a new driver redirects all of them at once.
        /// </summary>
        public IDriver Driver { get; set; }

        public string Server => Driver.DataSource;

        public int Port => Driver.Port;

        public string Database => Driver.InitialCatalog;

        public string SchemaName => Driver.SchemaName;

        public string DefaultSchemaName => Driver.DefaultSchemaName;

        public bool IntegratedSecurity => Driver.IntegratedSecurity;

        public string UserId => Driver.UserId;

        public string Password => Driver.Password;

        protected string ConnectionString => Driver.ConnectionString;

        public abstract DbmsTypes ProviderType { get; }

        public abstract void TestConnection();
        public abstract bool TryCheckConnection();

        /// <summary>
        /// The login is normalized through the provider's ConvertLogin before the comparison, and
        /// the match ignores case, so "User1" and "USER1" count as the same login.
        /// </summary>
        public bool ExistsLogin(string login)
        {
            var dbLogin = ConvertLogin(login);
            return GetLogins().Any(info => info.UserName.Equals(dbLogin, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// The base check looks only at the login text: it must be non-empty and contain no single
        /// or double quote.
        /// </summary>
        protected virtual void CheckLogin(string login, bool integratedSecurity, string password, bool checkPassword = true)
        {
            if (string.IsNullOrEmpty(login))
                throw new EmptyUserNameException();
            // The pattern matches one quote character, so for "ab'c" the match is "'" and that
            // character is placed in the error message.
            Regex re = new Regex("'|\"");
            Match match = re.Match(login);
            if (match.Success && match.Length > 0)
                throw new OrmException(string.Format(Resources.ErrorStrings.InvalidCharacterOfName, login, match.Groups[0]));

        }

        /// <summary>
        /// Returns null when no login matches after conversion and case-insensitive comparison.
        /// </summary>
        public LoginInfo GetLogin(string login)
        {
            login = ConvertLogin(login);
            return GetLogins().FirstOrDefault(i => i.UserName.Equals(login, StringComparison.InvariantCultureIgnoreCase));
        }

        public abstract bool IsEmpty { get; }

        public void ClearData()
        {
            // Uses the driver's current schema.
            ClearData(SchemaName);
        }

        /// <summary>
        /// Access is granted if any of the three provider checks passes, tried in order and
        /// stopping at the first success.
        /// </summary>
        public virtual void CheckAccessUser()
        {
            try
            {
                if (!ExistsReadWriteGrant(UserId) && !ExistsServerAdmin(UserId) && !IsOwnerDatabase(UserId))
                    throw new DatabaseAccessDeniedException(UserId, Database);
            }
            catch (Exception ex)
            {
                // The access-denied exception thrown inside the try is also caught here, so it
                // reaches the caller in whatever form Driver.ExceptionHandler returns for it.
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Same test as CheckAccessUser, but any failure, including a query that throws, yields
        /// false instead of an exception.
        /// </summary>
        public virtual bool TryCheckAccessUser()
        {
            try
            {
                if (!ExistsReadWriteGrant(UserId) && !ExistsServerAdmin(UserId) && !IsOwnerDatabase(UserId))
                    return false;
            }
            catch
            {
                return false;
            }
            return true;
        }

        public abstract IEnumerable<string> GetDatabases();

        public abstract void CreateDatabase(string name, string dataPath, string logPath);

        public abstract void CreateSchema(string name);

        public abstract void DropDatabase(string name);

        public abstract bool IsExistDatabase(string name);

        public abstract string ConvertLogin(string login);

        /// <summary>
        /// Unlike CheckAccessUser, which passes UserId as it is, this converts the login before
        /// asking the provider.
        /// </summary>
        public bool IsServerAdministrator(string login)
        {
            login = ConvertLogin(login);
            return ExistsServerAdmin(login);
        }

        public abstract List<LoginInfo> GetLogins();

        public abstract void CreateLogin(string login, bool integratedSecurity = true, string password = "");

        public abstract PasswordHash GetPasswordHashForLogin(string login);

        /// <summary>
        /// Both overloads pass the script text to the driver with no parsing or splitting.
        /// </summary>
        public void Execute(string script)
        {
            Driver.ExecuteNonQuery(script);
        }

        public void Execute(IList<string> scripts)
        {
            Driver.ExecuteNonQuery(scripts);
        }

        public abstract bool HaveConnection();

        public abstract void DropSchema(string schemaName);

        public abstract void ClearData(string schemaName);

        public void DropTable(ITable table)
        {
            Driver.ExecuteNonQuery(table.ToDropText());
        }

        public void DropColumn(IColumn column)
        {
            Driver.ExecuteNonQuery(column.ToDropText());
        }

        /// <summary>
        /// The primary key is sent as a separate statement after the table exists, because its
        /// create text refers to that table.
        /// </summary>
        public void CreateTable(ITable table)
        {
            Driver.ExecuteNonQuery(table.ToCreateText());
            if (table.PrimaryKey != null)
                Driver.ExecuteNonQuery(table.PrimaryKey.ToCreateText());
        }

        public void CreateView(IView view)
        {
            Driver.ExecuteNonQuery(view.ToCreateText());
        }

        public void DropView(IView view)
        {
            Driver.ExecuteNonQuery(view.ToDropText());
        }

        public abstract bool IsExistsSchema(string schemaName);

        public abstract bool IsExistsTable(string tableName);

        public abstract void RenameTable(string tableName, string newTableName, string schemaName);

        public abstract void RenameColumn(string tableName, string columnName, string newColumnName);

        public abstract bool IsExistsConstraint(string constraintName);

        public abstract void RebuildAllIndexes(CancellationToken cancellationToken = new CancellationToken());

        /// <summary>
        /// These three provider checks are what CheckAccessUser and TryCheckAccessUser combine;
        /// ExistsServerAdmin also backs IsServerAdministrator.
        /// </summary>
        protected abstract bool ExistsReadWriteGrant(string login);
        protected abstract bool IsOwnerDatabase(string login);
        protected abstract bool ExistsServerAdmin(string login);

        public abstract DateTime GetDatabaseNow();

        public abstract bool IsExistsView(string viewName, out string sql);

        /// <summary>
        /// The SQL returned must accept tableName and schemaName parameters and yield Index,
        /// Column, PK, Unique, Type and Compression columns, as read by FetchIndexInfo.
        /// </summary>
        protected abstract string GetFetchIndexSql(string tableName);

        private void FetchTableInfo(ITable table)
        {
            // The schema filter comes from the driver's SchemaName, not from the table, and
            // ORDINAL_POSITION keeps columns in their defined order.
            string sql = "SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = @schemaName AND TABLE_NAME = @tableName ORDER BY ORDINAL_POSITION";
            using (IDbConnection connection = Driver.CreateConnection())
            {
                connection.Open();
                using (IDbCommand command = Driver.CreateCommand(connection, sql))
                {
                    Driver.CreateParameter(command, "tableName", DbType.String, table.Name);
                    Driver.CreateParameter(command, "schemaName", DbType.String, SchemaName);
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        var nameOrdinal = reader.GetOrdinal("COLUMN_NAME");
                        var typeOrdinal = reader.GetOrdinal("DATA_TYPE");
                        var charOrdinal = reader.GetOrdinal("CHARACTER_MAXIMUM_LENGTH");
                        var nullableOrdinal = reader.GetOrdinal("IS_NULLABLE");
                        while (reader.Read())
                        {
                            string name = reader.GetString(nameOrdinal);
                            string type = reader.GetString(typeOrdinal);
                            // IS_NULLABLE holds the text "YES" or "NO", so any other value counts
                            // as not nullable.
                            bool nullable = string.Equals(reader.GetString(nullableOrdinal), "YES", StringComparison.InvariantCultureIgnoreCase);
                            IColumn column = table.CreateColumn(name);
                            column.Type = Driver.Dialect.GetColumnType(type);
                            column.Nullable = nullable;
                            if (column.Type == DbType.String)
                            {
                                // A NULL length is treated as -1, and -1 maps to the dialect's
                                // MaxSizeForClob; a length of 50 stays 50.
                                int size = reader.IsDBNull(charOrdinal) ? -1 : reader.GetInt32(charOrdinal);
                                column.Length = size == -1 ? Driver.Dialect.MaxSizeForClob : size;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rows for the same index must come back next to each other, because a new index object is
        /// started whenever the name differs from the previous row's name.
        /// </summary>
        private void FetchIndexInfo(ITable table)
        {
            string sql = GetFetchIndexSql(table.Name);
            using (IDbConnection connection = Driver.CreateConnection())
            {
                connection.Open();
                using (IDbCommand command = Driver.CreateCommand(connection, sql))
                {
                    Driver.CreateParameter(command, "tableName", DbType.String, table.Name);
                    Driver.CreateParameter(command, "schemaName", DbType.String, SchemaName);
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        var indexOrdinal = reader.GetOrdinal("Index");
                        var columnOrdinal = reader.GetOrdinal("Column");
                        var pkOrdinal = reader.GetOrdinal("PK");
                        var uniqueOrdinal = reader.GetOrdinal("Unique");
                        var typeOrdinal = reader.GetOrdinal("Type");
                        var compressionOrdinal = reader.GetOrdinal("Compression");
                        IIndex index = null;
                        IPrimaryKey primaryKey = null;
                        while (reader.Read())
                        {
                            string name = reader.GetString(indexOrdinal);
                            bool isPrimaryKey = reader.GetBoolean(pkOrdinal);
                            var columnName = reader.GetString(columnOrdinal);
                            // First throws if an index column was not loaded by FetchTableInfo,
                            // which is why GetTableInfo runs that pass first.
                            IColumn column = table.Columns.First(t => t.Name == columnName);
                            bool isUnique = reader.GetBoolean(uniqueOrdinal);
                            // Only the exact text "CLUSTERED" counts as clustered; any other type
                            // value is treated as nonclustered.
                            bool isClustered = reader.GetString(typeOrdinal) == "CLUSTERED";
                            var compression = Enums.TypeIndexCompression.None;
                            if (!reader.IsDBNull(compressionOrdinal))
                            {
                                string comp = reader.GetString(compressionOrdinal);
                                // Only "PAGE" and "ROW" are recognized; any other text, like a
                                // NULL column, leaves the compression as None.
                                compression = comp switch
                                {
                                    "PAGE" => Enums.TypeIndexCompression.Page,
                                    "ROW" => Enums.TypeIndexCompression.Row,
                                    _ => Enums.TypeIndexCompression.None,
                                };
                            }
                            // All primary-key rows go into one key named after the first such row,
                            // the clustered flag comes from the last one, and continue keeps these
                            // rows out of the index handling.
                            if (isPrimaryKey)
                            {
                                if (primaryKey == null)
                                    primaryKey = table.CreatePrimaryKey(name);
                                primaryKey.AddColumn(column);
                                primaryKey.IsClustered = isClustered;
                                continue;
                            }
                            // For rows IX_A/c1, IX_A/c2, IX_B/c3 this builds IX_A with c1 and c2,
                            // then IX_B with c3.
                            if (index == null || index.Name != name)
                                index = table.CreateIndex(name);
                            index.AddColumn(column);
                            // These flags are overwritten on every row, so the last row of each
                            // index decides its final values.
                            index.IsUnique = isUnique;
                            index.IsClustered = isClustered;
                            index.Compression = compression;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Columns must be loaded before indexes, because the index pass resolves each column by
        /// name from table.Columns.
        /// </summary>
        public void GetTableInfo(ITable table)
        {
            FetchTableInfo(table);
            FetchIndexInfo(table);
        }

        public void CreateColumn(IColumn column)
        {
            Driver.ExecuteNonQuery(column.ToCreateText());
        }

        public void CreateIndex(IIndex index)
        {
            Driver.ExecuteNonQuery(index.ToCreateText());
        }

        public abstract void RenameIndex(IIndex index, string indexName, string schemaName);

        public void DropIndex(IIndex index)
        {
            Driver.ExecuteNonQuery(index.ToDropText());
        }

        public void CreatePrimaryKey(Interfaces.IPrimaryKey pk)
        {
            Driver.ExecuteNonQuery(pk.ToCreateText());
        }

        public void DropPrimaryKey(Interfaces.IPrimaryKey pk)
        {
            // A null key is a no-op here, unlike the other drop methods, which pass their argument
            // straight on.
            if (pk is null)
                return;
            Driver.ExecuteNonQuery(pk.ToDropText());
        }

        public abstract string GetCommandText(string name);

        public abstract IReadOnlyList<(string viewName, string ViewDefinition)> GetDependentViews(ITable table);

        /// <summary>
        /// The base version leaves translation to the driver; an override changes what
        /// CheckAccessUser throws.
        /// </summary>
        protected virtual Exception ExceptionHandler(Exception ex)
        {
            return Driver.ExceptionHandler(ex);
        }

        /// <summary>
        /// A new set is built on each call, so it reflects the current SchemaName; table "orders"
        /// in schema "dbo" becomes "DBO"."ORDERS" with the quotes included.
        /// </summary>
        protected HashSet<string> GetExcludedTablesForReindex()
        {
            HashSet<string> set = new HashSet<string>();
            foreach (string table in _exludeTablesForReindex)
            {
                set.Add($"\"{SchemaName.ToUpper()}\".\"{table.ToUpper()}\"");
            }
            return set;
        }
    }
}
