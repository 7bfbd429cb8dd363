/*
 * Stores and looks up access tokens in the PostgreSQL AccessTokens table through Npgsql. Every
 * method opens its own connection from the shared Repository, runs one parameterized command and
 * disposes the connection, command and any reader when it returns. No state is kept between calls,
 * so they can be made in any order. Lookups return null rather than throwing when no row matches.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories.DataModels;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Common.Web.Repositories.PostgreSQL;

/// <summary>
/// Репозиторий токенов доступа.
/// </summary>
internal class AccessTokensRepository : IAccessTokensRepository
{
    #region Поля

    private readonly Repository _Repository;

    #endregion

    #region Конструкторы

    /// <summary>
    /// Создает экземпляр <see cref="AccessTokensRepository"/>.
    /// </summary>
    /// <param name="repository">Репозиторий.</param>
    public AccessTokensRepository(Repository repository)
    {
        // A null repository fails here, at construction, instead of on the first database call.
        _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    #endregion

    #region Методы

    public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
    {
        await using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        var query = @"SELECT Id FROM AccessTokens
                     WHERE Id = @Id
                   LIMIT 1";

        await using var command = new NpgsqlCommand(query, dbConnection);
        command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;

        await using var reader = await command.ExecuteReaderAsync(cancellationToken);
        // True as soon as one row is read; LIMIT 1 stops the query after the first match.
        return await reader.ReadAsync(cancellationToken);
    }

    public async Task CreateAsync(AccessToken token, CancellationToken cancellationToken)
    {
        await using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        // The INSERT names no columns, so the values fill the table's columns in their declared
        // order: Id, SessionId, RefreshToken, CreationTime, ExpirationTime. Reordering or adding
        // table columns breaks this statement.
        var query = @"INSERT INTO AccessTokens
                     Values(@Id,
                            @SessionId,
                            @RefreshToken,
                            @CreationTime,
                            @ExpirationTime)";

        await using var command = new NpgsqlCommand(query, dbConnection);
        command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = token.Id;
        command.Parameters.Add("@SessionId", NpgsqlDbType.Uuid).Value = token.SessionId;
        command.Parameters.Add("@RefreshToken", NpgsqlDbType.Uuid).Value = token.RefreshToken;
        command.Parameters.Add("@CreationTime", NpgsqlDbType.TimestampTz).Value = token.CreationTime;
        command.Parameters.Add("@ExpirationTime", NpgsqlDbType.TimestampTz).Value = token.ExpirationTime;

        await command.ExecuteNonQueryAsync(cancellationToken);
    }

    public async Task<AccessToken> ReadAsync(Guid id, CancellationToken cancellationToken)
    {
        await using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        var query = @"SELECT * FROM AccessTokens
                     WHERE Id = @Id";

        await using var command = new NpgsqlCommand(query, dbConnection);
        command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;

        await using var reader = await command.ExecuteReaderAsync(cancellationToken);

        // No matching row gives null, not an exception; callers must check for it.
        if (!await reader.ReadAsync(cancellationToken))
        {
            return null;
        }

        // Only the first row is mapped, even if more than one row matches.
        return reader.ReadAccessToken();
    }

    public async Task<AccessToken> ReadByRefreshTokenAsync(Guid token, CancellationToken cancellationToken)
    {
        await using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        var query = @"SELECT * FROM AccessTokens
                     WHERE RefreshToken = @RefreshToken";

        await using var command = new NpgsqlCommand(query, dbConnection);
        command.Parameters.Add("@RefreshToken", NpgsqlDbType.Uuid).Value = token;

        await using var reader = await command.ExecuteReaderAsync(cancellationToken);

        // If several tokens share a refresh token, only the first row the database returns is
        // used, and that order is not fixed because the query has no ORDER BY.
        if (!await reader.ReadAsync(cancellationToken))
        {
            return null;
        }

        return reader.ReadAccessToken();
    }

    public async Task DeleteAllExpiredAsync(CancellationToken cancellationToken)
    {
        await using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        var query = @"DELETE FROM AccessTokens
                     WHERE ExpirationTime < @ExpirationTime";

        await using var command = new NpgsqlCommand(query, dbConnection);
        // The cutoff is one day before the current UTC time, so tokens are kept a day past expiry.
        // For example, a token that expired 23 hours ago stays, and one that expired 25 hours ago
        // is deleted.
        command.Parameters.Add("@ExpirationTime", NpgsqlDbType.TimestampTz).Value = DateTime.UtcNow.Subtract(TimeSpan.FromDays(1));

        await command.ExecuteNonQueryAsync(cancellationToken);
    }

    public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
    {
        await using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        var query = @"DELETE FROM AccessTokens
                     WHERE Id = @Id";

        await using var command = new NpgsqlCommand(query, dbConnection);
        command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;

        // Deleting an id that does not exist affects zero rows and raises no error.
        await command.ExecuteNonQueryAsync(cancellationToken);
    }

    #endregion
}
