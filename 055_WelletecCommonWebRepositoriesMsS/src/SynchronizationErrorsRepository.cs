/*
 * Stores and queries synchronization error records in the SyncErrors table of a SQL Server
 * database. Every method asks the shared Repository for a freshly opened connection, builds one
 * parameterized SqlCommand on it, runs it, and lets the using declarations dispose the command,
 * reader and connection. As a result, no connection outlives a call and no call order is required.
 * Reads turn each row into a model through ReadSynchronizationError, counts use COUNT_BIG, and the
 * queue-scoped variants narrow each statement with a Queue filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories.DataModels;
using Microsoft.Data.SqlClient;

namespace Welletec.Common.Web.Repositories.MsSQL
{
    internal class SynchronizationErrorsRepository : ISynchronizationErrorsRepository
    {
        /// <summary>
        /// Source of opened connections and the class's only state, set once in the constructor and
        /// shared by every call.
        /// </summary>
        private readonly Repository _Repository;

        public SynchronizationErrorsRepository(Repository repository)
        {
            // Rejecting null here lets every method call OpenConnectionAsync without a further
            // check.
            _Repository = repository ?? throw new
                 ArgumentNullException(nameof(repository));
        }

        public async Task CreateAsync(SynchronizationError error, 
                        CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.
                OpenConnectionAsync(cancellationToken);
            {
                // With no column list, the five values fill the table's columns by position, so
                // Timestamp, Code, Description, Queue and Data must match the table's declared
                // column order.
                var sqlExpression = @"INSERT INTO SyncErrors
                     Values(@Timestamp,
                            @Code,
                            @Description,
                            @Queue,
                            @Data)";
                using var command = new SqlCommand(sqlExpression, dbConnection);
                {
                    command.Parameters.Add("@Timestamp", SqlDbType.DateTime).Value = error.Timestamp;
                    command.Parameters.Add("@Code", SqlDbType.Int).Value = error.Code;
                    // A parameter whose Value is null counts as not supplied and the command
                    // fails. Null strings are therefore sent as DBNull.Value, which stores SQL
                    // NULL, and Description, Queue and Data all get this treatment.
                    command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = (object)error.Description ?? DBNull.Value;
                    command.Parameters.Add("@Queue", SqlDbType.NVarChar).Value = (object)error.Queue ?? DBNull.Value;
                    command.Parameters.Add("@Data", SqlDbType.NVarChar).Value = (object)error.Data ?? DBNull.Value;

                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        public async Task<List<SynchronizationError>> ReadAllAsync(CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.
                OpenConnectionAsync(cancellationToken);
            {
                // There is no ORDER BY, so rows arrive in whatever order the server picks. SELECT
                // * also ties the row mapping to the table's column layout.
                var sqlExpression = @"SELECT * FROM SyncErrors";
                using var command = new SqlCommand(sqlExpression, dbConnection);
                {
                    var result = new List<SynchronizationError>();
                    using var reader = await command.ExecuteReaderAsync(cancellationToken);
                    {
                        while (await reader.ReadAsync(cancellationToken))
                        {
                            // ReadSynchronizationError turns the current row into a model. The
                            // list gets one entry per row and is empty, not null, when the table
                            // has no rows.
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
                // Newest first: for a queue with errors at 10:00 and 10:05, the 10:05 row becomes
                // element 0 of the returned list.
                var sqlExpression = @"SELECT * FROM SyncErrors
                   WHERE Queue = @Queue
                   ORDER BY  Timestamp DESC";
                using var command = new SqlCommand(sqlExpression, dbConnection);
                {
                    command.Parameters.Add("@Queue", SqlDbType.NVarChar).Value = queue;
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
        public async Task<SynchronizationError> ReadByQueueAsync(string queue, DateTime timestamp,
                                                CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.
                OpenConnectionAsync(cancellationToken);
            {
                var sqlExpression = @"SELECT * FROM SyncErrors
                   WHERE Queue = @Queue AND Timestamp = @Timestamp";
                using var command = new SqlCommand(sqlExpression, dbConnection);
                {
                    command.Parameters.Add("@Queue", SqlDbType.NVarChar).Value = queue;
                    command.Parameters.Add("@Timestamp", SqlDbType.DateTime).Value = timestamp;

                    using var reader = await command.ExecuteReaderAsync(cancellationToken);
                    {
                        // No matching row gives null. If several rows share the queue and
                        // timestamp, only the first one read is returned and the rest are ignored.
                        if (!await reader.ReadAsync(cancellationToken))
                            return null;
                        return reader.ReadSynchronizationError();
                    }
                }
            }
        }

        public async Task<long> ReadCountAsync(CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.
                OpenConnectionAsync(cancellationToken);
            {
                // COUNT_BIG yields a bigint, which the provider returns as a long, so the pattern
                // match below normally succeeds.
                var sqlExpression = @"SELECT COUNT_BIG(*) FROM SyncErrors";
                using var command = new SqlCommand(sqlExpression, dbConnection);
                {
                    var count = await command.ExecuteScalarAsync(cancellationToken);
                    // Any other scalar result, such as null, falls through to 0.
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
                var sqlExpression = @"SELECT COUNT_BIG(*) FROM SyncErrors WHERE Queue=@Queue";
                using var command = new SqlCommand(sqlExpression, dbConnection);
                {
                    command.Parameters.Add("@Queue", SqlDbType.NVarChar).Value = queue;
                    var count = await command.ExecuteScalarAsync(cancellationToken);
                    // Same fallback as ReadCountAsync: a result that is not a long reports 0.
                    if (count is long l)
                        return l;
                    return 0;
                }
            }
        }

        public async Task DeleteAllAsync(CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.
                OpenConnectionAsync(cancellationToken);
            {
                // With no WHERE clause, every row is removed, whatever its queue.
                var sqlExpression = @"DELETE FROM SyncErrors";
                using var command = new SqlCommand(sqlExpression, dbConnection);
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
                // Removes only rows whose Queue equals the argument and leaves rows of other
                // queues untouched.
                var sqlExpression = @"DELETE FROM SyncErrors WHERE Queue=@Queue";
                using var command = new SqlCommand(sqlExpression, dbConnection);
                {
                    command.Parameters.Add("@Queue", SqlDbType.NVarChar).Value = queue;
                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }
    }
}
