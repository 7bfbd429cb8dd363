/*
 * Stores and queries session records in PostgreSQL through Npgsql, linking each session to a user
 * and optionally to a products kit. Sessions can also be found by refresh token through the
 * AccessTokens table. Each method opens its own connection from the shared Repository, runs one
 * command and disposes everything on return, so no state carries over between calls. Expiry is
 * defined by the data: DeleteAllExpiredAsync removes each session that no AccessTokens row
 * references, so a session is cleaned up only after its access tokens are gone. Sessions table and
 * column names come from nameof, while the AccessTokens join uses literal identifiers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Npgsql;

using NpgsqlTypes;

using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories.PostgreSQL
{
  /// <summary>
  /// Репозиторий работы с сессиями
  /// </summary>
  class SessionsRepository : ISessionsRepository
  {
    /// <summary>
    /// Репозиторий работы СУБД
    /// </summary>
    readonly Repository _Repository;
    //
    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="repository">Репозиторий работы СУБД</param>
    /// <exception cref="ArgumentNullException">repository == null</exception>
    public SessionsRepository(Repository repository)
    {
      // The Repository is used only as the source of open connections, so a null one fails here
      // instead of at the first query.
      _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }
    //
    /// <summary>
    /// Существует ли указанная сессия
    /// </summary>
    /// <param name="id">ID сессии</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Существует ли сессия</returns>
    public async Task<bool> ExistsAsync(Guid id,
      CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // LIMIT 1 ends the query at the first matching row, since the answer is only whether a row
      // exists.
      const string commandText =
        $@"SELECT {nameof(Session.Id)} FROM {nameof(Repository.Sessions)}
                     WHERE {nameof(Session.Id)} = @{nameof(Session.Id)}
                   LIMIT 1";
      using NpgsqlCommand command = new(commandText, dbConnection);
      command.Parameters.Add($"@{nameof(Session.Id)}", NpgsqlDbType.Uuid).Value = id;
      
      using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
      
      return await reader.ReadAsync(cancellationToken);
    }
    //
    /// <summary>
    /// Существует ли указанная сессия
    /// </summary>
    /// <param name="userId">ID пользователя</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Существует ли сессия</returns>
    public async Task<bool> ExistsByUserIdAsync(Guid userId,
      CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // A user may have several sessions, and LIMIT 1 makes the check true as soon as one is
      // found, without counting them.
      const string commandText =
        $@"SELECT {nameof(Session.Id)} FROM {nameof(Repository.Sessions)}
                     WHERE {nameof(Session.UserId)} = @{nameof(Session.UserId)}
                   LIMIT 1";
      using NpgsqlCommand command = new(commandText, dbConnection);
      command.Parameters.Add($"@{nameof(Session.UserId)}", NpgsqlDbType.Uuid).Value = userId;
      
      using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
      
      return await reader.ReadAsync(cancellationToken);
    }
    //
    /// <summary>
    /// Создать сессию
    /// </summary>
    /// <param name="session">Сессия</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Задача ожидания завершения операции</returns>
    public async Task CreateAsync(Session session,
      CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      // VALUES lists no columns, so the three parameters are bound by position and must match the
      // table's column order: Id, UserId, ProductsKitId.
      const string commandText =
        $@"INSERT INTO {nameof(Repository.Sessions)}
                     Values(@{nameof(Session.Id)}, @{nameof(Session.UserId)}, @{nameof(Session.ProductsKitId)})";
      
      using NpgsqlCommand command = new(commandText, dbConnection);
      command.Parameters.Add($"@{nameof(Session.Id)}", NpgsqlDbType.Uuid).Value = session.Id;
      command.Parameters.Add($"@{nameof(Session.UserId)}", NpgsqlDbType.Uuid).Value = session.UserId;
      // The kit id is optional: with a value the Guid is stored, and without one DBNull.Value
      // writes SQL NULL, which is how ADO.NET expresses a missing value.
      command.Parameters.Add($"@{nameof(Session.ProductsKitId)}", NpgsqlDbType.Uuid).Value =
        session.ProductsKitId.HasValue
          ? session.ProductsKitId
          : DBNull.Value;
      
      await command.ExecuteNonQueryAsync(cancellationToken);
    }
    //
    /// <summary>
    /// Получить информацию о сессии
    /// </summary>
    /// <param name="id">ID сессии</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Сессия</returns>
    public async Task<Session?> ReadAsync(Guid id, CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // SELECT * passes all columns to ReadSession, which does the mapping, so the table's column
      // layout must match it.
      const string commandText = $@"SELECT * FROM {nameof(Repository.Sessions)}
                     WHERE {nameof(Session.Id)} = @{nameof(Session.Id)}";
      using NpgsqlCommand command = new(commandText, dbConnection);
      command.Parameters.Add($"@{nameof(Session.Id)}", NpgsqlDbType.Uuid).Value = id;
      
      using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);

      // No row means no session with this id, and that is reported as null rather than as an
      // exception.
      return !await reader.ReadAsync(cancellationToken) ? null : reader.ReadSession();
    }
    //
    /// <summary>
    /// Получить информацию о сессии по RefreshToken
    /// </summary>
    /// <param name="token">Refresh token сессии</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Сессия</returns>
    public async Task<Session?> ReadByRefreshTokenAsync(Guid token, CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // The refresh token is stored on AccessTokens, not on the session, so the session is reached
      // through the SessionId join. A token with no access-token row, or one whose session no
      // longer exists, gives no row because the join is inner.
      const string commandText = $@"SELECT Sessions.*
                   FROM AccessTokens INNER JOIN Sessions ON AccessTokens.SessionId = Sessions.Id
                   WHERE AccessTokens.RefreshToken = @RefreshToken";
      using NpgsqlCommand command = new(commandText, dbConnection);
      command.Parameters.Add("@RefreshToken", NpgsqlDbType.Uuid).Value = token;
      
      using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
      
      // Only Sessions columns are selected, so ReadSession sees the same row shape as in
      // ReadAsync.
      return !await reader.ReadAsync(cancellationToken) ? null : reader.ReadSession();
    }
    //
    /// <summary>
    /// Найти пользователей для которых есть сессии
    /// </summary>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Список идентификаторов пользователей</returns>
    public async Task<List<Guid>> ReadAllUsersIdsAsync(CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // GROUP BY on a single column returns each user id once: sessions for users A, A and B give
      // [A, B].
      const string commandText =
        $@"SELECT {nameof(Session.UserId)}
                   FROM {nameof(Repository.Sessions)}
                   GROUP BY {nameof(Session.UserId)}";
      using NpgsqlCommand command = new(commandText, dbConnection);

      List<Guid> result = new();
      using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
      // Column 0 is the only selected column, UserId, and the rows come back in no guaranteed
      // order.
      while (await reader.ReadAsync(cancellationToken))
        result.Add(reader.GetGuid(0));
      return result;
    }

    //
    /// <summary>
    /// Найти комплекты для которых есть сессии
    /// </summary>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Список идентификаторов комплектов</returns>
    public async Task<List<Guid>> ReadAllProductsKitsIdsAsync(CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // IS NOT NULL drops sessions without a kit, and GetGuid below could not read a NULL. GROUP
      // BY makes each kit id appear once.
      const string commandText =
        $@"SELECT {nameof(Session.ProductsKitId)}
                   FROM {nameof(Repository.Sessions)}
                   WHERE {nameof(Session.ProductsKitId)} IS NOT NULL
                   GROUP BY {nameof(Session.ProductsKitId)}";
      using NpgsqlCommand command = new(commandText, dbConnection);

      List<Guid> result = new();
      using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
      while (await reader.ReadAsync(cancellationToken))
        result.Add(reader.GetGuid(0));

      return result;
    }
    //
    /// <summary>
    /// Удаление отсутствующих сессий из базы
    /// </summary>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Задача ожидания завершения операции</returns>
    public async Task DeleteAllExpiredAsync(CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // A session counts as expired when no AccessTokens row points at it, and the subquery's
      // GROUP BY only collapses repeated SessionId values. With session S1 holding two tokens and
      // S2 holding none, only S2 is deleted.
      const string commandText = $@"DELETE FROM {nameof(Repository.Sessions)}
                   WHERE Id NOT IN
                     ( SELECT SessionId FROM AccessTokens GROUP BY SessionId)";
      using NpgsqlCommand command = new(commandText, dbConnection);
      
      // The number of deleted sessions is discarded, so callers cannot tell how many were removed.
      await command.ExecuteNonQueryAsync(cancellationToken);
    }
    //
    /// <summary>
    /// Удаление сессий пользователя с указанным идентификатором
    /// </summary>
    /// <param name="userId">ID пользователя</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Задача ожидания завершения операции</returns>
    public async Task DeleteAllByUserIdAsync(Guid userId, CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // Removes every session of the user in one statement, and a user with no sessions leaves the
      // table unchanged without error.
      const string commandText = $@"DELETE FROM {nameof(Repository.Sessions)}
                     WHERE {nameof(Session.UserId)} = @{nameof(Session.UserId)}";
      using NpgsqlCommand command = new(commandText, dbConnection);
      command.Parameters.Add($"@{nameof(Session.UserId)}", NpgsqlDbType.Uuid).Value = userId;

      await command.ExecuteNonQueryAsync(cancellationToken);
    }
    //
    /// <summary>
    /// Удалить сессию
    /// </summary>
    /// <param name="id">ID сессии</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Задача ожидания завершения операции</returns>
    public async Task DeleteAsync(Guid id,
      CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // An unknown id deletes nothing and completes without error, since the affected-row count is
      // not checked.
      const string commandText = $@"DELETE FROM {nameof(Repository.Sessions)}
                     WHERE {nameof(Session.Id)} = @{nameof(Session.Id)}";
      using NpgsqlCommand command = new(commandText, dbConnection);
      command.Parameters.Add($"@{nameof(Session.Id)}", NpgsqlDbType.Uuid).Value = id;
      
      await command.ExecuteNonQueryAsync(cancellationToken);
    }
  }
}
