// PostgreSQL port of 055's SynchronizationErrorsRepository (same queries; PostgreSQL types and LIMIT).
using System;
using System.Collections.Generic;
using NpgsqlTypes;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories.DataModels;
using Npgsql;

namespace Welletec.Common.Web.Repositories.PostgreSQL
{
    internal class SynchronizationErrorsRepository : ISynchronizationErrorsRepository
    {
        private readonly Repository _Repository;

        public SynchronizationErrorsRepository(Repository repository)
        {
            _Repository = repository ?? throw new
                 ArgumentNullException(nameof(repository));
        }

        public async Task CreateAsync(SynchronizationError error, 
                        CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.
                OpenConnectionAsync(cancellationToken);
            {
                // The columns are named because the serial Id comes first in the table.
                var sqlExpression = @"INSERT INTO SyncErrors (Timestamp, Code, Description, Queue, Data)
                     Values(@Timestamp,
                            @Code,
                            @Description,
                            @Queue,
                            @Data)";
                using var command = new NpgsqlCommand(sqlExpression, dbConnection);
                {
                    // DateTime keeps only about 1/300 second, so the stored Timestamp can differ
                    // from error.Timestamp; ReadByQueueAsync matches on equality, so look up with
                    // the value as read back, not the original.
                    command.Parameters.Add("@Timestamp", NpgsqlDbType.TimestampTz).Value = error.Timestamp;
                    command.Parameters.Add("@Code", NpgsqlDbType.Integer).Value = error.Code;
                    // NVarChar with no size lets the client infer the length from each value. A
                    // null property value makes ADO.NET treat the parameter as not supplied and
                    // the command fails, so pass DBNull.Value to store NULL.
                    command.Parameters.Add("@Description", NpgsqlDbType.Text).Value = error.Description;
                    command.Parameters.Add("@Queue", NpgsqlDbType.Text).Value = error.Queue;
                    command.Parameters.Add("@Data", NpgsqlDbType.Text).Value = error.Data;

                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        public async Task<List<SynchronizationError>> ReadAllAsync(CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.
                OpenConnectionAsync(cancellationToken);
            {
                // No ORDER BY, so the row order is whatever the server returns, unlike
                // ReadAllByQueueAsync, which sorts newest first.
                var sqlExpression = @"SELECT * FROM SyncErrors";
                using var command = new NpgsqlCommand(sqlExpression, dbConnection);
                {
                    var result = new List<SynchronizationError>();
                    using var reader = await command.ExecuteReaderAsync(cancellationToken);
                    {
                        while (await reader.ReadAsync(cancellationToken))
                        {
                            // ReadSynchronizationError reads the current row of SELECT *, so it
                            // depends on the table's columns, not on a list kept here.
                            result.Add(reader.ReadSynchronizationError());
                        }
                        return result;
                    }
                }
            }
        }

        public async Task<List<SynchronizationError>> ReadAllByQueueAsync(string queue,
                                            CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.
                OpenConnectionAsync(cancellationToken);
            {
                var sqlExpression = @"SELECT * FROM SyncErrors
                   WHERE Queue = @Queue
                   ORDER BY  Timestamp DESC";
                using var command = new NpgsqlCommand(sqlExpression, dbConnection);
                {
                    command.Parameters.Add("@Queue", NpgsqlDbType.Text).Value = queue;
                    var result = new List<SynchronizationError>();
                    using var reader = await command.ExecuteReaderAsync(cancellationToken);
                    {
                        while (await reader.ReadAsync(cancellationToken))
                        {
                            result.Add(reader.ReadSynchronizationError());
                        }
                        return result;
                    }
                }
            }
        }
        /// <summary>
        /// Returns null when no row matches. If several rows share the queue and timestamp, only
        /// the first returned is used and which one that is is not fixed.
        /// </summary>
        public async Task<SynchronizationError> ReadByQueueAsync(string queue, DateTime timestamp,
                                                CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.
                OpenConnectionAsync(cancellationToken);
            {
                var sqlExpression = @"SELECT * FROM SyncErrors
                   WHERE Queue = @Queue AND Timestamp = @Timestamp";
                using var command = new NpgsqlCommand(sqlExpression, dbConnection);
                {
                    command.Parameters.Add("@Queue", NpgsqlDbType.Text).Value = queue;
                    command.Parameters.Add("@Timestamp", NpgsqlDbType.TimestampTz).Value = timestamp;

                    using var reader = await command.ExecuteReaderAsync(cancellationToken);
                    {
                        if (!await reader.ReadAsync(cancellationToken))
                            return null;
                        // The reader is disposed only after this row has been mapped, so the row
                        // is fully read before the connection closes.
                        return reader.ReadSynchronizationError();
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 for an empty table as well as when the scalar is not a long.
        /// </summary>
        public async Task<long> ReadCountAsync(CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.
                OpenConnectionAsync(cancellationToken);
            {
                // COUNT returns bigint in PostgreSQL, which arrives as a long; an int would fail
                // the pattern below and make the method always return 0.
                var sqlExpression = @"SELECT COUNT(*) FROM SyncErrors";
                using var command = new NpgsqlCommand(sqlExpression, dbConnection);
                {
                    var count = await command.ExecuteScalarAsync(cancellationToken);
                    // ExecuteScalarAsync gives null for no row and DBNull for a NULL value; both
                    // fall through to 0.
                    if (count is long l)
                        return l;
                    return 0;
                }
            }
        }

        public async Task<long> ReadCountByQueueAsync(string queue, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.
                OpenConnectionAsync(cancellationToken);
            {
                var sqlExpression = @"SELECT COUNT(*) FROM SyncErrors WHERE Queue=@Queue";
                using var command = new NpgsqlCommand(sqlExpression, dbConnection);
                {
                    command.Parameters.Add("@Queue", NpgsqlDbType.Text).Value = queue;
                    var count = await command.ExecuteScalarAsync(cancellationToken);
                    if (count is long l)
                        return l;
                    return 0;
                }
            }
        }

        /// <summary>
        /// Removes every row in one statement with no filter; the returned row count is discarded.
        /// </summary>
        public async Task DeleteAllAsync(CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.
                OpenConnectionAsync(cancellationToken);
            {
                var sqlExpression = @"DELETE FROM SyncErrors";
                using var command = new NpgsqlCommand(sqlExpression, dbConnection);
                {
                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }
        public async Task DeleteByQueueAsync(string queue, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.
                OpenConnectionAsync(cancellationToken);
            {
                // Matches Queue exactly under the column's collation, so case or trailing-space
                // differences follow the server's rules, the same as the reads.
                var sqlExpression = @"DELETE FROM SyncErrors WHERE Queue=@Queue";
                using var command = new NpgsqlCommand(sqlExpression, dbConnection);
                {
                    command.Parameters.Add("@Queue", NpgsqlDbType.Text).Value = queue;
                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }
    }
}
