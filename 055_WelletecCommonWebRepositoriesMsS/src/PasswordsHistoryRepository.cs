/*
 * Records, reads and trims a per-user history of password values in a SQL Server table whose table
 * and column names come from the PasswordsHistory model through nameof. Each method opens its own
 * connection through the shared Repository, runs one parameterized command, and disposes the
 * connection, command and reader when the method ends. Reading and trimming both sort rows by
 * CreatedAt descending. So CreateAsync followed by DeleteOldestAsync keeps the newest entries, and
 * ReadLastAsync returns them newest first.
 */
using Welletec.Common.Web.Repositories.DataModels;
using Microsoft.Data.SqlClient;
using System.Data;

namespace Welletec.Common.Web.Repositories.MsSQL
{
    /// <summary>
    /// Репозиторий истории паролей для ручной работы с данными хранимыми в MS SQL Server 2022
    /// </summary>
    class PasswordsHistoryRepository : IPasswordsHistoryRepository
    {
        /// <summary>
        /// Source of open connections for every method; the constructor guarantees it is not null.
        /// </summary>
        private readonly Repository _Repository;
        /// <summary>
        /// Конструктор
        /// </summary>
        public PasswordsHistoryRepository(Repository repository)
        {
            // A null repository is rejected here, so the methods below can call it without checks.
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }
        /// <summary>
        /// Метод регистрирует изменение пароля указанного пользователя
        /// </summary>
        public async Task CreateAsync(Guid userId, string password, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Only UserId and Password are written; CreatedAt, which the read and delete queries
            // sort on, is not set by this statement.
            const string sql = @$"INSERT INTO {nameof(PasswordsHistory)}
                      ({nameof(PasswordsHistory.UserId)}, {nameof(PasswordsHistory.Password)})
                      VALUES(@{nameof(PasswordsHistory.UserId)}, @{nameof(PasswordsHistory.Password)})";

            using var command = new SqlCommand(sql, dbConnection);

            command.Parameters.Add($"@{nameof(PasswordsHistory.UserId)}", SqlDbType.UniqueIdentifier).Value = userId;
            command.Parameters.Add($"@{nameof(PasswordsHistory.Password)}", SqlDbType.NVarChar).Value = password;

            await command.ExecuteNonQueryAsync(cancellationToken);
        }
        /// <summary>
        /// Метод возвращает указанное количество последних паролей указанного пользователя
        /// </summary>
        public async Task<List<String>> ReadLastAsync(Guid userId, Int32 count, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // TOP (@Count) with ORDER BY CreatedAt DESC yields the newest count passwords; e.g.
            // with five stored rows and count 3, the three most recent come back, newest first.
            var sql = @$"SELECT TOP (@Count) {nameof(PasswordsHistory.Password)}
                      FROM {nameof(PasswordsHistory)}
                      WHERE {nameof(PasswordsHistory.UserId)} = {"@" + nameof(PasswordsHistory.UserId)}
                      ORDER BY {nameof(PasswordsHistory.CreatedAt)} DESC";

            using var command = new SqlCommand(sql, dbConnection);

            command.Parameters.Add($"@{nameof(PasswordsHistory.UserId)}", SqlDbType.UniqueIdentifier).Value = userId;
            command.Parameters.Add("@Count", SqlDbType.Int).Value = count;
            var result = new List<String>();
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            // Column 0 is Password, the only selected column; a user with no history gives an
            // empty list.
            while (await reader.ReadAsync(cancellationToken))
                result.Add(reader.GetString(0));
            return result;
        }
        /// <summary>
        /// Метод удаляет старые пароли указанного пользователя, оставляя указанное количество последних
        /// </summary>
        public async Task DeleteOldestAsync(Guid userId, Int32 keepCount, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // The inner query lists the Ids of the user's newest keepCount rows, and every other
            // row of that user is deleted; e.g. seven rows and keepCount 5 remove the two oldest.
            // OFFSET 0 ROWS is required because SQL Server accepts ORDER BY in a subquery only
            // together with TOP, OFFSET or FOR XML.
            var sql = $@"DELETE FROM {nameof(PasswordsHistory)}
                    WHERE {nameof(PasswordsHistory.UserId)} = {"@" + nameof(PasswordsHistory.UserId)}
                      AND {nameof(PasswordsHistory.Id)} NOT IN (
                        SELECT {nameof(PasswordsHistory.Id)} FROM {nameof(PasswordsHistory)}
                        WHERE {nameof(PasswordsHistory.UserId)} = {"@" + nameof(PasswordsHistory.UserId)}
                        ORDER BY {nameof(PasswordsHistory.CreatedAt)} DESC
                        OFFSET 0 ROWS
                        FETCH NEXT @KeepCount ROWS ONLY
                      )";

            using var command = new SqlCommand(sql, dbConnection);

            // Both references to @UserId, in the outer DELETE and in the subquery, bind to this
            // single parameter.
            command.Parameters.Add($"@{nameof(PasswordsHistory.UserId)}", SqlDbType.UniqueIdentifier).Value = userId;
            command.Parameters.Add("@KeepCount", SqlDbType.Int).Value = keepCount;

            await command.ExecuteNonQueryAsync(cancellationToken);
        }
    }
}
