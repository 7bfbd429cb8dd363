/*
 * Maps role records between Role objects and a PostgreSQL table through Npgsql. It covers
 * existence checks, create, single and list reads, substring search, update and delete. Every
 * method opens its own connection from the shared Repository, builds one parameterized command,
 * runs it, and disposes command, reader and connection when it returns, so calls are independent
 * and need no set order. Table and column names in the SQL come from nameof, so renaming Role
 * members or Repository.Roles changes the SQL identifiers, which PostgreSQL folds to lower case
 * because they are unquoted. Turning a row into a Role is left to reader.ReadRole.
 */
using Npgsql;

using NpgsqlTypes;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories.PostgreSQL
{
  /// <summary>
  /// Репозиторий работы с ролями
  /// </summary>
  class RolesRepository : IRolesRepository
  {
    /// <summary>
    /// Репозиторий работы СУБД
    /// </summary>
    readonly Repository _Repository;
    //
    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="repository">Репозиторий работы СУБД</param>
    /// <exception cref="ArgumentNullException">repository == null</exception>
    public RolesRepository(Repository repository)
    {
      // The Repository is the only state kept, and it serves solely as the source of open
      // connections, so a null one is rejected here rather than at the first query.
      _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }
    //
    /// <summary>
    /// Существует ли указанная роль
    /// </summary>
    /// <param name="id">ID роли</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Существует ли роль</returns>
    public async Task<bool> ExistsAsync(Guid id,
      CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // The text can be const because every interpolated part is a nameof constant. LIMIT 1 stops
      // at the first match, since only whether a row comes back matters, not its value.
      const string commandText =
        $@"SELECT {nameof(Role.Id)} FROM {nameof(Repository.Roles)}
                     WHERE {nameof(Role.Id)} = @{nameof(Role.Id)}
                   LIMIT 1";
      using NpgsqlCommand command = new(commandText, dbConnection);
      // The id is bound as a typed uuid parameter, so its value never becomes part of the SQL
      // text.
      command.Parameters.Add($"@{nameof(Role.Id)}", NpgsqlDbType.Uuid).Value = id;
      
      using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
      
      // ReadAsync returns true exactly when the query produced a row, and that is the existence
      // answer.
      return await reader.ReadAsync(cancellationToken);
    }
    //
    /// <summary>
    /// Существует ли указанная роль
    /// </summary>
    /// <param name="name">Наименование роли</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Существует ли роль</returns>
    public async Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // ~~* is the PostgreSQL operator form of ILIKE, so the match ignores case: "admin" finds
      // "Admin". Any % or _ inside the given name acts as a wildcard rather than a literal
      // character.
      const string commandText =
        $@"SELECT {nameof(Role.Id)} FROM {nameof(Repository.Roles)}
                     WHERE {nameof(Role.Name)} ~~* @{nameof(Role.Name)}
                   LIMIT 1";
      using NpgsqlCommand command = new(commandText, dbConnection);
      command.Parameters.Add($"@{nameof(Role.Name)}", NpgsqlDbType.Text).Value = name;
      
      using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
      
      return await reader.ReadAsync(cancellationToken);
    }
    //
    /// <summary>
    /// Создать роль
    /// </summary>
    /// <param name="role">Роль</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Задача ожидания завершения операции</returns>
    public async Task CreateAsync(Role role,
      CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // VALUES has no column list, so the parameters are matched by position and must follow the
      // table's column order: Id, Name, Description.
      string commandText =
        $@"INSERT INTO {nameof(Repository.Roles)}
                     VALUES(@{nameof(Role.Id)}, @{nameof(Role.Name)}, @{nameof(Role.Description)})";
      using NpgsqlCommand command = new(commandText, dbConnection);
      command.Parameters.Add($"@{nameof(Role.Id)}", NpgsqlDbType.Uuid).Value = role.Id;
      command.Parameters.Add($"@{nameof(Role.Name)}", NpgsqlDbType.Text).Value = role.Name;
      // ADO.NET represents SQL NULL with DBNull.Value, so a null description is written as NULL.
      command.Parameters.Add($"@{nameof(Role.Description)}", NpgsqlDbType.Text).Value = role.Description == null
        ? DBNull.Value
        : role.Description;
      
      // The affected-row count is discarded, and database errors such as constraint violations
      // surface as exceptions from this await.
      await command.ExecuteNonQueryAsync(cancellationToken);
    }
    //
    /// <summary>
    /// Получить информацию о роли
    /// </summary>
    /// <param name="id">ID роли</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Роль</returns>
    public async Task<Role?> ReadAsync(Guid id,
      CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // SELECT * hands every column to ReadRole, so the table's column layout must match what
      // ReadRole reads.
      const string commandText =
        $@"SELECT * FROM {nameof(Repository.Roles)}
                     WHERE {nameof(Role.Id)} = @{nameof(Role.Id)}";
      using NpgsqlCommand command = new(commandText, dbConnection);
      command.Parameters.Add($"@{nameof(Role.Id)}", NpgsqlDbType.Uuid).Value = id;
      
      using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
      
      // Only the first row is read, and an empty result gives null, so an unknown id returns null
      // instead of throwing.
      return !await reader.ReadAsync(cancellationToken)
        ? null
        : reader.ReadRole();
    }
    //
    /// <summary>
    /// Получить список ролей
    /// </summary>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Список ролей</returns>
    public async Task<List<Role>> ReadAllAsync(
      CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      const string commandText =
        $@"SELECT * FROM {nameof(Repository.Roles)}";
      using NpgsqlCommand command = new(commandText, dbConnection);
      
      List<Role> result = new();
      
      using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
      // Without ORDER BY the rows arrive in whatever order PostgreSQL chooses, and an empty table
      // yields an empty list, never null.
      while (await reader.ReadAsync(cancellationToken))
        result.Add(reader.ReadRole());
      
      return result;
    }
    /// <summary>
    /// Получить список ролей по параметрам поиска
    /// </summary>
    /// <param name="options">Параметры пооиска</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Список ролей</returns>
    public async Task<List<Role>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // The filter is wrapped in % on both sides so it matches anywhere in the name, ignoring
      // case: filter "adm" matches "Admin" and "SysAdmin", and an empty filter matches every
      // non-null name.
      string commandText =
        $@"SELECT * FROM {nameof(Repository.Roles)}
                     WHERE {nameof(Role.Name)} ILIKE '%' || @{nameof(Role.Name)} || '%'";
      // The id restriction is added only for a non-empty list, so with no ids the search is by
      // name alone. Ids must not be null, because Count is read here.
      if (options.Ids.Count > 0)
        commandText +=
          $" AND ({nameof(Role.Id)} = ANY(@Ids))";
      
      using NpgsqlCommand command = new(commandText, dbConnection);
      command.Parameters.Add($"@{nameof(Role.Name)}", NpgsqlDbType.Text).Value = options.Filter;
      // This test must stay the same as the one above, since the @Ids placeholder and its
      // parameter are added together. = ANY compares against a uuid[] array, so the ids are sent
      // as a single array parameter built by ToArray.
      if (options.Ids.Count > 0)
        command.Parameters.Add("@Ids", NpgsqlDbType.Array | NpgsqlDbType.Uuid).Value = options.Ids.ToArray();

      List<Role> result = new();
      using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
      while (await reader.ReadAsync(cancellationToken))
        result.Add(reader.ReadRole());

      return result;
    }
    //
    /// <summary>
    /// Изменить роль
    /// </summary>
    /// <param name="role">Роль</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Задача ожидания завершения операции</returns>
    public async Task UpdateAsync(Role role, CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // Both Name and Description are overwritten, so a null Description clears the stored one. An
      // id with no matching row updates nothing and raises no error, because the affected-row
      // count is ignored.
      string commandText =
        $@"UPDATE {nameof(Repository.Roles)}
                     SET {nameof(Role.Name)} = @{nameof(Role.Name)},
                         {nameof(Role.Description)} = @{nameof(Role.Description)}
                     WHERE {nameof(Role.Id)} = @{nameof(Role.Id)}";
      using NpgsqlCommand command = new(commandText, dbConnection);
      command.Parameters.Add($"@{nameof(Role.Id)}", NpgsqlDbType.Uuid).Value = role.Id;
      command.Parameters.Add($"@{nameof(Role.Name)}", NpgsqlDbType.Text).Value = role.Name;
      // Same NULL handling as in CreateAsync: a null Description is sent as DBNull.Value.
      command.Parameters.Add($"@{nameof(Role.Description)}", NpgsqlDbType.Text).Value = role.Description == null
        ? DBNull.Value
        : role.Description;
      
      await command.ExecuteNonQueryAsync(cancellationToken);
    }
    //
    /// <summary>
    /// Удалить роль
    /// </summary>
    /// <param name="id">ID роли</param>
    /// <param name="cancellationToken">CancellationToken отмены</param>
    /// <returns>Задача ожидания завершения операции</returns>
    public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
    {
      using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
      
      // Deleting an unknown id affects zero rows and completes without error.
      const string commandText = $@"DELETE FROM {nameof(Repository.Roles)}
                     WHERE {nameof(Role.Id)} = @{nameof(Role.Id)}";
      using NpgsqlCommand command = new(commandText, dbConnection);
      command.Parameters.Add($"@{nameof(Role.Id)}", NpgsqlDbType.Uuid).Value = id;

      await command.ExecuteNonQueryAsync(cancellationToken);
    }
  }
}
