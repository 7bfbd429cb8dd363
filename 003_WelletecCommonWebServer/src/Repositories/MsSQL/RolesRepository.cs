/*
 * Stores and queries role records in a SQL Server table through ADO.NET. Each method asks the
 * shared Repository for a newly opened connection, builds one command with typed parameters, runs
 * it, and disposes the reader, command and connection before returning. No connection or
 * transaction is held between calls, so two calls are never atomic together. Reads turn each
 * current reader row into a Role through ReadRole, and writes ignore the affected-row count. Table
 * and column names come from Constraints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories.MsSQL
{
    internal class RolesRepository : IRolesRepository
    {
        /// <summary>
        /// Source of connections for every method; it is never null after construction, because the
        /// constructor rejects null.
        /// </summary>
        private readonly Repository _Repository;

        public RolesRepository(Repository repository)
        {
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        /// <summary>
        /// Returns true when the query yields at least one row; TOP 1 caps the result, so the first
        /// ReadAsync alone decides the answer.
        /// </summary>
        public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
        {
            string sqlExpression =
                $"SELECT TOP 1 Id FROM {Constraints.DatabaseTable.Roles}\n" +
                    $"WHERE Id = @Id";
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            using (var command = new SqlCommand(sqlExpression, dbConnection))
            {
                command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
                using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                {
                    return await reader.ReadAsync(cancellationToken);
                }
            }
        }

        /// <summary>
        /// Looks for an exact match on the name column under that column's collation, using the
        /// same one-row check as ExistsAsync.
        /// </summary>
        public async Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken)
        {
            string sqlExpression =
                $"SELECT TOP 1 Id FROM {Constraints.DatabaseTable.Roles}\n" +
                    $"WHERE {Constraints.Roles.Name} = @Name";
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            using (var command = new SqlCommand(sqlExpression, dbConnection))
            {
                command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
                using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                {
                    return await reader.ReadAsync(cancellationToken);
                }
            }
        }

        /// <summary>
        /// The INSERT lists no columns, so values are bound by position: the table must hold
        /// exactly Id, Name and Description in that order, or the statement fails or fills the
        /// wrong columns.
        /// </summary>
        public async Task CreateAsync(Role role, CancellationToken cancellationToken)
        {
            string sqlExpression =
                $"INSERT INTO {Constraints.DatabaseTable.Roles} \n" +
                    $"VALUES(@Id, @Name, @Description)";
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            using (var command = new SqlCommand(sqlExpression, dbConnection))
            {
                command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = role.Id;
                command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = role.Name;
                // A null Description is sent as DBNull.Value, so the column gets SQL NULL.
                command.Parameters.Add("@Description", SqlDbType.NVarChar).Value =
                    role.Description is not null ? role.Description : DBNull.Value;

                await command.ExecuteNonQueryAsync(cancellationToken);
            }
        }

        /// <summary>
        /// Returns null when no row has the id; otherwise it maps only the first row read.
        /// </summary>
        public async Task<Role?> ReadAsync(Guid id, CancellationToken cancellationToken)
        {
            string sqlExpression = $"SELECT * FROM {Constraints.DatabaseTable.Roles}\n" +
                $"WHERE Id = @Id";

            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            using (var command = new SqlCommand(sqlExpression, dbConnection))
            {
                command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;

                using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                {
                    if (!await reader.ReadAsync(cancellationToken))
                        return null;

                    return reader.ReadRole();
                }
            }
        }

        /// <summary>
        /// Returns an empty list, not null, when the table has no rows.
        /// </summary>
        public async Task<List<Role>> ReadAllAsync(CancellationToken cancellationToken)
        {
            string sqlExpression = $"SELECT * FROM {Constraints.DatabaseTable.Roles}";
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            using (var command = new SqlCommand(sqlExpression, dbConnection))
            {
                var result = new List<Role>();

                using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                {
                    while (await reader.ReadAsync(cancellationToken))
                        result.Add(reader.ReadRole());

                    return result;
                }
            }
        }

        public async Task<List<Role>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken)
        {
            string sqlExpression = $"SELECT * FROM {Constraints.DatabaseTable.Roles}\n" +
                    $"WHERE {Constraints.Roles.Name} LIKE '%' + @Name + '%'"
                        + (options.Ids.Count > 0
                            ? $" AND ({Constraints.Roles.Id} " +
                                $"IN ({string.Join(", ", options.Ids.Select(item => $"'{item.ToString("D")}'"))}))"
                            : "");

            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            using (var command = new SqlCommand(sqlExpression, dbConnection))
            {
                // This single parameter fills @Name in the LIKE pattern; the ids need no
                // parameters, because they are already part of the text.
                command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = options.Filter;

                var result = new List<Role>();

                using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                {
                    while (await reader.ReadAsync(cancellationToken))
                        result.Add(reader.ReadRole());

                    return result;
                }
            }
        }

        /// <summary>
        /// Overwrites both Name and Description of the row whose Id equals role.Id. If no row has
        /// that id, nothing changes and no error is raised.
        /// </summary>
        public async Task UpdateAsync(Role role, CancellationToken cancellationToken)
        {
            string sqlExpression =
                $"UPDATE {Constraints.DatabaseTable.Roles}\n " +
                    $"SET Name = @Name,\n " +
                        $"Description = @Description \n " +
                    $"WHERE Id = @Id";
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            using (var command = new SqlCommand(sqlExpression, dbConnection))
            {
                command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = role.Id;
                command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = role.Name;
                // A null Description clears the stored value to SQL NULL rather than keeping the
                // old one.
                command.Parameters.Add("@Description", SqlDbType.NVarChar).Value =
                    role.Description is not null ? role.Description : DBNull.Value;

                await command.ExecuteNonQueryAsync(cancellationToken);
            }
        }

        /// <summary>
        /// Deleting an id that does not exist is not an error, because the count of affected rows
        /// is ignored.
        /// </summary>
        public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
        {
            string sqlExpression = $"DELETE FROM {Constraints.DatabaseTable.Roles}\n" +
                    $"WHERE Id = @Id";
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            using (var command = new SqlCommand(sqlExpression, dbConnection))
            {
                command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;

                await command.ExecuteNonQueryAsync(cancellationToken);
            }
        }
    }
}
