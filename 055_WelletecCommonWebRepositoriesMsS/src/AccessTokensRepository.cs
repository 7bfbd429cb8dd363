/*
 * Stores access token rows in the AccessTokens table of SQL Server. It creates rows, looks them up
 * by Id or by refresh token, checks whether an Id exists, and deletes one row or all long-expired
 * rows. Every method opens its own connection through the shared Repository and binds typed
 * parameters instead of pasting values into the SQL. The connection, command and any reader are
 * disposed when the method returns. Apart from that Repository reference no state is kept between
 * calls, so the methods can be called in any order.
 */
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories.DataModels;
using Microsoft.Data.SqlClient;

namespace Welletec.Common.Web.Repositories.MsSQL
{
    internal class AccessTokensRepository : IAccessTokensRepository
    {
        /// <summary>
        /// Supplies the connection for every query; it is set once in the constructor and cannot be
        /// null after that.
        /// </summary>
        private readonly Repository _Repository;

        public AccessTokensRepository(Repository repository)
        {
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        public async Task<Boolean> ExistsAsync(Guid id, CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            const String sql = @"SELECT TOP 1 Id FROM AccessTokens
                     WHERE Id = @Id";
            using SqlCommand command = new (sql, dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            using SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
            // Returns true as soon as one row comes back; an Id that is not stored gives false,
            // not an exception.
            return await reader.ReadAsync(cancellationToken);
        }

        public async Task CreateAsync(AccessToken token, CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // No column list is given, so the five values are matched by position and must stay in
            // the same order as the table's columns.
            const String sql = @"INSERT INTO AccessTokens
                     Values(@Id,
                            @SessionId,
                            @RefreshToken,
                            @CreationTime,
                            @ExpirationTime)";
            using SqlCommand command = new (sql, dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = token.Id;
            command.Parameters.Add("@SessionId", SqlDbType.UniqueIdentifier).Value = token.SessionId;
            command.Parameters.Add("@RefreshToken", SqlDbType.UniqueIdentifier).Value = token.RefreshToken;
            // Bound as SQL datetime, so times are stored at that type's coarser precision, and
            // values outside its range, such as default(DateTime), fail when the command runs.
            command.Parameters.Add("@CreationTime", SqlDbType.DateTime).Value = token.CreationTime;
            command.Parameters.Add("@ExpirationTime", SqlDbType.DateTime).Value = token.ExpirationTime;
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        public async Task<AccessToken?> ReadAsync(Guid id, CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            const String sql = @"SELECT * FROM AccessTokens
                     WHERE Id = @Id";
            using SqlCommand command = new (sql, dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            using SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
            // A missing Id returns null; otherwise the reader's current row is passed to
            // ReadAccessToken.
            if (!await reader.ReadAsync(cancellationToken)) return null;
            return reader.ReadAccessToken();
        }

        public async Task<AccessToken?> ReadByRefreshTokenAsync(Guid token, CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            const String sql = @"SELECT * FROM AccessTokens
                     WHERE RefreshToken = @RefreshToken";
            using SqlCommand command = new (sql, dbConnection);
            command.Parameters.Add("@RefreshToken", SqlDbType.UniqueIdentifier).Value = token;
            using SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
            // If several rows share a refresh token, only the first row the server returns is
            // read, and without an ORDER BY which row that is can vary.
            if (!await reader.ReadAsync(cancellationToken)) return null;
            return reader.ReadAccessToken();
        }

        public async Task DeleteAllExpiredAsync(CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            const String sql = @"DELETE FROM AccessTokens
                     WHERE ExpirationTime < @ExpirationTime";
            using SqlCommand command = new (sql, dbConnection);
            // The cutoff is one day before the current UTC time, so a token is removed only after
            // it has been expired for more than a day. At noon, a token that expired at eleven the
            // previous morning is deleted, while one that expired at one the previous afternoon is
            // kept. The comparison treats stored expiration times as UTC.
            command.Parameters.Add("@ExpirationTime", SqlDbType.DateTime).Value = DateTime.UtcNow.Subtract(TimeSpan.FromDays(1));
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
        {
            using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            const String sql = @"DELETE FROM AccessTokens
                     WHERE Id = @Id";
            using SqlCommand command = new (sql, dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            // Deleting an Id that is not stored affects no rows and raises no error.
            await command.ExecuteNonQueryAsync(cancellationToken);
        }
    }
}
