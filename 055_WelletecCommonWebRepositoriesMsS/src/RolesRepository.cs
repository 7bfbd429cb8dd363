/*
 * Stores and fetches role records in the Roles table of a SQL Server database through
 * Microsoft.Data.SqlClient. Every method gets a newly opened connection from the shared
 * Repository, builds one parameterized command, runs it and disposes the reader, command and
 * connection before returning, so no connection or transaction spans two calls. Reads turn each
 * row into a Role through ReadRole on the reader, and existence checks report true as soon as one
 * matching row comes back. Nothing is cached between calls; the only state is the Repository
 * reference given at construction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories.MsSQL
{
    internal class RolesRepository : IRolesRepository
    {
        /// <summary>
        /// Source of open connections for every method; set once in the constructor and never null
        /// afterwards.
        /// </summary>
        private readonly Repository _Repository;

        public RolesRepository(Repository repository)
        {
            // Rejecting null here makes a missing dependency fail at construction instead of on
            // the first database call.
            _Repository = repository
                ?? throw new ArgumentNullException(nameof(repository));
        }

        public async Task<bool> ExistsAsync(Guid id,
            CancellationToken cancellationToken)
        {       
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // TOP 1 caps the result at one row, so the server can stop at the first match.
                var sql = $@"SELECT TOP 1 Id FROM Roles
                     WHERE Id = @Id";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;

                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        // ReadAsync returns true when the single row exists and false on an empty
                        // result, so the Id value itself is never read.
                        return await reader.ReadAsync(cancellationToken);
                    }
                }
            }       
        }

        public async Task<bool> ExistsByNameAsync(string name,
            CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // The server compares Name, so case and accent sensitivity follow the column's
                // collation rather than anything in this code.
                var sql = $@"SELECT TOP 1 Id FROM Roles
                     WHERE Name = @Name";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;

                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        return await reader.ReadAsync(cancellationToken);
                    }
                }
            }
        }

        public async Task CreateAsync(Role role,
            CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // The insert is positional with no column list, so the table's columns must be Id,
                // Name, Description in that order; any constraint violation the server raises
                // surfaces as a SqlException from ExecuteNonQueryAsync.
                var sql = $@"INSERT INTO Roles
                     VALUES(@Id, @Name, @Description)";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = role.Id;
                    command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = role.Name;
                    // The cast to object gives both sides of ?? a common type; a null Description
                    // becomes DBNull so SQL NULL is sent, whereas a plain null Value would leave
                    // the parameter without a value.
                    command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = (object?)role.Description ?? DBNull.Value;

                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        public async Task<Role?> ReadAsync(Guid id,
            CancellationToken cancellationToken)
        {          
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // SELECT * hands every column to ReadRole, so the table's columns must match what
                // ReadRole reads.
                var sql = $@"SELECT * FROM Roles
                     WHERE Id = @Id";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;

                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        // No matching row yields null instead of an exception; if several rows
                        // matched, only the first would be mapped.
                        if (!await reader.ReadAsync(cancellationToken))
                        {
                            return null;
                        }

                        return reader.ReadRole();
                    }
                }
            }
        }

        public async Task<List<Role>> ReadAllAsync(CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var sql = $@"SELECT * FROM Roles";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    // The list starts empty, so an empty table returns an empty list, never null.
                    var result = new List<Role>();

                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        while (await reader.ReadAsync(cancellationToken))
                        {
                            result.Add(reader.ReadRole());
                        }

                        return result;
                    }
                }
            }
        }

        public async Task<List<Role>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // The filter is wrapped in wildcards server-side: Filter "adm" becomes LIKE
                // '%adm%' and matches "Admin" or "SysAdmins", an empty Filter matches every
                // non-null Name, and any % or _ inside Filter acts as a wildcard too.
                var sql = $@"SELECT * FROM Roles
                     WHERE Name LIKE '%' + @Name + '%'";

                // An empty Ids collection adds no Id restriction; otherwise each Guid is written
                // in "D" format and quoted, so two Ids give AND (Id IN ('<guid-1>', '<guid-2>'))
                // alongside the name filter.
                if (options.Ids.Count > 0)
                {
                    sql += $" AND ({nameof(Role.Id)} IN ({string.Join(", ", options.Ids.Select(item => "'" + item.ToString("D") + "'"))}))";
                }

                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = options.Filter;

                    var result = new List<Role>();

                    using (var reader = await command.ExecuteReaderAsync(cancellationToken))
                    {
                        while (await reader.ReadAsync(cancellationToken))
                        {
                            result.Add(reader.ReadRole());
                        }

                        return result;
                    }

                }
            }
        }

        public async Task UpdateAsync(Role role,
            CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                // Name and Description are both overwritten, so a null Description clears the
                // stored one.
                var sql = $@"UPDATE Roles
                     SET Name = @Name,
                         Description = @Description
                     WHERE Id = @Id";
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = role.Id;
                    command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = role.Name;
                    command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = (object?)role.Description ?? DBNull.Value;

                    // The affected-row count is discarded, so updating an Id that does not exist
                    // completes without error.
                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }

        public async Task DeleteAsync(Guid id,
            CancellationToken cancellationToken)
        {
            using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
            {
                var sql = $@"DELETE FROM Roles
                     WHERE Id = @Id";

                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sql, dbConnection))
                {
                    command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;

                    // Deleting a missing Id affects zero rows and returns normally.
                    await command.ExecuteNonQueryAsync(cancellationToken);
                }
            }
        }
    }
}
