/*
 * Creates, reads, searches, updates and deletes rows of a PostgreSQL table of posts through
 * Npgsql, plus several existence checks. Each public method opens its own connection from the
 * shared Repository, builds one SQL statement and binds typed parameters before executing it.
 * Using declarations dispose the command, reader and connection when the method ends. Existence
 * checks read at most one row and report whether any came back. Row-returning methods map each
 * current reader row with ReadPost, and no call order is needed beyond constructing with a
 * non-null repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Common.Web.Repositories.PostgreSQL
{
  /// <summary>
  /// Репозиторий должностей на PostgreSQL.
  /// </summary>
  internal class PostsRepository : IPostsRepository
  {
    #region Вспомогательные методы

    #region Чтение

    #region ExistsAsync

    /// <summary>
    /// True when a post with this Id exists. LIMIT 1 stops after the first match, and the answer is
    /// simply whether ReadAsync found a row.
    /// </summary>
    public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
    {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      #region SQL

      var sql =
        $@"SELECT {DataColumns.Posts.Id} FROM {DataTables.Posts}
                     WHERE {DataColumns.Posts.Id} = {DataParameters.Posts.Id}
                   LIMIT 1";

      #endregion

      using var command = new NpgsqlCommand(sql, dbConnection);

      command.Parameters.Add(DataParameters.Posts.Id, NpgsqlDbType.Uuid).Value = id;

      using var reader = await command.ExecuteReaderAsync(cancellationToken);

      return await reader.ReadAsync(cancellationToken);
    }

    #endregion

    #region ExistsByIdAndOrgUnitIdAsync

    /// <summary>
    /// Same check, but the post must also belong to the given org unit. A post that exists under
    /// another org unit yields false.
    /// </summary>
    public async Task<bool> ExistsByIdAndOrgUnitIdAsync(Guid id, Guid orgUnitId, CancellationToken cancellationToken)
    {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      #region SQL

      var sql =
        $@"SELECT {DataColumns.Posts.Id} FROM {DataTables.Posts}
                     WHERE {DataColumns.Posts.Id} = {DataParameters.Posts.Id} AND {DataColumns.Posts.OrgUnitId} = {DataParameters.Posts.OrgUnitId}
                   LIMIT 1";

      #endregion

      using var command = new NpgsqlCommand(sql, dbConnection);

      command.Parameters.Add(DataParameters.Posts.Id, NpgsqlDbType.Uuid).Value = id;
      command.Parameters.Add(DataParameters.Posts.OrgUnitId, NpgsqlDbType.Uuid).Value = orgUnitId;

      using var reader = await command.ExecuteReaderAsync(cancellationToken);

      return await reader.ReadAsync(cancellationToken);
    }

    #endregion

    #region ExistsByNameAndOrgUnitIdAsync

    public async Task<bool> ExistsByNameAndOrgUnitIdAsync(string name, Guid orgUnitId, CancellationToken cancellationToken)
    {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      #region SQL

      // ~~* is PostgreSQL's ILIKE operator, so the name is matched case-insensitively as a
      // pattern. For example, "head" matches "HEAD", and % or _ inside name act as wildcards
      // rather than literal characters.
      var sql =
        $@"SELECT {DataColumns.Posts.Id} FROM {DataTables.Posts}
                     WHERE {DataColumns.Posts.Name} ~~* {DataParameters.Posts.Name} AND {DataColumns.Posts.OrgUnitId} = {DataParameters.Posts.OrgUnitId}
                   LIMIT 1";

      #endregion

      using var command = new NpgsqlCommand(sql, dbConnection);

      command.Parameters.Add(DataParameters.Posts.Name, NpgsqlDbType.Text).Value = name;
      command.Parameters.Add(DataParameters.Posts.OrgUnitId, NpgsqlDbType.Uuid).Value = orgUnitId;

      using var reader = await command.ExecuteReaderAsync(cancellationToken);

      return await reader.ReadAsync(cancellationToken);
    }

    #endregion

    #region ExistsManagerialByOrgUnitIdAsync

    /// <summary>
    /// True when the org unit has at least one post with IsManagerial set; posts of other org units
    /// are ignored.
    /// </summary>
    public async Task<bool> ExistsManagerialByOrgUnitIdAsync(Guid orgUnitId, CancellationToken cancellationToken)
    {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      #region SQL

      var sql =
        $@"SELECT {DataColumns.Posts.Id} FROM {DataTables.Posts}
                     WHERE {DataColumns.Posts.OrgUnitId} = {DataParameters.Posts.OrgUnitId} AND {DataColumns.Posts.IsManagerial} = TRUE
                   LIMIT 1";

      #endregion

      using var command = new NpgsqlCommand(sql, dbConnection);

      command.Parameters.Add(DataParameters.Posts.OrgUnitId, NpgsqlDbType.Uuid).Value = orgUnitId;

      using var reader = await command.ExecuteReaderAsync(cancellationToken);

      return await reader.ReadAsync(cancellationToken);
    }

    #endregion

    #endregion

    #endregion

    #region Поля

    /// <summary>
    /// Supplies a freshly opened connection to every method; it is set once in the constructor and
    /// is not null afterwards.
    /// </summary>
    private readonly Repository _Repository;

    #endregion

    #region Конструкторы

    public PostsRepository(Repository repository)
    {
      // A null repository throws at construction.
      _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    #endregion

    #region Методы

    #region Создание

    public async Task CreateAsync(DataModels.Post post, CancellationToken cancellationToken)
    {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      #region SQL

      // The INSERT lists no columns, so the seven values are placed by position. They must follow
      // the table's column order: Id, OrgUnitId, Name, Description, Code, IsManagerial,
      // CanHaveDeputies.
      var sql =
        $@"INSERT INTO Posts
                     VALUES(@Id, @OrgUnitId,
                            @Name, @Description,
                            @Code, @IsManagerial,
                            @CanHaveDeputies)";

      #endregion

      using var command = new NpgsqlCommand(sql, dbConnection);

      command.Parameters.Add(DataParameters.Posts.Id, NpgsqlDbType.Uuid).Value = post.Id;
      command.Parameters.Add(DataParameters.Posts.OrgUnitId, NpgsqlDbType.Uuid).Value = post.OrgUnitId;
      command.Parameters.Add(DataParameters.Posts.Name, NpgsqlDbType.Text).Value = post.Name;

      // A null Description or Code is sent as DBNull.Value so that the column stores SQL NULL.
      command.Parameters.Add("@Description", NpgsqlDbType.Text).Value = (object?)post.Description ?? DBNull.Value;
      command.Parameters.Add("@Code", NpgsqlDbType.Text).Value = (object?)post.Code ?? DBNull.Value;

      command.Parameters.Add("@IsManagerial", NpgsqlDbType.Boolean).Value = post.IsManagerial;
      command.Parameters.Add("@CanHaveDeputies", NpgsqlDbType.Boolean).Value = post.CanHaveDeputies;

      await command.ExecuteNonQueryAsync(cancellationToken);
    }

    #endregion

    #region Чтение

    public async Task<DataModels.Post?> ReadAsync(Guid id, CancellationToken cancellationToken)
    {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      #region SQL

      var sql =
        $@"SELECT * FROM Posts
                     WHERE Id = @Id";

      #endregion

      using var command = new NpgsqlCommand(sql, dbConnection);

      command.Parameters.Add(DataParameters.Posts.Id, NpgsqlDbType.Uuid).Value = id;

      using var reader = await command.ExecuteReaderAsync(cancellationToken);

      // No matching row gives null; otherwise ReadPost maps the current row of the reader into a
      // Post.
      return await reader.ReadAsync(cancellationToken) ? reader.ReadPost() : null;
    }

    #endregion

    #region Поиск

    public async Task<List<DataModels.Post>> ReadAllAsync(CancellationToken cancellationToken)
    {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      #region SQL

      // There is no WHERE or ORDER BY, so every post comes back in whatever order the server
      // returns, and an empty table gives an empty list.
      var sql =
        $@"SELECT * FROM Posts";

      #endregion

      using var command = new NpgsqlCommand(sql, dbConnection);

      var result = new List<DataModels.Post>();

      using var reader = await command.ExecuteReaderAsync(cancellationToken);

      while (await reader.ReadAsync(cancellationToken))
        result.Add(reader.ReadPost());

      return result;
    }

    public async Task<List<DataModels.Post>> SearchAllAsync(DataModels.SearchOptions options, CancellationToken cancellationToken)
    {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      #region SQL

      // Case-insensitive substring match: a Filter of "dir" keeps "Director" and "Sub-director".
      // An empty Filter becomes '%%' and keeps every row with a non-null Name.
      var sql =
        $@"SELECT * FROM Posts
                     WHERE Name ILIKE '%' || @Name || '%'";
      
      // When Ids are present, the query is narrowed further by an IN list of Guid literals in the
      // hyphenated D format. For example, two ids give AND (Id IN ('…', '…')). An empty Ids list
      // leaves only the name filter.
      if (options.Ids.Count > 0)
        sql += $" AND ({DataColumns.Posts.Id} IN ({string.Join(", ", options.Ids.Select(item => $"'{item.ToString("D")}'"))}))";

      #endregion

      using var command = new NpgsqlCommand(sql, dbConnection);

      // Only the filter text is bound as a parameter; the ids are already part of the SQL text.
      command.Parameters.Add(DataParameters.Posts.Name, NpgsqlDbType.Text).Value = options.Filter;

      var result = new List<DataModels.Post>();

      using var reader = await command.ExecuteReaderAsync(cancellationToken);

      while (await reader.ReadAsync(cancellationToken))
        result.Add(reader.ReadPost());

      return result;
    }

    #endregion

    #region Обновление

    public async Task UpdateAsync(DataModels.Post post, CancellationToken cancellationToken)
    {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      #region SQL

      // Every editable column is overwritten from the model, and Description and Code become NULL
      // when they are null. Callers must therefore pass a fully populated Post.
      var sql =
        $@"UPDATE Posts
                     SET OrgUnitId = @OrgUnitId,
                         Name = @Name,
                         Description = @Description,
                         Code = @Code,
                         IsManagerial = @IsManagerial,
                         CanHaveDeputies = @CanHaveDeputies
                     WHERE Id = @Id";

      #endregion

      using var command = new NpgsqlCommand(sql, dbConnection);

      command.Parameters.Add(DataParameters.Posts.Id, NpgsqlDbType.Uuid).Value = post.Id;
      command.Parameters.Add(DataParameters.Posts.OrgUnitId, NpgsqlDbType.Uuid).Value = post.OrgUnitId;
      command.Parameters.Add(DataParameters.Posts.Name, NpgsqlDbType.Text).Value = post.Name;
      
      command.Parameters.Add("@Description", NpgsqlDbType.Text).Value = (object?)post.Description ?? DBNull.Value;
      command.Parameters.Add("@Code", NpgsqlDbType.Text).Value = (object?)post.Code ?? DBNull.Value;

      command.Parameters.Add("@IsManagerial", NpgsqlDbType.Boolean).Value = post.IsManagerial;
      command.Parameters.Add("@CanHaveDeputies", NpgsqlDbType.Boolean).Value = post.CanHaveDeputies;

      // The affected-row count is discarded, so an Id with no row completes without error and
      // changes nothing.
      await command.ExecuteNonQueryAsync(cancellationToken);
    }

    #endregion

    #region Удаление

    public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
    {
      using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

      #region SQL

      var sql =
        $@"DELETE FROM Posts
                     WHERE Id = @Id";

      #endregion

      using var command = new NpgsqlCommand(sql, dbConnection);

      command.Parameters.Add(DataParameters.Posts.Id, NpgsqlDbType.Uuid).Value = id;

      // Deleting a missing Id likewise completes silently, since the row count is not checked.
      await command.ExecuteNonQueryAsync(cancellationToken);
    }

    #endregion

    #endregion
  }
}
