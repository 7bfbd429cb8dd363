using System.Data;
using System.Text.RegularExpressions;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Orm.Resources;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Orm.DbTools.SqlServer
{
    /// <summary>
    /// Для работы с базой данных SQL Server (the twin of PostgreSqlDatabaseTools, in T-SQL).
    /// Names go into DDL bracket-quoted; values go as parameters.
    /// </summary>
    internal class SqlServerDatabaseTools : DatabaseTools
    {
        public SqlServerDatabaseTools(IDriver driver) : base(driver) { }

        public override DbmsTypes ProviderType => DbmsTypes.SqlServer;

        public override bool IsEmpty =>
            !Convert.ToBoolean(Scalar("SELECT CASE WHEN EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = @schemaName) THEN 1 ELSE 0 END",
                ("schemaName", SchemaName)));

        /// <summary> Scripts are embedded resources under DbTools\SqlServer\Scripts. </summary>
        public override string GetCommandText(string name)
        {
            var resourceName = $@"DbTools\SqlServer\Scripts\{name}.sql";
            var commandText = ResourceExtractor.GetTextResource<SqlServerDatabaseTools>(resourceName);
            if (String.IsNullOrEmpty(commandText))
                throw new ScriptIsNotLoadedException(resourceName);
            return commandText;
        }

        public override bool HaveConnection() => Driver.HaveConnection();

        public override void TestConnection()
        {
            try
            {
                Driver.TestConnection();
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        public override bool TryCheckConnection()
        {
            try
            {
                Driver.TestConnection();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override bool IsExistsView(string viewName, out string sql)
        {
            if (String.IsNullOrEmpty(viewName))
                throw new ArgumentNullException(nameof(viewName));
            try
            {
                sql = (string)Scalar("SELECT VIEW_DEFINITION FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_SCHEMA = @schemaName AND TABLE_NAME = @viewName",
                    ("schemaName", SchemaName), ("viewName", viewName));
                return sql != null;
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        protected override string GetFetchIndexSql(string tableName)
        {
            if (String.IsNullOrEmpty(tableName))
                throw new ArgumentNullException(nameof(tableName));

            return @"SELECT i.name AS [Index], c.name AS [Column], i.is_primary_key AS [PK], i.is_unique AS [Unique],
       i.type_desc AS [Type], p.data_compression_desc AS [Compression]
FROM sys.indexes i
JOIN sys.index_columns ic ON ic.object_id = i.object_id AND ic.index_id = i.index_id AND ic.is_included_column = 0
JOIN sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id
JOIN sys.tables t ON t.object_id = i.object_id
JOIN sys.schemas s ON s.schema_id = t.schema_id
LEFT JOIN sys.partitions p ON p.object_id = i.object_id AND p.index_id = i.index_id AND p.partition_number = 1
WHERE s.name = @schemaName AND t.name = @tableName
ORDER BY i.name, ic.key_ordinal";
        }

        public override void RenameIndex(IIndex index, string indexName, string schemaName)
        {
            Execute("EXEC sp_rename @objectName, @newName, 'INDEX'",
                ("objectName", $"{schemaName}.{index.Table.Name}.{index.Name}"), ("newName", indexName));
        }

        protected override Exception ExceptionHandler(Exception ex)
        {
            Logger.Current.Error(ex);
            return Driver.ExceptionHandler(ex);
        }

        /// <summary> Server time; the UTC clock of this machine when the server cannot tell. </summary>
        public override DateTime GetDatabaseNow()
        {
            try
            {
                using var connection = Driver.CreateDefaultConnection();
                Driver.OpenConnection(connection);
                using var command = Driver.CreateCommand(connection, "SELECT GETDATE()");
                return Convert.ToDateTime(Driver.ExecuteScalar(command));
            }
            catch (Exception exception)
            {
                ExceptionHandler(exception);
                return DateTime.UtcNow;
            }
        }

        public override IEnumerable<string> GetDatabases()
        {
            try
            {
                return Column("SELECT name FROM sys.databases WHERE database_id > 4 ORDER BY name", true);
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        public override bool IsExistDatabase(string name)
        {
            return GetDatabases().Any(database => database.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary> Data and log files go to the given folders; without them the server's defaults are used. </summary>
        public override void CreateDatabase(string name, string dataPath, string logPath)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            var sql = "CREATE DATABASE " + Quote(name);
            if (!String.IsNullOrEmpty(dataPath) && !String.IsNullOrEmpty(logPath))
                sql += $" ON PRIMARY (NAME = {Quote(name)}, FILENAME = '{Literal(Path.Combine(dataPath, name + ".mdf"))}')"
                       + $" LOG ON (NAME = {Quote(name + "_log")}, FILENAME = '{Literal(Path.Combine(logPath, name + "_log.ldf"))}')";
            ExecuteDefault(sql);
        }

        public override void CreateSchema(string name)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            Driver.ExecuteNonQuery("CREATE SCHEMA " + Quote(name));
        }

        public override void DropDatabase(string name)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            // Other sessions are ended first, as the PostgreSQL twin does.
            ExecuteDefault($"ALTER DATABASE {Quote(name)} SET SINGLE_USER WITH ROLLBACK IMMEDIATE");
            ExecuteDefault("DROP DATABASE " + Quote(name));
        }

        public override void DropSchema(string schemaName)
        {
            try
            {
                var sqlScripts = new List<string>();
                sqlScripts.AddRange(Column("SELECT QUOTENAME(TABLE_SCHEMA) + '.' + QUOTENAME(TABLE_NAME) FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_SCHEMA = @schema", false, ("schema", schemaName))
                    .Select(view => $"DROP VIEW {view}"));
                sqlScripts.AddRange(Column(@"SELECT 'ALTER TABLE ' + QUOTENAME(s.name) + '.' + QUOTENAME(t.name) + ' DROP CONSTRAINT ' + QUOTENAME(f.name)
FROM sys.foreign_keys f JOIN sys.tables t ON t.object_id = f.parent_object_id JOIN sys.schemas s ON s.schema_id = t.schema_id WHERE s.name = @schema", false, ("schema", schemaName)));
                sqlScripts.AddRange(GetTables(schemaName).Select(table => $"DROP TABLE {table}"));

                if (!Driver.DefaultSchemaName.Equals(schemaName, StringComparison.InvariantCultureIgnoreCase)
                    && IsExistsSchema(schemaName))
                    sqlScripts.Add("DROP SCHEMA " + Quote(schemaName));

                Driver.ExecuteNonQuery(sqlScripts);
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
        }

        public override void ClearData(string schemaName)
        {
            try
            {
                Driver.ExecuteNonQuery(GetTables(schemaName).Select(table => $"DELETE FROM {table}").ToList());
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
        }

        public override bool IsExistsSchema(string schemaName)
        {
            if (String.IsNullOrEmpty(schemaName))
                throw new ArgumentNullException(nameof(schemaName));

            return Convert.ToBoolean(Scalar("SELECT CASE WHEN SCHEMA_ID(@SCHEMA) IS NULL THEN 0 ELSE 1 END", ("SCHEMA", schemaName)));
        }

        public override bool IsExistsTable(string tableName)
        {
            if (String.IsNullOrEmpty(tableName))
                throw new ArgumentNullException(nameof(tableName));

            return Convert.ToBoolean(Scalar(
                "SELECT CASE WHEN EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = @schemaName AND TABLE_NAME = @tableName AND TABLE_TYPE = 'BASE TABLE') THEN 1 ELSE 0 END",
                ("schemaName", SchemaName), ("tableName", tableName)));
        }

        public override void RenameTable(string tableName, string newTableName, string schemaName)
        {
            Execute("EXEC sp_rename @objectName, @newName", ("objectName", $"{schemaName}.{tableName}"), ("newName", newTableName));
        }

        public override void RenameColumn(string tableName, string columnName, string newColumnName)
        {
            if (String.IsNullOrEmpty(tableName))
                throw new ArgumentNullException(nameof(tableName));
            if (String.IsNullOrEmpty(columnName))
                throw new ArgumentNullException(nameof(columnName));
            if (String.IsNullOrEmpty(newColumnName))
                throw new ArgumentNullException(nameof(newColumnName));

            if (columnName == newColumnName)
                return;

            Execute("EXEC sp_rename @objectName, @newName, 'COLUMN'",
                ("objectName", $"{SchemaName}.{tableName}.{columnName}"), ("newName", newColumnName));
        }

        public override bool IsExistsConstraint(string constraintName)
        {
            if (String.IsNullOrEmpty(constraintName))
                throw new ArgumentNullException(nameof(constraintName));

            return Convert.ToBoolean(Scalar(
                "SELECT CASE WHEN EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE CONSTRAINT_SCHEMA = @schemaName AND CONSTRAINT_NAME = @constraintName) THEN 1 ELSE 0 END",
                ("schemaName", SchemaName), ("constraintName", constraintName)));
        }

        public override void RebuildAllIndexes(CancellationToken cancellationToken = default)
        {
            try
            {
                Driver.SetCommandTimeout(7200);
                try
                {
                    var excludedTables = GetExcludedTablesForReindex();
                    foreach (var table in GetTables(SchemaName))
                    {
                        if (cancellationToken.IsCancellationRequested)
                            break;
                        // The excluded set holds "SCHEMA"."TABLE" names; compare this table the same way.
                        if (!excludedTables.Contains(table.Replace('[', '"').Replace(']', '"').ToUpper()))
                            Driver.ExecuteNonQuery($"ALTER INDEX ALL ON {table} REBUILD;");
                    }
                }
                finally
                {
                    Driver.SetDefaultCommandTimeout();
                }
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
        }

        #region Работа с учётными записями

        protected override void CheckLogin(string login, bool integratedSecurity, string password, bool checkPassword = true)
        {
            base.CheckLogin(login, integratedSecurity, password, checkPassword);

            if (!integratedSecurity)
            {
                if (checkPassword && String.IsNullOrEmpty(password))
                    throw new EmptyPasswordException();

                // A SQL login carries no domain, so a backslash is refused.
                var result = new Regex(@"\\").Match(login);
                if (result.Success && result.Length > 0)
                    throw new OrmException(string.Format(ErrorStrings.InvalidCharacterOfName, login, result.Groups[0]));
            }
        }

        /// <summary> SQL Server keeps Windows logins with their domain, so the name stays as given. </summary>
        public override string ConvertLogin(string login) => login;

        public override List<LoginInfo> GetLogins()
        {
            var logins = new List<LoginInfo>();
            try
            {
                using var connection = Driver.CreateConnection();
                Driver.OpenConnection(connection);
                using var command = Driver.CreateCommand(connection,
                    "SELECT name, CAST(CASE WHEN type IN ('U', 'G') THEN 1 ELSE 0 END AS bit) AS isWindowsAuthorization, is_disabled FROM sys.server_principals WHERE type IN ('S', 'U', 'G') AND name NOT LIKE '##%' ORDER BY name");
                using var reader = Driver.ExecuteReader(command);
                while (reader.Read())
                    logins.Add(new UserInfo(Convert.ToString(reader["name"]), Convert.ToBoolean(reader["isWindowsAuthorization"]), Convert.ToBoolean(reader["is_disabled"])));
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
            return logins;
        }

        public override void CreateLogin(string login, bool integratedSecurity = true, string password = "")
        {
            CheckLogin(login, integratedSecurity, password);
            try
            {
                if (integratedSecurity)
                    ExecuteDefault($"CREATE LOGIN {Quote(login)} FROM WINDOWS");
                else
                    ExecuteDefault($"CREATE LOGIN {Quote(login)} WITH PASSWORD = '{Literal(password)}', CHECK_POLICY = OFF");
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
        }

        /// <summary>
        /// The stored hash is 0x0100 (SHA-1) or 0x0200 (SHA-512), then a 4-byte salt, then the hash.
        /// </summary>
        public override PasswordHash GetPasswordHashForLogin(string login)
        {
            try
            {
                if (String.IsNullOrEmpty(login))
                    throw new EmptyUserNameException();

                var fullHash = Scalar("SELECT CAST(LOGINPROPERTY(@login, 'PasswordHash') AS varbinary(256))", ("login", ConvertLogin(login))) as byte[];
                if (fullHash == null || fullHash.Length < 6)
                    throw new ArgumentException(String.Format(ErrorStrings.ErrorThereIsNoUserWithSuchName, login));

                var algorithm = fullHash[1] == 2 ? PasswordHashAlgorithmType.MsSqlSha512 : PasswordHashAlgorithmType.MsSqlSha1;
                return new PasswordHash(fullHash[2..6], algorithm)
                {
                    Hash = fullHash[6..]
                };
            }
            catch (Exception exception)
            {
                ExceptionHandler(exception);
                throw new CannotGetPasswordHashException(exception);
            }
        }

        protected override bool ExistsReadWriteGrant(string login)
        {
            try
            {
                if (String.IsNullOrEmpty(login))
                    throw new EmptyUserNameException();

                return Convert.ToBoolean(Scalar(
                    @"SELECT CASE WHEN EXISTS (SELECT 1 FROM sys.database_role_members m
  JOIN sys.database_principals r ON r.principal_id = m.role_principal_id
  JOIN sys.database_principals u ON u.principal_id = m.member_principal_id
  WHERE u.name = @login AND r.name IN ('db_datareader', 'db_datawriter')
  GROUP BY u.name HAVING COUNT(DISTINCT r.name) = 2) THEN 1 ELSE 0 END", ("login", ConvertLogin(login))));
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
        }

        protected override bool IsOwnerDatabase(string login)
        {
            try
            {
                if (String.IsNullOrEmpty(login))
                    throw new EmptyUserNameException();

                return Convert.ToBoolean(Scalar(
                    "SELECT CASE WHEN SUSER_SNAME(owner_sid) = @login THEN 1 ELSE 0 END FROM sys.databases WHERE name = DB_NAME()",
                    ("login", ConvertLogin(login))));
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
        }

        protected override bool ExistsServerAdmin(string login)
        {
            try
            {
                if (String.IsNullOrEmpty(login))
                    throw new EmptyUserNameException();

                return Convert.ToBoolean(Scalar("SELECT ISNULL(IS_SRVROLEMEMBER('sysadmin', @login), 0)", ("login", ConvertLogin(login))));
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
        }

        #endregion

        public override IReadOnlyList<(string viewName, string ViewDefinition)> GetDependentViews(ITable table)
        {
            var viewsInfo = new List<(string, string)>();
            try
            {
                using var connection = Driver.CreateConnection();
                Driver.OpenConnection(connection);
                using var command = Driver.CreateCommand(connection,
                    @"SELECT DISTINCT v.name AS viewname, m.definition AS view_definition
FROM sys.sql_expression_dependencies d
JOIN sys.views v ON v.object_id = d.referencing_id
JOIN sys.sql_modules m ON m.object_id = v.object_id
WHERE d.referenced_schema_name = @schemaName AND d.referenced_entity_name = @tableName");
                Driver.CreateParameter(command, "schemaName", DbType.String, SchemaName);
                Driver.CreateParameter(command, "tableName", DbType.String, table.Name);
                using var reader = command.ExecuteReader();
                while (reader.Read())
                    viewsInfo.Add((reader.GetString(0), reader.GetString(1)));
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
            return viewsInfo;
        }

        private List<string> GetTables(string schemaName) =>
            Column("SELECT QUOTENAME(TABLE_SCHEMA) + '.' + QUOTENAME(TABLE_NAME) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = @schema AND TABLE_TYPE = 'BASE TABLE'", false, ("schema", schemaName));

        private object Scalar(string sql, params (string Name, object Value)[] parameters)
        {
            using var connection = Driver.CreateConnection();
            Driver.OpenConnection(connection);
            using var command = Command(connection, sql, parameters);
            var value = Driver.ExecuteScalar(command);
            return value == DBNull.Value ? null : value;
        }

        private void Execute(string sql, params (string Name, object Value)[] parameters)
        {
            using var connection = Driver.CreateConnection();
            Driver.OpenConnection(connection);
            using var command = Command(connection, sql, parameters);
            Driver.ExecuteNonQuery(command);
        }

        /// <summary> Runs on the master database: statements that may not run inside the target one. </summary>
        private void ExecuteDefault(string sql)
        {
            using var connection = Driver.CreateDefaultConnection();
            Driver.OpenConnection(connection);
            using var command = Driver.CreateCommand(connection, sql);
            Driver.ExecuteNonQuery(command);
        }

        private List<string> Column(string sql, bool onDefault, params (string Name, object Value)[] parameters)
        {
            var result = new List<string>();
            using var connection = onDefault ? Driver.CreateDefaultConnection() : Driver.CreateConnection();
            Driver.OpenConnection(connection);
            using var command = Command(connection, sql, parameters);
            using var reader = Driver.ExecuteReader(command);
            while (reader.Read())
                result.Add(reader.GetString(0));
            return result;
        }

        private IDbCommand Command(IDbConnection connection, string sql, (string Name, object Value)[] parameters)
        {
            var command = Driver.CreateCommand(connection, sql);
            foreach (var (name, value) in parameters)
                Driver.CreateParameter(command, name, DbType.String, value);
            return command;
        }

        private static string Quote(string name) => "[" + name.Replace("]", "]]") + "]";

        private static string Literal(string value) => value.Replace("'", "''");
    }
}
