using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Orm.Resources;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Orm.DbTools.PostgreSql
{
    /// <summary>
    /// Для работы с базой данных PostgreSQL
    /// </summary>
    internal class PostgreSqlDatabaseTools : DatabaseTools
    {
        private const string Md5Code = "md5";
        private const string ScramSha256Code = "SCRAM-SHA-256";

        public PostgreSqlDatabaseTools(IDriver driver) : base(driver) { }

        /// <inheritdoc />
        public override DbmsTypes ProviderType => DbmsTypes.PostgreSql;

        /// <inheritdoc />
        public override bool IsEmpty
        {
            get
            {
                // The script reports whether the current schema holds anything, and the property
                // returns the opposite.
                var exists = false;
                var sql = GetCommandText("IsEmpty");
                using (var connection = Driver.CreateConnection())
                {
                    Driver.OpenConnection(connection);
                    using var command = Driver.CreateCommand(connection, sql);
                    Driver.CreateParameter(command, "schemaName", DbType.String, SchemaName);
                    exists = Convert.ToBoolean(Driver.ExecuteScalar(command));
                }
                return !exists;
            }
        }

        /// <summary>
        /// Биндится к классу <see cref="PostgreSqlDatabaseTools"/> для получения текста команды из скрипта PostgreSQL
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public override string GetCommandText(string name)
        {
            // Scripts are embedded resources keyed by name under DbTools\PostgreSql\Scripts. A
            // missing or empty script throws ScriptIsNotLoadedException.
            var resourceName = $@"DbTools\PostgreSql\Scripts\{name}.sql";
            var commandText = ResourceExtractor.GetTextResource<PostgreSqlDatabaseTools>(resourceName);
            if (String.IsNullOrEmpty(commandText))
                throw new ScriptIsNotLoadedException(resourceName);
            return commandText;
        }

        /// <summary>
        /// Проверяет наличие рабочего подключения к серверу БД
        /// </summary>
        /// <returns>Наличие подключения</returns>
        public override bool HaveConnection()
        {
            return Driver.HaveConnection();
        }

        /// <summary>
        /// Проверяет подключение к серверу БД
        /// </summary>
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

        /// <summary>
        /// Проверяет подключение к серверу БД
        /// </summary>
        /// <returns>True, если проверка прошла</returns>
        public override bool TryCheckConnection()
        {
            // Any error means "no connection"; nothing is logged or rethrown.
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

        /// <summary>
        /// Проверяет существование представления с указанным именем в текущей схеме базы данных
        /// </summary>
        /// <param name="viewName">Имя представления</param>
        /// <param name="sql">текст представления</param>
        /// <returns>Наличие представления</returns>
        public override bool IsExistsView(string viewName, out string sql)
        {
            var result = false;
            try
            {
                if (String.IsNullOrEmpty(viewName))
                    throw new ArgumentNullException(nameof(viewName));

                using (var connection = Driver.CreateConnection())
                {
                    Driver.OpenConnection(connection);
                    var commandText = GetCommandText("IsExistsView");
                    using (var command = Driver.CreateCommand(connection, commandText))
                    {
                        Driver.CreateParameter(command, "schemaName", DbType.String, SchemaName);
                        Driver.CreateParameter(command, "viewName", DbType.String, viewName);
                        // The reader is closed in finally because it is not in a using block.
                        var reader = command.ExecuteReader();
                        try
                        {
                            if (reader.Read())
                            {
                                result = true;
                                sql = reader.GetString(reader.GetOrdinal("VIEW_DEFINITION"));
                            }
                            else
                            {
                                // The out value must be set on every path that returns. It is null
                                // when the view is absent.
                                sql = null;
                            }
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
            return result;
        }

        /// <inheritdoc />
        protected override string GetFetchIndexSql(string tableName)
        {
            // The table name is only checked here. It is bound to the script by the caller.
            if (String.IsNullOrEmpty(tableName))
                throw new ArgumentNullException(nameof(tableName));

            return GetCommandText("GetAllIndexesForTable");
        }

        public override void RenameIndex(
            IIndex index,
            string indexName,
            string schemaName)
        {
            // Each name is double-quoted with embedded quotes doubled, so mixed case and special
            // characters survive.
            Driver.ExecuteNonQuery(
                $@"ALTER INDEX ""{EscapeIdentifier(schemaName)}"".""{EscapeIdentifier(index.Name)}"" RENAME TO ""{EscapeIdentifier(indexName)}"";");
        }

        /// <summary>
        /// Обработчик исключений провайдера. 
        /// </summary>
        /// <param name="ex">Исключение, которое требуется обработать</param>
        /// <returns>Обработанное исключение</returns>
        protected override Exception ExceptionHandler(Exception ex)
        {
            // Every provider error is logged before the driver maps it to its own exception.
            Logger.Current.Error(ex);
            return Driver.ExceptionHandler(ex);
        }

        /// <summary>
        /// Возвращает текущее время на сервере БД
        /// </summary>
        /// <returns>Текущее время на сервере БД</returns>
        public override DateTime GetDatabaseNow()
        {
            // The UTC clock of this machine is the fallback. It is returned when the query yields
            // no row or fails after logging.
            var result = DateTime.UtcNow;
            try
            {
                using (var connection = Driver.CreateDefaultConnection())
                {
                    Driver.OpenConnection(connection);
                    using (var command = Driver.CreateCommand(connection, "select now() as NOW;"))
                    using (var reader = Driver.ExecuteReader(command))
                    {
                        if (reader.Read())
                            result = Convert.ToDateTime(reader["NOW"]);
                        return result;
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors are logged and mapped but not rethrown, so the fallback time is returned.
                ExceptionHandler(exception);
            }
            return result;
        }

        /// <summary>
        /// Возвращает список всех доступных к подключению баз данных
        /// </summary>
        /// <returns>Список доступных к подключению баз данных</returns>
        public override IEnumerable<string> GetDatabases()
        {
            var databases = new List<string>();
            try
            {
                using (var connection = Driver.CreateConnection())
                {
                    Driver.OpenConnection(connection);
                    // Maintenance and template databases are left out, so IsExistDatabase reports
                    // false for them too.
                    using (var command = Driver.CreateCommand(connection, "SELECT datname FROM pg_database WHERE datname NOT IN ('postgres', 'template0', 'template1') ORDER BY 1"))
                    using (var reader = Driver.ExecuteReader(command))
                    {
                        while (reader.Read())
                            databases.Add(reader.GetString(0));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
            return databases;
        }

        /// <summary>
        /// Проверяет существует ли база данных с именем <paramref name="name"/>
        /// </summary>
        /// <param name="name">Имя базы данных</param>
        /// <returns>Наличие базы данных с таким именем</returns>
        public override bool IsExistDatabase(string name)
        {
            // The match ignores case, while quoted identifiers in PostgreSQL are case-sensitive,
            // so names that differ only in case count as equal.
            return GetDatabases().Any(database =>
                database.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        #region Структура БД

        /// <summary>
        /// Создает базу данных с именем <paramref name="name"/>
        /// </summary>
        /// <param name="name">Имя новой базы данных</param>
        /// <param name="dataPath">Путь к данным новой базы данных</param>
        /// <param name="logPath">Путь к журналу новой базы данных</param>
        public override void CreateDatabase(string name, string dataPath, string logPath)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));
            // The data and log paths are not used here. Only the name and UTF-8 encoding apply.
            Driver.ExecuteNonQuery(@"CREATE DATABASE """ + EscapeIdentifier(name) + @""" WITH ENCODING = 'UTF8'");
        }

        /// <summary>
        /// Создает схему с именем <paramref name="name"/>
        /// </summary>
        /// <param name="name">Имя схемы</param>
        public override void CreateSchema(string name)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            Driver.ExecuteNonQuery(@"CREATE SCHEMA """ + EscapeIdentifier(name) + @"""");
        }

        /// <summary>
        /// Убивает все сессии имеющие доступ к базе данных
        /// </summary>
        /// <param name="name">Имя базы данных</param>
        private void KillAllSession(string name)
        {
            // The script receives the database name as parameter NAME.
            var commandText = GetCommandText("KillAllSession");

            using (var connection = Driver.CreateConnection())
            {
                Driver.OpenConnection(connection);
                using (var command = Driver.CreateCommand(connection, commandText))
                {
                    Driver.CreateParameter(command, "NAME", DbType.String, name);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Удаляет базу данных с именем <paramref name="name"/>
        /// </summary>
        /// <param name="name">Имя базы данных</param>
        public override void DropDatabase(string name)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            // убиваем всех
            KillAllSession(name);

            Driver.ExecuteNonQuery(@"DROP DATABASE """ + EscapeIdentifier(name) + @"""");
        }

        /// <summary>
        /// Удаляет схему с именем <paramref name="schemaName"/> и все объекты, в ней находящиеся
        /// </summary>
        /// <param name="schemaName">Имя схемы</param>
        public override void DropSchema(string schemaName)
        {
            try
            {
                var sqlScripts = new List<string>();

                using (var connection = Driver.CreateConnection())
                {
                    Driver.OpenConnection(connection);
                    using (var command = Driver.CreateCommand(connection))
                    {
                        // One "schema" parameter serves all three catalog queries, which reuse the
                        // same command.
                        Driver.CreateParameter(command, "schema", DbType.String, schemaName);
                        // views
                        command.CommandText = GetCommandText("GetViews");
                        using (var reader = Driver.ExecuteReader(command))
                            while (reader.Read())
                                sqlScripts.Add($"DROP VIEW {reader[0]}");

                        // constraints
                        command.CommandText = GetCommandText("GetAllFkConstraints");
                        using (var reader = Driver.ExecuteReader(command))
                            while (reader.Read())
                                sqlScripts.Add($"ALTER TABLE {reader[0]} DROP CONSTRAINT {reader[1]}");

                        // tables
                        command.CommandText = GetCommandText("GetTables");
                        using (var reader = Driver.ExecuteReader(command))
                            while (reader.Read())
                                sqlScripts.Add($"DROP TABLE {reader[0]}");

                        // schema
                        if (!Driver.DefaultSchemaName.Equals(schemaName, StringComparison.InvariantCultureIgnoreCase)
                            && IsExistsSchema(schemaName))
                            sqlScripts.Add($@"DROP SCHEMA ""{EscapeIdentifier(schemaName)}""");
                    }
                }
                // All statements are collected first and run only after the reading connection is
                // closed.
                Driver.ExecuteNonQuery(sqlScripts);
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
        }

        /// <summary>
        /// Удаляет все элементы схемы с именем <paramref name="schemaName"/> (кроме таблиц). Очищает таблицы в схеме
        /// </summary>
        /// <param name="schemaName">Имя схемы с данными</param>
        public override void ClearData(string schemaName)
        {
            try
            {
                var sqlScripts = new List<string>();

                using (var connection = Driver.CreateConnection())
                {
                    Driver.OpenConnection(connection);

                    using (var command = Driver.CreateCommand(connection))
                    {
                        // Only table contents are deleted. Views, constraints and the schema stay
                        // in place.
                        Driver.CreateParameter(command, "schema", DbType.String, schemaName);
                        try
                        {
                            // tables
                            command.CommandText = GetCommandText("GetTables");
                            using (var reader = Driver.ExecuteReader(command))
                                while (reader.Read())
                                    sqlScripts.Add($"DELETE FROM {reader[0]}");
                        }
                        finally
                        {
                            // Parameters are cleared in finally so the command carries none out of
                            // the block, even on failure.
                            command.Parameters.Clear();
                        }
                    }
                }
                Driver.ExecuteNonQuery(sqlScripts);
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
        }

        /// <summary>
        /// Проверяет существование схемы с именем <paramref name="schemaName"/> в базе данных
        /// </summary>
        /// <param name="schemaName">Имя проверяемой схемы данных</param>
        /// <returns>Наличие схемы с заданным именем</returns>
        public override bool IsExistsSchema(string schemaName)
        {
            if (String.IsNullOrEmpty(schemaName))
                throw new ArgumentNullException(nameof(schemaName));

            using (var connection = Driver.CreateConnection())
            {
                Driver.OpenConnection(connection);
                var commandText = GetCommandText("IsExistsSchema");
                using (var command = Driver.CreateCommand(connection, commandText))
                {
                    Driver.CreateParameter(command, "SCHEMA", DbType.String, schemaName);
                    return Convert.ToBoolean(Driver.ExecuteScalar(command));
                }
            }
        }

        /// <summary>
        /// Проверяет наличие ограничения (первичного или внешнего ключа) в текущей схеме базы данных
        /// </summary>
        public override bool IsExistsConstraint(string constraintName)
        {
            if (String.IsNullOrEmpty(constraintName))
                throw new ArgumentNullException(nameof(constraintName));

            using (var connection = Driver.CreateConnection())
            {
                Driver.OpenConnection(connection);
                using (var command = Driver.CreateCommand(connection,
                    "SELECT EXISTS (SELECT 1 FROM information_schema.table_constraints WHERE constraint_schema = @schemaName AND constraint_name = @constraintName)"))
                {
                    Driver.CreateParameter(command, "schemaName", DbType.String, SchemaName);
                    Driver.CreateParameter(command, "constraintName", DbType.String, constraintName);
                    return Convert.ToBoolean(Driver.ExecuteScalar(command));
                }
            }
        }

        /// <summary>
        /// Проверяет существование таблицы с именем <paramref name="tableName"/> в текущей схеме базы данных
        /// </summary>
        /// <param name="tableName">Имя проверяемой таблицы</param>
        /// <returns>Наличие таблицы с заданным именем</returns>
        public override bool IsExistsTable(string tableName)
        {
            if (String.IsNullOrEmpty(tableName))
                throw new ArgumentNullException(nameof(tableName));

            using (var connection = Driver.CreateConnection())
            {
                Driver.OpenConnection(connection);
                var commandText = GetCommandText("IsExistsTable");
                using (var command = Driver.CreateCommand(connection, commandText))
                {
                    Driver.CreateParameter(command, "schemaName", DbType.String, SchemaName);
                    Driver.CreateParameter(command, "tableName", DbType.String, tableName);
                    return Convert.ToBoolean(Driver.ExecuteScalar(command));
                }
            }
        }

        public override void RenameTable(
            string tableName,
            string newTableName,
            string schemaName)
        {
            Driver.ExecuteNonQuery(
                $@"ALTER INDEX ""{EscapeIdentifier(schemaName)}"".""{EscapeIdentifier(tableName)}"" RENAME TO ""{EscapeIdentifier(newTableName)}"";");
        }

        // Columns

        /// <summary>
        /// Переименовывает поле имя поля в таблице _columnName_ на _newColumnName_
        /// </summary>
        /// <param name="tableName">Таблица, в которой необходимо переименовать поле</param>
        /// <param name="columnName">Имя поля, которое необходимо переименовать</param>
        /// <param name="newColumnName">Новое имя поля</param>
        public override void RenameColumn(string tableName, string columnName, string newColumnName)
        {
            if (String.IsNullOrEmpty(tableName))
                throw new ArgumentNullException(nameof(tableName));
            if (String.IsNullOrEmpty(columnName))
                throw new ArgumentNullException(nameof(columnName));
            if (String.IsNullOrEmpty(newColumnName))
                throw new ArgumentNullException(nameof(newColumnName));

            // A rename to the same name is a no-op. The comparison is case-sensitive.
            if (columnName == newColumnName)
                return;

            try
            {
                using (var connection = Driver.CreateConnection())
                {
                    Driver.OpenConnection(connection);
                    var sql = $@"ALTER TABLE ""{EscapeIdentifier(SchemaName)}"".""{EscapeIdentifier(tableName)}"" RENAME COLUMN ""{EscapeIdentifier(columnName)}"" TO ""{EscapeIdentifier(newColumnName)}"";";
                    using (var command = Driver.CreateCommand(connection, sql))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }
        #endregion

        /// <summary>
        /// Перестраивает все индексы для всех таблиц в базе данных
        /// </summary>
        public override void RebuildAllIndexes(CancellationToken cancellationToken = default)
        {
            try
            {
                // The timeout is raised to 7200 seconds, since a single rebuild may run for tens
                // of minutes. The finally block restores the default even on error or
                // cancellation.
                Driver.SetCommandTimeout(7200); //меняем стандартный таймаут. 
                                                //отпуки в 20 мин за раз возможны.
                try
                {
                    using (var connection = Driver.CreateConnection())
                    {
                        Driver.OpenConnection(connection);
                        var sql = new List<string>();
                        using (var command = connection.CreateCommand())
                        {
                            Driver.CreateParameter(command, "schema", DbType.String, SchemaName);
                            command.CommandText = GetCommandText("GetTables");
                            // The exclusion list is compared against upper-cased table names, so
                            // its entries must be upper case.
                            var excludedTables = GetExcludedTablesForReindex();
                            using (var reader = Driver.ExecuteReader(command))
                                while (reader.Read())
                                {
                                    // Cancellation while listing stops the read. The check after
                                    // the loop then returns before any REINDEX runs.
                                    if (cancellationToken.IsCancellationRequested)
                                        break;

                                    var tableName = (string)reader[0];
                                    if (!excludedTables.Contains(tableName.ToUpper()))
                                    {
                                        // The table name from the catalog script goes into the
                                        // statement unquoted.
                                        sql.Add("REINDEX TABLE " + tableName + ";");
                                    }
                                }
                        }

                        if (cancellationToken.IsCancellationRequested)
                            return;

                        using (var command = connection.CreateCommand())
                        {
                            foreach (var script in sql)
                            {
                                // Cancellation between statements leaves the tables already
                                // reindexed as they are and skips the rest.
                                if (cancellationToken.IsCancellationRequested)
                                    break;

                                command.CommandText = script;
                                Driver.ExecuteNonQuery(command);
                            }
                        }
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

        /// <inheritdoc />
        protected override void CheckLogin(string login, bool integratedSecurity, string password, bool checkPassword = true)
        {
            base.CheckLogin(login, integratedSecurity, password, checkPassword);

            if (!integratedSecurity)
            {
                // An empty password is allowed when checkPassword is false.
                if (checkPassword && String.IsNullOrEmpty(password))
                    throw new EmptyPasswordException();

                // Only a backslash is rejected, and only for password logins. Integrated logins
                // may carry a domain prefix, which ConvertLogin strips.
                var rgx = new Regex(@"\\");
                var result = rgx.Match(login);
                if (result.Success && result.Length > 0)
                    throw new OrmException(string.Format(ErrorStrings.InvalidCharacterOfName, login, result.Groups[0]));
            }
        }

        /// <summary>
        /// Преобразует логин, отбрасывая имя домена
        /// </summary>
        /// <param name="login">Имя пользователя</param>
        /// <returns>Логин из <paramref name="login"/> без имени домена</returns>
        public override string ConvertLogin(string login)
        {
            var loginParts = login.Split('\\');
            if (loginParts.Length > 1)
                login = loginParts[1] ?? "";

            return login;
        }

        /// <summary>
        /// Возвращает список логинов PostgreSQL
        /// </summary>
        /// <returns>Список логинов</returns>
        public override List<LoginInfo> GetLogins()
        {
            var logins = new List<LoginInfo>();
            try
            {
                using (var connection = Driver.CreateConnection())
                {
                    Driver.OpenConnection(connection);

                    var sql = GetCommandText("GetLogins");
                    using (var command = Driver.CreateCommand(connection, sql))
                    using (var reader = Driver.ExecuteReader(command))
                    {
                        while (reader.Read())
                        {
                            var name = Convert.ToString(reader["login"]);
                            var isWindowsLogin = Convert.ToBoolean(reader["isWindowsAuthorization"]);
                            var isDisabled = Convert.ToBoolean(reader["isDisabled"]);
                            logins.Add(new UserInfo(name, isWindowsLogin, isDisabled));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
            return logins;
        }

        /// <summary>
        /// Создает на сервере учетную запись (роль) с указанным именем <paramref name="login" />
        /// </summary>
        /// <param name="login">Имя пользователя</param>
        /// <param name="integratedSecurity">Тип входа: Windows или Sql Server </param>
        /// <param name="password">Пароль</param>
        public override void CreateLogin(string login, bool integratedSecurity = true, string password = "")
        {
            try
            {
                if (String.IsNullOrEmpty(login))
                    throw new EmptyUserNameException();

                login = ConvertLogin(login);
                // An integrated login gets a role with no password. Otherwise the password goes in
                // as an escaped literal.
                if (integratedSecurity)
                    Driver.ExecuteNonQuery(@"CREATE ROLE """ + EscapeIdentifier(login) + @""" LOGIN");
                else
                    Driver.ExecuteNonQuery($@"CREATE ROLE ""{EscapeIdentifier(login)}"" LOGIN PASSWORD '{EscapeLiteral(password)}'");
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
        }

        public override PasswordHash GetPasswordHashForLogin(string login)
        {
            try
            {
                if (String.IsNullOrEmpty(login))
                    throw new EmptyUserNameException();

                login = ConvertLogin(login);

                var sql = $@"SELECT rolpassword FROM pg_authid WHERE rolname = '{EscapeLiteral(login)}'";
                // A missing role yields null from the scalar query and is reported as an unknown
                // user rather than an empty hash.
                var fullHash = (string)Driver.ExecuteScalar(sql);
                if (fullHash == null)
                    throw new ArgumentException(String.Format(ErrorStrings.ErrorThereIsNoUserWithSuchName, login));

                // The prefix decides the algorithm. An "md5" value carries its hex digest right
                // after the prefix, and the role name serves as the salt.
                if (fullHash.StartsWith(Md5Code))
                {
                    return GetPasswordHashByMd5(fullHash, login);
                }

                if (fullHash.StartsWith(ScramSha256Code))
                {
                    return GetPasswordHashByScramSha256(fullHash);
                }

                // Any other format is read as a bare hex string with no salt and reported as
                // SHA-256.
                var salt = Array.Empty<byte>();
                var hashResult = StringHashToByteArray(fullHash);

                return new PasswordHash(salt, PasswordHashAlgorithmType.PgNotHashed)
                {
                    Hash = hashResult
                };
            }
            catch (Exception exception)
            {
                // The original error is logged and mapped for its side effects only. Callers
                // always get CannotGetPasswordHashException wrapping it.
                ExceptionHandler(exception);
                throw new CannotGetPasswordHashException(exception);
            }
        }

        private PasswordHash GetPasswordHashByMd5(string fullHash, string login)
        {
            if (String.IsNullOrEmpty(login))
                throw new EmptyUserNameException();

            // Drops the "md5" prefix, leaving only the hex digest.
            var hash = fullHash.Substring(Md5Code.Length);
            // The role name, as UTF-8 bytes, acts as the salt for this format.
            var salt = Encoding.UTF8.GetBytes(login);
            var hashResult = StringHashToByteArray(hash);

            return new PasswordHash(salt, PasswordHashAlgorithmType.PgSqlMd5)
            {
                Hash = hashResult
            };
        }

        private PasswordHash GetPasswordHashByScramSha256(string fullHash)
        {
            // The stored value is split on both '$' and ':', so the iteration count lands in part
            // 1, the salt in part 2 and the stored key in part 4. A value with fewer than five
            // parts throws IndexOutOfRangeException, which the caller turns into
            // CannotGetPasswordHashException.
            var parts = fullHash.Split(new[] { '$', ':' });
            var iterations = parts[1];
            var salt = parts[2];
            var clientKey = parts[4];

            // Salt and key are stored as Base64, so they decode straight to bytes. Malformed text
            // throws FormatException.
            var saltValue = Convert.FromBase64String(salt);
            var hashResult = Convert.FromBase64String(clientKey);

            // The iteration count comes from the stored value, so different roles may report
            // different counts.
            return new PasswordHash(saltValue, PasswordHashAlgorithmType.PgSqlScramSha256, Int32.Parse(iterations))
            {
                Hash = hashResult
            };
        }

        private static byte[] StringHashToByteArray(string value)
        {
            // Hex text gives two characters per byte, e.g. "0aff" → { 0x0A, 0xFF }. An odd
            // trailing character is ignored. A non-hex pair throws FormatException.
            var length = value.Length / 2;
            var hash = new byte[length];

            for (var i = 0; i < length; i++)
            {
                var hashOct = value.Substring(i * 2, 2);
                var bytes = Byte.Parse(hashOct, System.Globalization.NumberStyles.HexNumber);
                hash[i] = bytes;
            }

            return hash;
        }

        /// <summary>
        /// Проверяет наличие у роли с указанным именем <paramref name="login" /> прав на подключение к базе данных и использование схем.
        /// Если имя роли после преобразования пустое, проверяются права текущей роли
        /// </summary>
        /// <param name="login">Имя проверяемой роли</param>
        /// <returns>Наличие прав</returns>
        protected override bool ExistsReadWriteGrant(string login)
        {
            try
            {
                if (String.IsNullOrEmpty(login))
                    throw new EmptyUserNameException();

                login = ConvertLogin(login);

                bool result;
                //проверяем прива на базу
                if (String.IsNullOrEmpty(login))
                {
                    result = Convert.ToBoolean(Driver.ExecuteScalar(
                        $"SELECT has_database_privilege('{EscapeLiteral(Database)}', 'CONNECT')"));
                    // All three checks must pass, since &= keeps result true only if every query
                    // returns true.
                    result &= Convert.ToBoolean(Driver.ExecuteScalar(
                        $"SELECT has_schema_privilege('public', 'USAGE')"));
                    // The schema check runs in its own try block so that any failure counts as "no
                    // right". InvalidStorageException is the one error let through to the caller.
                    try
                    {
                        result &= Convert.ToBoolean(Driver.ExecuteScalar(
                            $"SELECT has_schema_privilege('{EscapeLiteral(SchemaName)}', 'USAGE')"));
                    }
                    catch (Exception e)
                    {
                        if (e is InvalidStorageException)
                            throw;
                        result = false;
                    }
                }
                else
                {
                    result = Convert.ToBoolean(Driver.ExecuteScalar(
                        $"SELECT has_database_privilege('{EscapeLiteral(login)}', '{EscapeLiteral(Database)}', 'CONNECT')"));
                    result &= Convert.ToBoolean(Driver.ExecuteScalar(
                        $"SELECT has_schema_privilege('{EscapeLiteral(login)}', 'public', 'USAGE')"));
                    try
                    {
                        result &= Convert.ToBoolean(Driver.ExecuteScalar(
                            $"SELECT has_schema_privilege('{EscapeLiteral(login)}', '{EscapeLiteral(SchemaName)}', 'USAGE')"));
                    }
                    catch (Exception e)
                    {
                        if (e is InvalidStorageException)
                            throw;
                        result = false;
                    }
                }
                return result;
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
        }

        /// <summary>
        /// Проверяет владеет ли данная роль текущей базы данных
        /// </summary>
        /// <param name="login">Проверяемое имя роли</param>
        /// <returns>Факт принадлежности</returns>
        protected override bool IsOwnerDatabase(string login)
        {
            try
            {
                if (String.IsNullOrEmpty(login))
                    throw new EmptyUserNameException();

                login = ConvertLogin(login);
                // COUNT gives 0 or 1 here, and Convert.ToBoolean maps it to false or true.
                var sql = @"SELECT COUNT(u.usename) AS IS_OK FROM pg_database d JOIN pg_user u ON (d.datdba = u.usesysid)"
                          + @" WHERE d.datname = (SELECT current_database()) AND u.usename = '" + EscapeLiteral(login) + @"';";
                return Convert.ToBoolean(Driver.ExecuteScalar(sql));
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
        }

        /// <summary>
        /// Проверяет, является ли роль с указанным именем <paramref name="login" /> суперпользователем
        /// </summary>
        /// <param name="login">Имя проверяемой роли</param>
        /// <returns>Наличие прав суперпользователя</returns>
        protected override bool ExistsServerAdmin(string login)
        {
            try
            {
                if (String.IsNullOrEmpty(login))
                    throw new EmptyUserNameException();

                login = ConvertLogin(login);

                using (var connection = Driver.CreateConnection())
                {
                    Driver.OpenConnection(connection);
                    var sql = @"SELECT r.rolsuper AS IS_OK FROM pg_catalog.pg_roles r WHERE r.rolname = '" + EscapeLiteral(login) + @"'";

                    using (var command = Driver.CreateCommand(connection, sql))
                    {
                        // rolsuper comes back as a boolean. A role that doesn't exist gives a null
                        // scalar.
                        return Convert.ToBoolean(Driver.ExecuteScalar(command));
                    }
                }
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
                using (var connection = Driver.CreateConnection())
                {
                    Driver.OpenConnection(connection);
                    var commandText = GetCommandText("GetDependentViews");
                    using (var command = Driver.CreateCommand(connection, commandText))
                    {
                        Driver.CreateParameter(command, "schemaName", DbType.String, SchemaName);
                        Driver.CreateParameter(command, "tableName", DbType.String, table.Name);
                        // The reader is closed in finally because it is not in a using block. A
                        // NULL view name or definition would make GetString throw.
                        var reader = command.ExecuteReader();
                        try
                        {
                            while (reader.Read())
                            {
                                var viewName = reader.GetString(reader.GetOrdinal("viewname"));
                                var viewDefinition = reader.GetString(reader.GetOrdinal("view_definition"));
                                viewsInfo.Add((viewName, viewDefinition));
                            }
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
            return viewsInfo;
        }

        /// <summary>
        /// Экранирует двойные кавычки в идентификаторе
        /// </summary>
        private static string EscapeIdentifier(string name)
        {
            // Doubling the double quote keeps a name inside "..." as one identifier. Null passes
            // through as null.
            return name?.Replace("\"", "\"\"");
        }

        /// <summary>
        /// Экранирует одинарные кавычки в строковом литерале
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            // Doubling the single quote keeps a value inside '...' as one literal. Null passes
            // through as null.
            return value?.Replace("'", "''");
        }
    }
}
