/*
 * Administers the PostgreSQL database named by a connection string: it reports the schema version,
 * creates the database and schema, and upgrades an existing schema step by step. Existence checks
 * and database creation go through the built-in postgres maintenance database, reached with the
 * same host, port and credentials. Version reads and scripts run against the target database
 * itself. UpdateAsync relies on GetVersionAsync to classify the database before choosing scripts,
 * and CreateAsync relies on DataBaseExistsAsync to decide whether CREATE DATABASE is needed.
 */
using Welletec.Data;
using Welletec.Extensions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Common.Web.Repositories.PostgreSQL
{
  // STEP 30: Провайдер для администрирования экземпляра БД
  internal class RepositoryManager: IRepositoryManager
  {
    private readonly string _ConnectionString;

    public RepositoryManager(string connectionString)
    {
      if (string.IsNullOrWhiteSpace(connectionString))
        throw new ArgumentException("Value cannot be null or whitespace.", nameof(connectionString));
      _ConnectionString = connectionString;
    }

    /// <summary>
    /// Blocks on GetVersionAsync and, if an AggregateException surfaces, rethrows its inner
    /// exception so callers see the original error type; Create and Update follow the same pattern.
    /// </summary>
    public VersionInfo GetVersion()
    {
      try
      {
        return GetVersionAsync().ConfigureAwait(false).GetAwaiter().GetResult();
      }
      catch (AggregateException e)
      {
        throw e.InnerException;
      }
    }
    /// <summary>
    /// Classifies the database in this order: no database gives (-1, 0); no users table gives
    /// default; users present without a metadata table gives (-1, 0); a missing or empty Version
    /// value gives (0, 0); otherwise the stored string is parsed.
    /// </summary>
    public async Task<VersionInfo> GetVersionAsync(CancellationToken cancellationToken = default)
    {
      if (!await DataBaseExistsAsync(cancellationToken))
        return new VersionInfo(-1, 0);
      await using var connection = new Npgsql.NpgsqlConnection(_ConnectionString);
      await connection.OpenAsync(cancellationToken);
      await using var metadataTableCommand = new Npgsql.NpgsqlCommand("SELECT COUNT(*) FROM information_schema.tables WHERE table_name = 'metadata' AND table_type = 'BASE TABLE'", connection);
      // COUNT(*) returns a PostgreSQL bigint, which arrives as a boxed long; the nullable cast and
      // ?? 0 treat a null scalar as zero rows.
      bool tableMetadataExists = ((long?)(await metadataTableCommand.ExecuteScalarAsync(cancellationToken)) ?? 0) > 0;
      await using var usersTableCommand = new Npgsql.NpgsqlCommand("SELECT COUNT(*) FROM information_schema.tables WHERE table_name = 'users' AND table_type = 'BASE TABLE'", connection);
      bool tableUsersExists = ((long?)(await usersTableCommand.ExecuteScalarAsync(cancellationToken)) ?? 0) > 0;
      if (!tableUsersExists)
        return default;
      if (!tableMetadataExists)
        return new VersionInfo(-1, 0);
      await using var versionCommand = new Npgsql.NpgsqlCommand("SELECT Value FROM metadata WHERE Name='Version'", connection);
      var value = await versionCommand.ExecuteScalarAsync(cancellationToken) as string;
      return string.IsNullOrEmpty(value) ?
        new VersionInfo(0, 0) :
        VersionInfo.Parse(value);
    }

    // STEP 31: Если экземпляр БД не создан, то создаем базу и схему
    public void Create()
    {
      try
      {
        CreateAsync().ConfigureAwait(false).GetAwaiter().GetResult();
      }
      catch (AggregateException e)
      {
        throw e.InnerException;
      }
    }
    public async Task CreateAsync(CancellationToken cancellationToken = default)
    {
      // Database creation runs only when DataBaseExistsAsync finds no database with the target
      // name; the schema script further down runs in both cases.
      if (!await DataBaseExistsAsync(cancellationToken))
      {
        // Создаем базу
        var locationBuilder = DbConnectionStringBuilder.Parse("pgsql://" + _ConnectionString);
        // The command is sent through the postgres maintenance database because the target
        // database does not exist yet and cannot be connected to.
        var masterBuilder = new DbConnectionStringBuilder()
        {
          Provider = "pgsql",
          DataSource = locationBuilder.DataSource,
          InitialCatalog = "postgres",
          IntegratedSecurity = locationBuilder.IntegratedSecurity,
          UserId = locationBuilder.UserId,
          Password = locationBuilder.Password
        };
        // The builder carries only the named properties set above, so a non-default port has to be
        // copied explicitly or the maintenance connection would not use it.
        if (locationBuilder.Parameters.ContainsKey("Port"))
          masterBuilder.Parameters.Add("Port", locationBuilder.Parameters["Port"]);
        await using var masterConnection = new Npgsql.NpgsqlConnection(masterBuilder.ToRepositoryLocation().Parameters);
        await masterConnection.OpenAsync(cancellationToken);
        var locale = "ru-RU";
        // A 'windows' value of dynamic_shared_memory_type selects the Windows locale name 'ru-RU';
        // any other value selects the Unix-style 'ru_RU.UTF-8'. If the query returns nothing, the
        // initial 'ru-RU' stays.
        string cmdText = @"SELECT CASE setting
                      WHEN 'windows' THEN 'ru-RU'
                                     ELSE 'ru_RU.UTF-8'
                      END
                      AS OS_FAMILLY
                      FROM pg_settings
                      WHERE name = 'dynamic_shared_memory_type'";
        using (var command = new Npgsql.NpgsqlCommand(cmdText, masterConnection))
        {
          if (await command.ExecuteScalarAsync(cancellationToken) is string value && !string.IsNullOrEmpty(value))
            locale = value;
        }
        // Doubling embedded double quotes and single quotes keeps the name a valid quoted
        // identifier and the locale a valid string literal inside the interpolated commands.
        var databaseName = locationBuilder.InitialCatalog?.Replace("\"", "\"\"");
        var localeLiteral = locale.Replace("'", "''");
        // TEMPLATE template0 is used because PostgreSQL only accepts LC_COLLATE and LC_CTYPE that
        // differ from the template's settings when copying from template0.
        cmdText = $"CREATE DATABASE \"{databaseName}\" ENCODING = 'UTF8' LC_COLLATE = '{localeLiteral}' LC_CTYPE = '{localeLiteral}' CONNECTION LIMIT = -1 TEMPLATE 'template0'";
        using (var command = new Npgsql.NpgsqlCommand(cmdText, masterConnection))
        {
          await command.ExecuteNonQueryAsync(cancellationToken);
        }
        cmdText = "GRANT TEMPORARY, CONNECT ON DATABASE \"" + databaseName + "\" TO PUBLIC";
        using (var command = new Npgsql.NpgsqlCommand(cmdText, masterConnection))
        {
          await command.ExecuteNonQueryAsync(cancellationToken);
        }
      }

      // Создаем схему
      await using (var connection = new Npgsql.NpgsqlConnection(_ConnectionString))
      {
        await connection.OpenAsync(cancellationToken);
        var script = typeof(RepositoryManager).Assembly.GetTextResource("Scripts\\CreateSchema.sql");
        await using var command = new Npgsql.NpgsqlCommand(script, connection);
        await command.ExecuteNonQueryAsync(cancellationToken);
      }
    }

    // STEP 32: Если экземпляр БД создан, но его версия не соответствует текущей, то выполнить обновление данных
    public void Update()
    {
      try
      {
        UpdateAsync().ConfigureAwait(false).GetAwaiter().GetResult();
      }
      catch (AggregateException e)
      {
        throw e.InnerException;
      }
    }
    public async Task UpdateAsync(CancellationToken cancellationToken = default)
    {
      // A Major below zero means the database or its metadata table is absent, and zero means the
      // Version value is missing or empty; both stop the upgrade with an exception.
      VersionInfo version = await GetVersionAsync(cancellationToken);
      if (version.Major < 0)
        throw new InvalidOperationException(Welletec.Resources.DatabaseNotFound);
      if (version.Major == 0)
        throw new InvalidOperationException(Welletec.Resources.DatabaseNotSupported);
      if (version.CompareTo(Versions.Current) == 0)
        return;
      // The steps form a chain: each block sets version to the one its script produces, so the
      // next block's test matches and every later script runs in the same call. A database at
      // Release24RolesIds, for example, runs UpdateFrom24005To24101 and then
      // UpdateFrom24101To24102. A version that matches none of the steps returns without running
      // any script.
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
      if (version.CompareTo(Versions.Release24RolesIds) == 0)
      {
        await UpdateUsingResourceQuery("UpdateFrom24005To24101", cancellationToken);
        version = Versions.Release241QualityManagementRole;
      }
      if (version.CompareTo(Versions.Release241QualityManagementRole) == 0)
      {
        await UpdateUsingResourceQuery("UpdateFrom24101To24102", cancellationToken);
        version = Versions.Release241PasswordPolicy;
      }
    }

    // STEP 33: Провайдер для миграции данных
    public void Import(RepositoryLocation location)
    {
      if (location == null)
        throw new ArgumentNullException(nameof(location));

      throw new NotSupportedException();
    }
    public Task ImportAsync(RepositoryLocation location, CancellationToken cancellationToken = default)
    {
      if (location == null)
        throw new ArgumentNullException(nameof(location));

      throw new NotSupportedException();
    }
    public void Export(RepositoryLocation location)
    {
      if (location == null)
        throw new ArgumentNullException(nameof(location));

      throw new NotSupportedException();
    }
    public Task ExportAsync(RepositoryLocation location, CancellationToken cancellationToken = default)
    {
      if (location == null)
        throw new ArgumentNullException(nameof(location));

      throw new NotSupportedException();
    }

    // STEP 34: Служебные функции
    private async Task<bool> DataBaseExistsAsync(CancellationToken cancellationToken = default)
    {
      // Targets the postgres maintenance database, since the target database may not exist and so
      // cannot be opened to check for itself.
      var locationBuilder = DbConnectionStringBuilder.Parse("pgsql://" + _ConnectionString);
      var masterBuilder = new DbConnectionStringBuilder
      {
        Provider = "pgsql",
        DataSource = locationBuilder.DataSource,
        InitialCatalog = "postgres",
        IntegratedSecurity = locationBuilder.IntegratedSecurity,
        UserId = locationBuilder.UserId,
        Password = locationBuilder.Password,
      };
      if (locationBuilder.Parameters.ContainsKey("Port"))
        masterBuilder.Parameters.Add("Port", locationBuilder.Parameters["Port"]);
      await using var connection = new Npgsql.NpgsqlConnection(masterBuilder.ToRepositoryLocation().Parameters);
      await connection.OpenAsync(cancellationToken);
      await using var command = new Npgsql.NpgsqlCommand("SELECT COUNT(*) FROM pg_catalog.pg_database WHERE datname = @name", connection);
      // The name is passed as a parameter; a null InitialCatalog becomes DBNull, which matches no
      // row because datname = NULL is never true, so the method returns false.
      command.Parameters.AddWithValue("name", (object)locationBuilder.InitialCatalog ?? DBNull.Value);
      return ((long?)(await command.ExecuteScalarAsync(cancellationToken)) ?? 0) > 0;
    }

    private async Task UpdateUsingResourceQuery(string name, CancellationToken cancellationToken)
    {
      // Each script is loaded by name from the embedded Scripts folder and runs on its own
      // connection, so the UpdateAsync steps are separate commands with no transaction spanning
      // them here.
      var query = System.Reflection.Assembly.GetExecutingAssembly().GetTextResource($@"Scripts\{name}.sql");
      await using var connection = new Npgsql.NpgsqlConnection(_ConnectionString);
      await connection.OpenAsync(cancellationToken);
      await using var command = new Npgsql.NpgsqlCommand(query, connection);
      await command.ExecuteNonQueryAsync(cancellationToken);
    }
  }
}
