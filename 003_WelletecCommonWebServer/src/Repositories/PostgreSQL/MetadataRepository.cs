/*
 * Stores and reads name/value text pairs in the Metadata table. Each method opens its own
 * connection through the shared Repository, runs one parameterized statement, and disposes the
 * command and connection when done, so calls need no set order. Name lookups use ~~*, PostgreSQL's
 * case-insensitive LIKE, so '%' and '_' in a name act as wildcards. The INSERT statements store
 * the name exactly as given.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using System.Threading;


namespace Welletec.Common.Web.Repositories.PostgreSQL
{
  internal class MetadataRepository : IMetadataRepository
  {
    private readonly Repository _Repository;


    public MetadataRepository(Repository repository)
    {
      // A null repository is rejected here, so no method needs to check it before opening a
      // connection.
      _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }


    #region IMetadataRepository members
    public async Task<bool> ExistsAsync(string name, CancellationToken cancellationToken)
    {
      using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
      using (var command = new NpgsqlCommand(
         @"SELECT Name FROM Metadata
                     WHERE Name ~~* @Name
                   LIMIT 1", dbConnection))
      {
        command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = name;

        using (var reader = await command.ExecuteReaderAsync(cancellationToken))
          return await reader.ReadAsync(cancellationToken);
      }
    }


    public async Task CreateAsync(string name, string value, CancellationToken cancellationToken)
    {
      using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
      using (var command = new NpgsqlCommand(
         @"INSERT INTO Metadata 
                     VALUES(@Name, @Value)", dbConnection))
      {
        command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = name;
        command.Parameters.Add("@Value", NpgsqlDbType.Text).Value = value;

        await command.ExecuteNonQueryAsync(cancellationToken);

        return;
      }
    }


    public async Task<string> ReadAsync(string name, CancellationToken cancellationToken)
    {
      using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
      using (var command = new NpgsqlCommand(
         @"SELECT * FROM Metadata
                     WHERE Name ~~* @Name", dbConnection))
      {
        command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = name;

        using (var reader = await command.ExecuteReaderAsync(cancellationToken))
        {
          // Returns null when nothing matches. Otherwise it returns column 1, the Value, of the
          // first row read; when a pattern or a case difference matches several rows, that row can
          // be any one of them.
          if (!await reader.ReadAsync(cancellationToken))
            return null;
          else
            return reader.GetString(1);
        }
      }
    }


    public async Task UpdateAsync(string name, string value, CancellationToken cancellationToken)
    {
      using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
      using (var command = new NpgsqlCommand(
         @"UPDATE Metadata
                     SET Value = @Value
                     WHERE Name ~~* @Name", dbConnection))
      {
        command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = name;
        command.Parameters.Add("@Value", NpgsqlDbType.Text).Value = value;

        // Every row whose name matches is updated. No match changes nothing and raises no error.
        await command.ExecuteNonQueryAsync(cancellationToken);

        return;
      }
    }


    public async Task DeleteAsync(string name, CancellationToken cancellationToken)
    {
      using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
      using (var command = new NpgsqlCommand(
         @"DELETE FROM Metadata
                     WHERE Name ~~* @Name", dbConnection))
      {
        command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = name;

        // Like UpdateAsync, this removes every matching row and does nothing when none match.
        await command.ExecuteNonQueryAsync(cancellationToken);
      }
    }


    public async Task CreateOrUpdateAsync(string name, string value, CancellationToken cancellationToken)
    {
      using (var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken))
      using (var command = new NpgsqlCommand(
         @"INSERT INTO Metadata VALUES(@Name, @Value)
                   ON CONFLICT (Name)
                     DO UPDATE SET Value = @Value", dbConnection))
      {
        command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = name;
        command.Parameters.Add("@Value", NpgsqlDbType.Text).Value = value;

        await command.ExecuteNonQueryAsync(cancellationToken);
      }
    }
    #endregion
  }
}
