/*
 * Stores and reads name/value string pairs in a SQL Server table named Metadata. Each method opens
 * its own connection through the injected Repository, runs one parameterized command, and disposes
 * the connection, command and any reader when it returns. Calls therefore share no state beyond
 * that Repository and need no order, except that callers of CreateAsync are expected to check
 * ExistsAsync first. CreateOrUpdateAsync combines the update and insert paths in a single batch.
 */
using System.Collections.Immutable;
using System.Data;
using Microsoft.Data.SqlClient;

namespace Welletec.Common.Web.Repositories.MsSQL;

internal class MetadataRepository : IMetadataRepository
{
    private readonly Repository _Repository;

    public MetadataRepository(Repository repository)
    {
        // A null Repository fails here, at construction, rather than on the first query.
        _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    public async Task<bool> ExistsAsync(string name, CancellationToken cancellationToken)
    {
        using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
        // TOP 1 stops at the first match, so the result only says whether at least one row has
        // this Name.
        string sql = @"SELECT TOP 1 Name FROM Metadata
                     WHERE Name = @Name";
        using var command = new SqlCommand(sql, dbConnection);
        _ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
        using SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
        return await reader.ReadAsync(cancellationToken);
    }

    public async Task CreateAsync(string name, string value, CancellationToken cancellationToken)
    {
        ///  <remarks>
        ///   Метод не ожидается не существующий объект, важно до вызова этого метода разобраться с сущетвованием обекта
        /// </remarks>
        using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
        // With no column list, the values fill the table's columns in their declared order, so
        // Name and Value must be its first two columns.
        string sql = @"INSERT INTO Metadata 
                     VALUES(@Name, @Value)";

        using var command = new SqlCommand(sql, dbConnection);
        _ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
        _ = command.Parameters.Add("@Value", SqlDbType.NVarChar).Value = value;

        _ = await command.ExecuteNonQueryAsync(cancellationToken);
    }

    public async Task<string?> ReadAsync(string name, CancellationToken cancellationToken)
    {
        using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
        // SELECT * makes the column index below depend on the table's column order: index 1 is the
        // second column, expected to be Value.
        string sql = @"SELECT * FROM Metadata
                     WHERE Name = @Name";
        using var command = new SqlCommand(sql, dbConnection);
        _ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
        using SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
        if (!await reader.ReadAsync(cancellationToken))
        {
            // Null here means only that no row matched the name.
            return null;
        }
        return reader.GetString(1);
    }

    public async Task UpdateAsync(string name, string value, CancellationToken cancellationToken)
    {
        using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
        // A missing name matches no rows and changes nothing; the affected-row count is discarded,
        // so the caller gets no signal.
        string sql = @"UPDATE Metadata
                     SET Value = @Value
                     WHERE Name = @Name";

        using var command = new SqlCommand(sql, dbConnection);
        _ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
        _ = command.Parameters.Add("@Value", SqlDbType.NVarChar).Value = value;

        _ = await command.ExecuteNonQueryAsync(cancellationToken);
    }

    public async Task DeleteAsync(string name, CancellationToken cancellationToken)
    {
        using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
        // Deleting a name that is not present is a silent no-op.
        string sql = @"DELETE FROM Metadata
                     WHERE Name = @Name";

        using var command = new SqlCommand(sql, dbConnection);
        _ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;

        _ = await command.ExecuteNonQueryAsync(cancellationToken);
    }

    public async Task CreateOrUpdateAsync(string name, string value, CancellationToken cancellationToken)
    {
        using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
        // @@ROWCOUNT holds the number of rows the UPDATE changed. For example, with no row named
        // "A", it is 0, so "A" is inserted; with a row present, it is 1 and no insert runs.
        string sql = @"UPDATE Metadata SET Value = @Value WHERE Name = @Name
                   IF @@ROWCOUNT=0
                      INSERT INTO Metadata VALUES(@Name, @Value);";
        using var command = new SqlCommand(sql, dbConnection);
        _ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
        _ = command.Parameters.Add("@Value", SqlDbType.NVarChar).Value = value;
        _ = await command.ExecuteNonQueryAsync(cancellationToken);
    }
}
