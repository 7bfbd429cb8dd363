using System;
using System.Data.Common;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;

namespace Welletec.Common.Web.Server.Repositories.MsSQL;

using Data;
using Extensions;

internal class RepositoryManager :
    IRepositoryManager
{
    #region fields

    private static readonly string[] _ScriptSeparator = new [] { "\nGO\n" };

    private readonly string _ConnectionString;

    #endregion
    #region construction

    /// <summary>
    ///   <para>
    ///     Инициализирует новый экземпляр класса
    ///     <see cref="RepositoryManager"/> для доступа
    ///     к репозиторию <b>Microsoft SQL Server</b>.
    ///   </para>
    /// </summary>
    /// <param name="connectionString">
    ///   <para>Строка соединения с репозиторием.</para>
    /// </param>
    /// <exception cref="ArgumentException">
    ///   <para>Параметр <paramref name="connectionString"/> имеет значение <b>null</b>, является пустой строкой или состоит только из пробелов.</para>
    /// </exception>
    public RepositoryManager(
        string connectionString)
    {
        // Only blank input is rejected here; a malformed string surfaces later when it is parsed
        // or opened.
        if (string.IsNullOrWhiteSpace(connectionString))
        {
            throw new ArgumentException(
                "Value cannot be null or whitespace.", nameof(connectionString));
        }
        _ConnectionString = connectionString;
    }

    #endregion
    #region methods

    /// <summary>
    ///   <para>
    ///     Определяет версию продукта,
    ///     который создал данную базу данных.
    ///   </para>
    /// </summary>
    /// <returns>
    ///   <para>Информация о версии продукта.</para>
    /// </returns>
    public VersionInfo GetVersion()
    {
        try
        {
            // The synchronous wrappers block on the asynchronous method; ConfigureAwait(false)
            // keeps the continuation off the caller's synchronization context so that blocking
            // does not deadlock on it.
            var awaiter = GetVersionAsync().ConfigureAwait(false);
            return awaiter.GetAwaiter().GetResult();
        }
        catch (AggregateException exception)
        {
            // Only the first inner exception is rethrown, so callers see the same exception types
            // as from the asynchronous method.
            throw exception.InnerException!;
        }
    }
    /// <summary>
    ///   <para>
    ///     Асинхронно определяет версию продукта,
    ///     который создал данную базу данных.
    ///   </para>
    /// </summary>
    /// <param name="cancellationToken">
    ///   <para>Токен для отслеживания запросов на отмену операции.</para>
    ///   <para>Значение по умолчанию - <see cref="CancellationToken.None"/>.</para>
    /// </param>
    /// <returns>
    ///   <para>Задача выполнения операции.</para>
    /// </returns>
    /// <exception cref="OperationCanceledException">
    ///   <para>Параметр <paramref name="cancellationToken"/> был отменён.</para>
    /// </exception>
    public async Task<VersionInfo> GetVersionAsync(
        CancellationToken cancellationToken = default)
    {
        // The existence check opens its own connection to master, so the target database is never
        // opened when it does not exist; -1.0 here means the catalog itself is missing.
        if (!await DataBaseExistsAsync(cancellationToken))
        {
            //
            // Репозиторий имеет неопределённую версию,
            // что указывает на его отсутствие.
            //
            return new VersionInfo(-1, 0);
        }

        await using var connection = new SqlConnection(
            _ConnectionString);
        try
        {
            await connection.OpenAsync(cancellationToken);

            try
            {
                //
                // Определяем наличие метаданных.
                //

                await using var metadataCommand = new SqlCommand(
                // language=sql
                    "SELECT COUNT(*) FROM sys.objects " +
                    "WHERE object_id = OBJECT_ID(N'Metadata') AND type in (N'U')",
                    connection);

                // Both table checks run before either is evaluated, so the outcome depends on the
                // combination: no Metadata and no Users gives 0.0, Users without Metadata gives
                // -1.0.
                bool haveMetadata;
                try
                {
                    haveMetadata =
                        (int) await metadataCommand.ExecuteScalarAsync(cancellationToken) > 0;
                }
                finally
                {
                    await metadataCommand.DisposeAsync();
                }

                //
                // Определяем наличие пользователей.
                //

                await using var usersCommand = new SqlCommand(
                // language=sql
                    "SELECT COUNT(*) FROM sys.objects " +
                    "WHERE object_id = OBJECT_ID(N'Users') AND type in (N'U')",
                    connection);

                bool haveUsers;
                try
                {
                    haveUsers =
                        (int) await usersCommand.ExecuteScalarAsync(cancellationToken) > 0;
                }
                finally
                {
                    await usersCommand.DisposeAsync();
                }

                if (!haveMetadata)
                {
                    if (!haveUsers)
                    {
                        //
                        // Репозиторий не содержит ни метаданных, ни пользователей.
                        //
                        return new VersionInfo(0, 0);
                    }
                    //
                    // Репозиторий не содержит метаданных, но содержит пользователей.
                    //
                    // Это означает, что он был создан устаревшим продуктом.
                    //
                    return new VersionInfo(-1, 0);
                }
                VersionInfo metadataVersion;

                await using (var selectMetadaCommand = new SqlCommand(
                    // language=sql
                    "SELECT Value FROM Metadata WHERE Name='Version'", connection))
                {
                    // A missing Version row or a non-string Value yields 0.0, which the update
                    // path treats as unsupported rather than as absent.
                    if (await selectMetadaCommand.ExecuteScalarAsync(cancellationToken) is string rawVersion)
                    {
                        metadataVersion = VersionInfo.Parse(rawVersion);
                    }
                    else
                    {
                        metadataVersion = new VersionInfo(0, 0);
                    }
                }
                return metadataVersion;
            }
            finally
            {
                await connection.CloseAsync();
            }
        }
        finally
        {
            await connection.DisposeAsync();
        }
    }

    /// <summary>
    ///   <para>
    ///     Создаёт базу данных
    ///     с указанным именем.
    ///   </para>
    /// </summary>
    /// <exception cref="InvalidOperationException">
    ///   <para>База данных уже существует.</para>
    /// </exception>
    public void Create()
    {
        try
        {
            var awaiter = CreateAsync().ConfigureAwait(false);
            awaiter.GetAwaiter().GetResult();
        }
        catch (AggregateException exception)
        {
            throw exception.InnerException!;
        }
    }
    /// <summary>
    ///   <para>
    ///     Асинхронно создаёт базу данных
    ///     с указанным именем.
    ///   </para>
    /// </summary>
    /// <param name="cancellationToken">
    ///   <para>Токен для отслеживания запросов на отмену операции.</para>
    ///   <para>Значение по умолчанию - <see cref="CancellationToken.None"/>.</para>
    /// </param>
    /// <returns>
    ///   <para>Задача выполнения операции.</para>
    /// </returns>
    /// <exception cref="OperationCanceledException">
    ///   <para>Параметр <paramref name="cancellationToken"/> был отменён.</para>
    /// </exception>
    /// <exception cref="InvalidOperationException">
    ///   <para>База данных уже существует.</para>
    /// </exception>
    public async Task CreateAsync(
        CancellationToken cancellationToken = default)
    {
        // Creating the database is skipped when it already exists, yet the schema script below
        // still runs against it; the script itself must tolerate an existing schema or the call
        // fails.
        if (!await DataBaseExistsAsync(cancellationToken))
        {
            var locationBuilder =
                DbConnectionStringBuilder.Parse(
                    "mssql://" + _ConnectionString);

            var masterLocationBuilder =
                new DbConnectionStringBuilder
                {
                    Provider = "mssql",
                    DataSource = locationBuilder.DataSource,
                    InitialCatalog = "master",
                    IntegratedSecurity =
                        locationBuilder.IntegratedSecurity,
                    UserId = locationBuilder.UserId,
                    Password = locationBuilder.Password
                };
            //
            //  создаём соединение с сервером,
            //  на котором будет размещена база данных.
            //
            await using var connection = new SqlConnection(
                masterLocationBuilder
                    .ToRepositoryLocation()
                    .Parameters);

            await connection.OpenAsync(cancellationToken);

            // The collation is fixed here rather than taken from the server default, so every
            // database created by this method compares text the same way.
            await using var command = new SqlCommand(
                "CREATE DATABASE " +
                "[" + (locationBuilder.InitialCatalog ?? string.Empty).Replace("]", "]]") + "] COLLATE " +
                "Cyrillic_General_CI_AS", connection);

            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        string schemaBuildingQuery = Assembly
            .GetExecutingAssembly()
            .GetTextResource(@"Repositories\MsSQL\CreateSchema.sql");

        // This split uses "GO\n" without a leading line feed, unlike the update scripts, so any
        // line that merely ends in "GO" also cuts the batch there.
        var queryParts = schemaBuildingQuery.Split(new [] { "GO\n" }, StringSplitOptions.RemoveEmptyEntries);

        await using var dbConnection = new SqlConnection(_ConnectionString);
        try
        {
            await dbConnection.OpenAsync(cancellationToken);
            foreach (var queryPart in queryParts)
            {
                await using var command = new SqlCommand(queryPart, dbConnection);
                try
                {
                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
                finally
                {
                    await command.DisposeAsync();
                }
            }
        }
        finally
        {
            await dbConnection.CloseAsync();
        }
    }

    /// <summary>
    ///   <para>
    ///     ОБновляет базу данных
    ///     до текущей версии продукта.
    ///   </para>
    /// </summary>
    /// <exception cref="InvalidOperationException">
    ///   <para>База не обнаружена, или не поддерживается продуктом.</para>
    /// </exception>
    public void Update()
    {
        try
        {
            var awaiter = UpdateAsync().ConfigureAwait(false);
            awaiter.GetAwaiter().GetResult();
        }
        catch (AggregateException exception)
        {
            throw exception.InnerException!;
        }
    }
    /// <summary>
    ///   <para>
    ///     Асинхронно ОБновляет базу данных до текущей версии продукта.
    ///   </para>
    /// </summary>
    /// <param name="cancellationToken">
    ///   <para>Токен для отслеживания запросов на отмену операции.</para>
    ///   <para>Значение по умолчанию - <see cref="CancellationToken.None"/>.</para>
    /// </param>
    /// <returns>
    ///   <para>Задача выполнения операции.</para>
    /// </returns>
    /// <exception cref="OperationCanceledException">
    ///   <para>Параметр <paramref name="cancellationToken"/> был отменён.</para>
    /// </exception>
    /// <exception cref="InvalidOperationException">
    ///   <para>База не обнаружена, или не поддерживается продуктом.</para>
    /// </exception>
    public async Task UpdateAsync(
        CancellationToken cancellationToken = default)
    {
        var databaseVersion = await GetVersionAsync(cancellationToken);
        // A negative major means either no database with the catalog name exists, or tables
        // without version metadata were found; both cases are refused here, before any script
        // runs.
        if (databaseVersion.Major < 0)
        {
            //
            // Репозиторий не обнаружен.
            //
            throw new InvalidOperationException(
                Resources.DatabaseNotFound);
        }

        // Major zero comes from an empty database (no Metadata and no Users tables) or from a
        // Metadata table without a Version row; neither has a known upgrade path.
        if (databaseVersion.Major == 0)
        {
            //
            // Репозиторий является устаревшим, и версия продукта
            // для его обновления не определена.
            //
            throw new InvalidOperationException(
                Resources.DatabaseNotSupported);
        }

        if (databaseVersion.CompareTo(Versions.Current) == 0)
        {
            //
            // Версия репозитория совпадает
            // с текущей версией продукта.
            //
            return;
        }

        //
        // upgrade version 2023 to 24s
        //
        if (databaseVersion.CompareTo(Versions.Release2023) == 0)
        {
            await UpdateUsingResourceQuery(
                "UpdateFrom23To24", cancellationToken);

            databaseVersion = Versions.Release24Initial;
        }

        //
        // upgrade version 2024 initial to 24.0.0.1
        //
        if (databaseVersion.CompareTo(Versions.Release24Initial) == 0)
        {
            await UpdateUsingResourceQuery(
                "UpdateFrom24To24001", cancellationToken);

            databaseVersion = Versions.Release24Refresh;
        }

        //
        // upgrade version 2024 refresh to 24.1
        //
        if (databaseVersion.CompareTo(Versions.Release24Refresh) == 0)
        {
            await UpdateUsingResourceQuery(
                "UpdateFrom24001To24002", cancellationToken);

            databaseVersion = Versions.Release24QualityManagement;
        }

        //
        // upgrade version 2024.1 to 24.0.0.3
        //
        if (databaseVersion.CompareTo(Versions.Release24QualityManagement) == 0)
        {
            await UpdateUsingResourceQuery(
                "UpdateFrom24002To24003", cancellationToken);

            databaseVersion = Versions.Release24CalcsRole;
        }

        //
        // upgrade version 2024.1 to 24.0.0.4
        //
        if (databaseVersion.CompareTo(Versions.Release24CalcsRole) == 0)
        {
            await UpdateUsingResourceQuery(
                "UpdateFrom24003To24004", cancellationToken);

            databaseVersion = Versions.Release24AccessTokens;
        }

        //
        // upgrade version 2024.1 to 24.0.0.5
        //
        if (databaseVersion.CompareTo(Versions.Release24AccessTokens) == 0)
        {
            await UpdateUsingResourceQuery(
                "UpdateFrom24004To24005", cancellationToken);

            // The last assigned version is not read afterwards; it only records where the chain
            // ends, so a new step must be added below this block and compare against it.
            databaseVersion = Versions.Release24RolesIds;
        }
    }

    /// <summary>
    ///   <para>
    ///     Выполняет импорт данных из указанного расположения.
    ///   </para>
    /// </summary>
    /// <param name="location">
    ///   <para>Информация о расположении источника данных.</para>
    /// </param>
    /// <exception cref="ArgumentNullException">
    ///   <para>Параметр <paramref name="location"/> имеет значение <b>null</b>.</para>
    /// </exception>
    /// <exception cref="NotImplementedException">
    ///   <para>Метод не реализован в данной реализации.</para>
    /// </exception>
    public void Import(
        RepositoryLocation location)
    {
        // The null check precedes the NotImplementedException so that a null argument is still
        // reported as such.
        if (location == null)
        {
            throw new ArgumentNullException(
                nameof(location));
        }

        throw new NotImplementedException();
    }
    /// <summary>
    ///   <para>
    ///     Асинхронно выполняет импорт данных из указанного расположения.
    ///   </para>
    /// </summary>
    /// <param name="location">
    ///   <para>Информация о расположении источника данных.</para>
    /// </param>
    /// <param name="cancellationToken">
    ///   <para>Токен для отслеживания запросов на отмену операции.</para>
    ///   <para>Значение по умолчанию - <see cref="CancellationToken.None"/>.</para>
    /// </param>
    /// <returns>
    ///   <para>Задача выполнения операции.</para>
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///   <para>Параметр <paramref name="location"/> имеет значение <b>null</b>.</para>
    /// </exception>
    /// <exception cref="NotImplementedException">
    ///   <para>Метод не реализован в данной реализации.</para>
    /// </exception>
    public Task ImportAsync(
        RepositoryLocation location,
        CancellationToken cancellationToken = default)
    {
        if (location == null)
        {
            throw new ArgumentNullException(
                nameof(location));
        }

        throw new NotImplementedException();
    }
    /// <summary>
    ///   <para>
    ///     Экспортирует данные в указанное расположение.
    ///   </para>
    /// </summary>
    /// <param name="location">
    ///   <para>Информация о расположении получателя данных.</para>
    /// </param>
    /// <exception cref="ArgumentNullException">
    ///   <para>Параметр <paramref name="location"/> имеет значение <b>null</b>.</para>
    /// </exception>
    /// <exception cref="NotImplementedException">
    ///   <para>Метод не реализован в данной реализации.</para>
    /// </exception>
    public void Export(
        RepositoryLocation location)
    {
        if (location == null)
        {
            throw new ArgumentNullException(
                nameof(location));
        }

        throw new NotImplementedException();
    }
    /// <summary>
    ///   <para>
    ///     Асинхронно выполняет экспорт данныйх
    ///     в указанное расположение.
    ///   </para>
    /// </summary>
    /// <param name="location">
    ///   <para>Информация о расположении получателя данных.</para>
    /// </param>
    /// <param name="cancellationToken">
    ///   <para>Токен для отслеживания запросов на отмену операции.</para>
    ///   <para>Значение по умолчанию - <see cref="CancellationToken.None"/>.</para>
    /// </param>
    /// <returns>
    ///   <para>Задача выполнения операции.</para>
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///   <para>Параметр <paramref name="location"/> имеет значение <b>null</b>.</para>
    /// </exception>
    /// <exception cref="NotImplementedException">
    ///   <para>Метод не реализован в данной реализации.</para>
    /// </exception>
    public Task ExportAsync(
        RepositoryLocation location,
        CancellationToken cancellationToken = default)
    {
        if (location == null)
        {
            throw new ArgumentNullException(
                nameof(location));
        }

        throw new NotImplementedException();
    }

    #endregion
    #region auxiliary

    /// <summary>
    /// Checks the catalog named in the connection string by querying sys.databases on master,
    /// because connecting straight to a missing database would fail instead of returning false.
    /// </summary>
    private async Task<bool> DataBaseExistsAsync(
        CancellationToken cancellationToken = default)
    {
        var locationBuilder = DbConnectionStringBuilder
            .Parse("mssql://" + _ConnectionString);

        var masterLocationBuilder = new DbConnectionStringBuilder
        {
            Provider = "mssql",
            DataSource = locationBuilder.DataSource,
            InitialCatalog = "master",
            IntegratedSecurity = locationBuilder.IntegratedSecurity,
            UserId =  locationBuilder.UserId,
            Password = locationBuilder.Password
        };

        var masterLocation = masterLocationBuilder
            .ToRepositoryLocation();

        //
        //  создаём соединение с сервером,
        //  на котором должна находиться база данных,
        //  и проверяем возможность её доступа.
        //
        await using var connection = new SqlConnection(
            masterLocation.Parameters);

        await connection.OpenAsync(cancellationToken);

        await using var command = new SqlCommand(
            "SELECT COUNT(db.[name]) FROM [master].[sys].[databases] db WHERE db.[name] = @name",
            connection);
        // The catalog name is passed as a parameter here, unlike the CREATE DATABASE text, because
        // it is compared as a value and not used as an identifier.
        command.Parameters.AddWithValue(
            "@name", locationBuilder.InitialCatalog ?? string.Empty);

        return (int)await command.ExecuteScalarAsync(cancellationToken) > 0;
    }

    /// <summary>
    /// Runs an embedded script named after the step, batch by batch on one connection; a failing
    /// batch stops the script with earlier batches already applied, as nothing wraps them in a
    /// transaction.
    /// </summary>
    private async Task UpdateUsingResourceQuery(
        string name, CancellationToken cancellationToken)
    {
        string query = Assembly
            .GetExecutingAssembly()
            .GetTextResource(@"Repositories\MsSQL\" + name + ".sql");

        // Batches are split on a GO line surrounded by line feeds, so a script saved with CRLF
        // endings or with GO on its first or last line is sent as a single batch, GO included.
        var subQueries = query.Split(_ScriptSeparator, StringSplitOptions.RemoveEmptyEntries);
        await using var connection = new SqlConnection(_ConnectionString);
        await connection.OpenAsync(cancellationToken);
        foreach (string subQuery in subQueries)
        {
            await using var cmd = new SqlCommand(subQuery, connection);
            await cmd.ExecuteNonQueryAsync(cancellationToken);
        }
    }
    #endregion
}
