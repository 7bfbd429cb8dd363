/*
 * Persists login sessions in a Sessions table that links each session Id to a UserId and an
 * optional ProductsKitId, and reads them back either directly or through an AccessTokens table.
 * Every method opens its own connection from the shared Repository, runs a single command and
 * disposes everything before returning, so calls share no transaction. Sessions are tied to tokens
 * by AccessTokens.SessionId: the refresh-token lookup joins through it, and the expiry cleanup
 * removes sessions that no AccessTokens row references. Distinct user and products-kit Ids are
 * collected with GROUP BY.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories.MsSQL
{
    internal class SessionsRepository : ISessionsRepository
    {
        /// <summary>
        /// Connection source for every method; assigned once in the constructor and never null
        /// afterwards.
        /// </summary>
        private readonly Repository _Repository;

        public SessionsRepository(Repository repository)
        {
            // Fails at construction on a null dependency instead of at the first query.
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // TOP 1 is enough because only whether a row exists matters; ReadAsync gives true
                // for one row and false for none.
                var sql = $@"SELECT TOP 1 Id FROM Sessions
                     WHERE Id = @Id";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;

                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        return await reader.ReadAsync(cancellationToken);
                    }
                }
            }
        }

        public async Task<bool> ExistsByUserIdAsync(Guid userId, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // True when the user has at least one session, however many exist.
                var sql = $@"SELECT TOP 1 Id FROM Sessions
                     WHERE UserId = @UserId";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    command.Parameters.Add("@UserId", SqlDbType.UniqueIdentifier).Value = userId;

                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        return await reader.ReadAsync(cancellationToken);
                    }
                }
            }
        }

        public async Task CreateAsync(Session session, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // Values are inserted positionally, so the table's columns must be Id, UserId,
                // ProductsKitId in that order.
                var sql = $@"INSERT INTO Sessions
                     Values(@Id, @UserId, @ProductsKitId)";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = session.Id;
                    command.Parameters.Add("@UserId", SqlDbType.UniqueIdentifier).Value = session.UserId;
                    // A session without a products kit is stored as SQL NULL via DBNull; the
                    // object cast lets both branches of the conditional share one type.
                    command.Parameters.Add("@ProductsKitId", SqlDbType.UniqueIdentifier).Value = session.ProductsKitId.HasValue ? (object)session.ProductsKitId : DBNull.Value;

                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        public async Task<Session?> ReadAsync(Guid id, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var sql = $@"SELECT * FROM Sessions
                     WHERE Id = @Id";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;

                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        // An unknown Id yields null; only the first row is mapped by ReadSession.
                        if (!await reader.ReadAsync(cancellationToken))
                        {
                            return null;
                        }

                        return reader.ReadSession();
                    }
                }
            }
        }

        public async Task<Session?> ReadByRefreshTokenAsync(Guid token, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // A token matching no AccessTokens row gives no joined row and so null; if several
                // AccessTokens rows carried the same refresh token, the session of the first row
                // returned is used.
                var sql = $@"SELECT Sessions.*
                   FROM AccessTokens INNER JOIN Sessions ON AccessTokens.SessionId = Sessions.Id
                   WHERE AccessTokens.RefreshToken = @RefreshToken";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    command.Parameters.Add("@RefreshToken", SqlDbType.UniqueIdentifier).Value = token;

                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        if (!await reader.ReadAsync(cancellationToken))
                        {
                            return null;
                        }

                        return reader.ReadSession();
                    }
                }
            }
        }

        public async Task<List<Guid>> ReadAllUsersIdsAsync(CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // GROUP BY returns each UserId once: sessions owned by users A, A and B yield two
                // Ids, in no guaranteed order since there is no ORDER BY.
                var sql = $@"SELECT UserId
                   FROM Sessions
                   GROUP BY UserId";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    var result = new List<Guid>();

                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        while (await reader.ReadAsync(cancellationToken))
                        {
                            // Column 0 is the only selected column, UserId.
                            result.Add(reader.GetGuid(0));
                        }

                        return result;
                    }
                }
            }
        }

        public async Task<List<Guid>> ReadAllProductsKitsIdsAsync(CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // NULL kits are filtered out because GetGuid throws on a NULL value and GROUP BY
                // would otherwise return one NULL group for all kit-less sessions.
                var sql = $@"SELECT ProductsKitId
                   FROM Sessions
                   WHERE ProductsKitId IS NOT NULL
                   GROUP BY ProductsKitId";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    var result = new List<Guid>();

                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        while (await reader.ReadAsync(cancellationToken))
                        {
                            result.Add(reader.GetGuid(0));
                        }

                        return result;
                    }
                }
            }
        }

        public async Task DeleteAllExpiredAsync(CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // A session counts as expired once no AccessTokens row points at it: with sessions
                // S1 and S2 and tokens only for S1, S2 is deleted and S1 kept; GROUP BY in the
                // subquery only deduplicates SessionId and does not change which sessions match.
                var sql = $@"DELETE FROM Sessions
                   WHERE Id NOT IN
                     ( SELECT SessionId FROM AccessTokens GROUP BY SessionId)";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        public async Task DeleteAllByUserIdAsync(Guid userId, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // Removes every session of the user in one statement; a user with no sessions
                // affects zero rows without error.
                var sql = $@"DELETE FROM Sessions
                     WHERE UserId = @UserId";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    command.Parameters.Add("@UserId", SqlDbType.UniqueIdentifier).Value = userId;

                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var sql = $@"DELETE FROM Sessions
                     WHERE Id = @Id";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    // Deleting an Id that does not exist is a silent no-op, since the affected-row
                    // count is ignored.
                    command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;

                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }
    }
}
