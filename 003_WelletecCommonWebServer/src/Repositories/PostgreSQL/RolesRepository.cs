/*
 * Stores and queries role rows in a PostgreSQL Roles table through Npgsql, implementing
 * IRolesRepository. Each method opens its own connection from the shared Repository, runs one
 * parameterized command, and disposes the connection, command and reader on return, so calls share
 * no state and need no order. Reads turn rows into Role objects with ReadRole. Writes discard the
 * affected-row count, so updating or deleting a missing Id is not reported.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Common.Web.Server.Repositories.PostgreSQL;

class RolesRepository : IRolesRepository
{
   /// <summary>
   /// Connection source only; every method opens a fresh connection through it rather than keeping
   /// one on this instance.
   /// </summary>
   private readonly Repository _Repository;

   public RolesRepository(Repository repository)
   {
      _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
   }


   /// <summary>
   /// True when a row with this Id exists; LIMIT 1 stops at the first match, and ReadAsync reports
   /// whether any row came back.
   /// </summary>
   public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"SELECT Id FROM Roles
                     WHERE Id = @Id
                   LIMIT 1";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;

      using var reader = await command.ExecuteReaderAsync(cancellationToken);
      return await reader.ReadAsync(cancellationToken);
   }

   /// <summary>
   /// ~~* is PostgreSQL's case-insensitive LIKE, so "Admin" finds a stored "admin", and % or _
   /// inside the given name act as pattern characters.
   /// </summary>
   public async Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"SELECT Id FROM Roles
                     WHERE Name ~~* @Name
                   LIMIT 1";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = name;

      using var reader = await command.ExecuteReaderAsync(cancellationToken);
      return await reader.ReadAsync(cancellationToken);
   }

   /// <summary>
   /// Values are positional, so the table's columns must be Id, Name, Description in that order; a
   /// null Description is sent as DBNull and stored as SQL NULL.
   /// </summary>
   public async Task CreateAsync(Role role, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"INSERT INTO Roles 
                     VALUES(@Id, @Name, @Description)";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = role.Id;
      command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = role.Name;
      command.Parameters.Add("@Description", NpgsqlDbType.Text).Value = role.Description ?? (object)DBNull.Value;
      await command.ExecuteNonQueryAsync(cancellationToken);
   }

   /// <summary>
   /// Returns null when no row has this Id, otherwise the first row read, converted by ReadRole.
   /// </summary>
   public async Task<Role?> ReadAsync(Guid id, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"SELECT * FROM Roles
                     WHERE Id = @Id";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;

      using var reader = await command.ExecuteReaderAsync(cancellationToken);
      if (!await reader.ReadAsync(cancellationToken))
         return null;

      return reader.ReadRole();
   }

   /// <summary>
   /// No ORDER BY, so list order is whatever the database returns; an empty table gives an empty
   /// list.
   /// </summary>
   public async Task<List<Role>> ReadAllAsync(CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"SELECT * FROM Roles";
      using var command = new NpgsqlCommand(commandText, dbConnection);

      List<Role> result = new();
      using var reader = await command.ExecuteReaderAsync(cancellationToken);
      while (await reader.ReadAsync(cancellationToken))
      {
         result.Add(reader.ReadRole());
      }
      return result;
   }

   /// <summary>
   /// Filter is wrapped in % for a case-insensitive substring match, e.g. "adm" matches
   /// "Administrator". A non-empty Ids list adds an AND clause limiting rows to those Ids, sent as
   /// one uuid array; an empty list adds no clause and so means no Id restriction, not no results.
   /// </summary>
   public async Task<List<Role>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"SELECT * FROM Roles
                     WHERE Name ILIKE '%' || @Name || '%'";
      if (options.Ids.Count > 0)
         commandText += $" AND ({nameof(Role.Id)} = ANY(@Ids))";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = options.Filter;
      // Uses the same Ids.Count test as the clause above, so @Ids is added exactly when the SQL
      // refers to it.
      if (options.Ids.Count > 0)
         command.Parameters.Add("@Ids", NpgsqlDbType.Array | NpgsqlDbType.Uuid).Value = options.Ids.ToArray();

      List<Role> result = new();
      using var reader = await command.ExecuteReaderAsync(cancellationToken);
      while (await reader.ReadAsync(cancellationToken))
      {
         result.Add(reader.ReadRole());
      }
      return result;
   }

   /// <summary>
   /// Overwrites Name and Description of the row with role.Id, with a null Description stored as
   /// SQL NULL; if no row has that Id nothing changes.
   /// </summary>
   public async Task UpdateAsync(Role role, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"UPDATE Roles
                     SET Name = @Name,
                         Description = @Description 
                     WHERE Id = @Id";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = role.Id;
      command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = role.Name;
      command.Parameters.Add("@Description", NpgsqlDbType.Text).Value = role.Description ?? (object)DBNull.Value;
      await command.ExecuteNonQueryAsync(cancellationToken);
   }

   /// <summary>
   /// Removes the row with this Id if present; a missing Id is not an error.
   /// </summary>
   public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
   {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      string commandText =
         @"DELETE FROM Roles
                     WHERE Id = @Id";
      using var command = new NpgsqlCommand(commandText, dbConnection);
      command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
      await command.ExecuteNonQueryAsync(cancellationToken);
   }
}
