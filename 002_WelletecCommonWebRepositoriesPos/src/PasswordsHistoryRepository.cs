/*
 * Keeps a per-user history of stored password values in a PostgreSQL table. One call appends a
 * row, one returns the newest values, and one trims the history down to the newest ones. Each
 * method opens its own connection from the shared Repository and runs a single statement. The
 * command, reader and connection are disposed when the method returns, so the calls do not depend
 * on each other's order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Common.Web.Repositories.PostgreSQL
{
  /// <summary>
  /// Репозиторий истории паролей на PostgreSQL.
  /// </summary>
  internal class PasswordsHistoryRepository : IPasswordsHistoryRepository
  {
    /// <summary>
    /// Source of open connections; every method asks it for a fresh one.
    /// </summary>
    private readonly Repository _Repository;

    public PasswordsHistoryRepository(Repository repository)
    {
      // A null repository fails here rather than on the first query.
      _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    #region Создание

    public async Task CreateAsync(Guid userId, string password, CancellationToken cancellationToken)
    {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      #region SQL

      string sql =
      $@"INSERT INTO PasswordsHistory
                      (UserId, Password)
                      VALUES(@UserId, @Password)";

      #endregion

      using var command = new NpgsqlCommand(sql, dbConnection);
      command.Parameters.Add("@UserId", NpgsqlDbType.Uuid).Value = userId;
      command.Parameters.Add("@Password", NpgsqlDbType.Text).Value = password;
      await command.ExecuteNonQueryAsync(cancellationToken);
    }

    #endregion

    #region Чтение

    public async Task<List<string>> ReadLastAsync(Guid userId, int count, CancellationToken cancellationToken)
    {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      #region SQL

      // Rows are ordered newest first by CreatedAt, and count is written straight into LIMIT. So
      // count 0 yields an empty list, and count 3 against five stored rows yields the three most
      // recent values.
      string sql =
      $@"SELECT {DataColumns.PasswordsHistory.Password}
                      FROM {DataTables.PasswordsHistory}
                      WHERE {DataColumns.PasswordsHistory.UserId} = {DataParameters.PasswordsHistory.UserId}
                      ORDER BY {DataColumns.PasswordsHistory.CreatedAt} DESC
                      LIMIT {count}";

      #endregion

      using var command = new NpgsqlCommand(sql, dbConnection);
      command.Parameters.Add("@UserId", NpgsqlDbType.Uuid).Value = userId;

      var result = new List<string>();
      using var reader = await command.ExecuteReaderAsync(cancellationToken);
      while (await reader.ReadAsync(cancellationToken))
        result.Add(reader.GetString(0));

      return result;
    }

    #endregion

    #region Удаление

    public async Task DeleteOldestAsync(Guid userId, int keepCount, CancellationToken cancellationToken)
    {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      #region SQL

      // Deletes every row of the user whose Id is not among the keepCount newest by CreatedAt. For
      // example, five rows with keepCount 2 remove the three oldest. With keepCount 0 the inner
      // list is empty, so all of the user's rows are deleted. Rows tied on CreatedAt at the
      // cut-off may be kept or removed in either order.
      string sql =
      $@"DELETE FROM {DataTables.PasswordsHistory}
                    WHERE {DataColumns.PasswordsHistory.UserId} = {DataParameters.PasswordsHistory.UserId}
                      AND {DataColumns.PasswordsHistory.Id} NOT IN (
                        SELECT {DataColumns.PasswordsHistory.Id} FROM {DataTables.PasswordsHistory}
                        WHERE {DataColumns.PasswordsHistory.UserId} = {DataParameters.PasswordsHistory.UserId}
                        ORDER BY {DataColumns.PasswordsHistory.CreatedAt} DESC
                        LIMIT {keepCount}
                      )";

      #endregion

      using var command = new NpgsqlCommand(sql, dbConnection);
      command.Parameters.Add("@UserId", NpgsqlDbType.Uuid).Value = userId;
      await command.ExecuteNonQueryAsync(cancellationToken);
    }

    #endregion
  }
}
