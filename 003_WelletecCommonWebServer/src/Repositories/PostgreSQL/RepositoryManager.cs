/*
 * Manages the database behind one connection string: it detects whether the database exists and
 * which schema version it holds, creates it with its schema, and upgrades it step by step through
 * embedded SQL scripts. Existence checks and database creation connect to the server's postgres
 * database, using the same host, credentials and port. Schema work connects to the target database
 * itself. Each synchronous method blocks on its async counterpart. Every operation opens and
 * disposes its own connection, so the connection string is the only shared state.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Data;
using Welletec.Extensions;
using Npgsql;

namespace Welletec.Common.Web.Server.Repositories.PostgreSQL
{
    internal class RepositoryManager : IRepositoryManager
    {
        private readonly string _ConnectionString;

        public RepositoryManager(string connectionString)
        {
            if (string.IsNullOrWhiteSpace(connectionString))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(connectionString));

            _ConnectionString = connectionString;
        }

        public VersionInfo GetVersion()
        {
            try
            {
                // Blocks with no cancellation token; the catch rethrows the inner exception of an
                // AggregateException so callers see the underlying error.
                return GetVersionAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Reports state through sentinel versions instead of throwing. Major -1 means the database
        /// or its metadata table is missing. Version 0.0 means metadata exists but users does not,
        /// or the Version row is absent or blank. Otherwise the stored text goes through
        /// VersionInfo.Parse. UpdateAsync depends on these sentinels.
        /// </summary>
        public async Task<VersionInfo> GetVersionAsync(CancellationToken cancellationToken = default)
        {
            // Checked first through the postgres database, because opening a connection to a
            // missing target would fail.
            if (!await DataBaseExistsAsync(cancellationToken))
                return new(-1, 0);

            await using var connection = new NpgsqlConnection(_ConnectionString);
            await connection.OpenAsync(cancellationToken).ConfigureAwait(false);

            await using (var command = new NpgsqlCommand("SELECT COUNT(*) FROM information_schema.tables WHERE table_name = 'metadata' AND table_type = 'BASE TABLE'", connection))
            {
                object exists = await command.ExecuteScalarAsync(cancellationToken).ConfigureAwait(false);
                // COUNT(*) arrives as a boxed long, and null is treated as zero, so a missing
                // metadata table yields (-1, 0).
                if ((exists is not null ? (long)exists : 0) == 0L)
                    return new(-1, 0);
            }

            await using (var command = new NpgsqlCommand("SELECT COUNT(*) FROM information_schema.tables WHERE table_name = 'users' AND table_type = 'BASE TABLE'", connection))
            {
                object exists = await command.ExecuteScalarAsync(cancellationToken).ConfigureAwait(false);
                // A metadata table without a users table yields (0, 0), which UpdateAsync rejects
                // as unsupported.
                if ((exists is not null ? (long)exists : 0) == 0L)
                    return new(0, 0);
            }

            await using (var command = new NpgsqlCommand("SELECT Value FROM metadata WHERE Name='Version'", connection))
            {
                object value = await command.ExecuteScalarAsync(cancellationToken).ConfigureAwait(false);
                // A missing Version row or a NULL or non-text value becomes null here and ends as
                // (0, 0).
                var version = value as string;
                return string.IsNullOrEmpty(version) ? new(0, 0) : VersionInfo.Parse(version);
            }
        }

        public void Create()
        {
            try
            {
                CreateAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Creates the database only when it is absent. It then runs the embedded CreateSchema.sql
        /// against the target on every call, including when the database already existed.
        /// </summary>
        public async Task CreateAsync(CancellationToken cancellationToken = default)
        {
            if (!await DataBaseExistsAsync(cancellationToken))
            {
                var locationBuilder = DbConnectionStringBuilder.Parse("pgsql://" + _ConnectionString);
                var masterLocationBuilder = new DbConnectionStringBuilder()
                {
                    Provider = "pgsql",
                    DataSource = locationBuilder.DataSource,
                    InitialCatalog = "postgres",
                    IntegratedSecurity = locationBuilder.IntegratedSecurity,
                    UserId = locationBuilder.UserId,
                    Password = locationBuilder.Password
                };

                // Port is copied only when it is present; otherwise the master connection uses the
                // default.
                if (locationBuilder.Parameters.ContainsKey("Port"))
                    masterLocationBuilder.Parameters.Add("Port", locationBuilder.Parameters["Port"]);

                await using var masterConnection = new NpgsqlConnection(masterLocationBuilder.ToRepositoryLocation().Parameters);
                await masterConnection.OpenAsync(cancellationToken);

                // This default is replaced by the server's answer. The query returns the
                // Windows-style locale name when dynamic_shared_memory_type is windows and the
                // Unix-style name otherwise, because the two platforms spell locale names
                // differently.
                string locale = "ru-RU";
                string query = @"SELECT CASE setting
                      WHEN 'windows' THEN 'ru-RU'
                                     ELSE 'ru_RU.UTF-8'
                      END
                      AS OS_FAMILLY
                      FROM pg_settings
                      WHERE name = 'dynamic_shared_memory_type'";
                using (var command4 = new NpgsqlCommand(query, masterConnection))
                {
                    object value = await command4.ExecuteScalarAsync(cancellationToken);
                    if (value is string str && !string.IsNullOrEmpty(str))
                        locale = str;
                }

                // Embedded double quotes are doubled to fit the quoted identifier below; for
                // example, a catalog named a"b is written as "a""b".
                string databaseName = locationBuilder.InitialCatalog?.Replace("\"", "\"\"");

                // Creating from template0 allows the encoding and collation to differ from the
                // template's own settings.
                query = $@"CREATE DATABASE ""{databaseName}"" ENCODING = 'UTF8' LC_COLLATE = '{locale}' LC_CTYPE = '{locale}' CONNECTION LIMIT = -1 TEMPLATE 'template0'";
                using (var command4 = new NpgsqlCommand(query, masterConnection))
                {
                    await command4.ExecuteNonQueryAsync(cancellationToken);
                }

                // Gives every role the right to connect and to create temporary tables in the new
                // database.
                query = $@"GRANT TEMPORARY, CONNECT ON DATABASE ""{databaseName}"" TO PUBLIC";
                using (var grantCommand = new NpgsqlCommand(query, masterConnection))
                {
                    await grantCommand.ExecuteNonQueryAsync(cancellationToken);
                }
            }

            await using var connection = new NpgsqlConnection(_ConnectionString);
            await connection.OpenAsync(cancellationToken);
            // The whole schema script comes from an embedded resource and runs as one command.
            string createSchemaQuery = Assembly.GetExecutingAssembly().GetTextResource(@"Repositories\PostgreSQL\CreateSchema.sql");
            await using var command = new NpgsqlCommand(createSchemaQuery, connection);
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        public void Update()
        {
            try
            {
                UpdateAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// Missing (-1) and unsupported (0) databases throw, and a database already at
        /// Versions.Current returns at once. Otherwise each step runs one script and advances the
        /// local version, so the next if also matches. For example, Release24Refresh runs
        /// UpdateFrom24001To24002, UpdateFrom24002To24003, UpdateFrom24003To24004, then
        /// UpdateFrom24004To24005.
        /// </summary>
        public async Task UpdateAsync(CancellationToken cancellationToken = default)
        {
            VersionInfo version = await GetVersionAsync(cancellationToken);
            if (version.Major < 0)
                throw new InvalidOperationException(Resources.DatabaseNotFound);
            if (version.Major == 0)
                throw new InvalidOperationException(Resources.DatabaseNotSupported);
            if (version.CompareTo(Versions.Current) == 0)
                return;

            // These checks must stay in release order, because reordering them would skip steps
            // for older databases. A version that matches none of them passes through with no
            // script run.
            if (version.CompareTo(Versions.Release2023) == 0)
            {
                await UpdateUsingResourceQuery("UpdateFrom23To24", cancellationToken);
                version = Versions.Release24Initial;
            }

            if (version.CompareTo(Versions.Release24Initial) == 0)
            {
                await UpdateUsingResourceQuery("UpdateFrom24To24001", cancellationToken);
                version = Versions.Release24Refresh;
            }

            if (version.CompareTo(Versions.Release24Refresh) == 0)
            {
                await UpdateUsingResourceQuery("UpdateFrom24001To24002", cancellationToken);
                version = Versions.Release24QualityManagement;
            }

            if (version.CompareTo(Versions.Release24QualityManagement) == 0)
            {
                await UpdateUsingResourceQuery("UpdateFrom24002To24003", cancellationToken);
                version = Versions.Release24CalcsRole;
            }

            if (version.CompareTo(Versions.Release24CalcsRole) == 0)
            {
                await UpdateUsingResourceQuery("UpdateFrom24003To24004", cancellationToken);
                version = Versions.Release24AccessTokens;
            }

            if (version.CompareTo(Versions.Release24AccessTokens) == 0)
            {
                await UpdateUsingResourceQuery("UpdateFrom24004To24005", cancellationToken);
                version = Versions.Release24RolesIds;
            }
        }

        /// <summary>
        /// The null check comes first, so a null location raises ArgumentNullException rather than
        /// NotSupportedException.
        /// </summary>
        public void Import(RepositoryLocation location)
        {
            if (location is null)
                throw new ArgumentNullException(nameof(location));
            throw new NotSupportedException();
        }

        public Task ImportAsync(RepositoryLocation location, CancellationToken cancellationToken = default)
        {
            if (location is null)
                throw new ArgumentNullException(nameof(location));
            throw new NotSupportedException();
        }

        public void Export(RepositoryLocation location)
        {
            if (location is null)
                throw new ArgumentNullException(nameof(location));
            throw new NotSupportedException();
        }

        public Task ExportAsync(RepositoryLocation location, CancellationToken cancellationToken = default)
        {
            if (location is null)
                throw new ArgumentNullException(nameof(location));
            throw new NotSupportedException();
        }

        /// <summary>
        /// Connects to postgres instead of the target, because the target may not exist yet. The
        /// name is passed as a command parameter, so unlike CreateAsync it needs no quoting.
        /// </summary>
        private async Task<bool> DataBaseExistsAsync(CancellationToken cancellationToken = default)
        {
            var locationBuilder = DbConnectionStringBuilder.Parse("pgsql://" + _ConnectionString);
            var masterLocationBuilder = new DbConnectionStringBuilder()
            {
                Provider = "pgsql",
                DataSource = locationBuilder.DataSource,
                InitialCatalog = "postgres",
                IntegratedSecurity = locationBuilder.IntegratedSecurity,
                UserId = locationBuilder.UserId,
                Password = locationBuilder.Password,
            };

            if (locationBuilder.Parameters.ContainsKey("Port"))
                masterLocationBuilder.Parameters.Add("Port", locationBuilder.Parameters["Port"]);

            await using var connection = new NpgsqlConnection(masterLocationBuilder.ToRepositoryLocation().Parameters);
            await connection.OpenAsync(cancellationToken);

            await using var command = new NpgsqlCommand("SELECT COUNT(*) FROM pg_catalog.pg_database WHERE datname = @name", connection);
            // A null catalog name is sent as an empty string so that the parameter always carries
            // a value.
            command.Parameters.AddWithValue("name", locationBuilder.InitialCatalog ?? string.Empty);
            object exists = await command.ExecuteScalarAsync(cancellationToken);
            // The boxed long count is read with null treated as zero; any match means the database
            // exists.
            return (exists is not null ? (long)exists : 0) > 0L;
        }

        /// <summary>
        /// Loads the script named by name from the embedded Repositories\PostgreSQL folder, so
        /// UpdateFrom23To24 reads UpdateFrom23To24.sql. Each script runs as a single command on its
        /// own connection.
        /// </summary>
        private async Task UpdateUsingResourceQuery(string name, CancellationToken cancellationToken)
        {
            string query = Assembly.GetExecutingAssembly().GetTextResource(@"Repositories\PostgreSQL\" + name + ".sql");
            await using var connection = new NpgsqlConnection(_ConnectionString);
            await connection.OpenAsync(cancellationToken);
            await using var command = new NpgsqlCommand(query, connection);
            await command.ExecuteNonQueryAsync(cancellationToken);
        }
    }
}
