/*
 * Reads and writes rows of the Posts table in SQL Server for the IPostsRepository contract. Every
 * method follows the same pattern: it asks the shared Repository for an already opened connection,
 * builds one parameterised command, executes it, and disposes the reader, command and connection
 * in reverse order through nested using blocks. No state is kept between calls other than the
 * injected Repository, so methods may be called in any order. Row-to-Post mapping is delegated to
 * the ReadPost reader extension, which is called only after ReadAsync has positioned the reader on
 * a row.
 */
namespace Welletec.Common.Web.Server.Repositories.MsSQL;

using System.Data;

using Welletec.Common.Web.Server.Repositories.DataModels;

using Microsoft.Data.SqlClient;

internal class PostsRepository : IPostsRepository
{
    #region Methods (IPostsRepository)
    /// <summary>
    /// Reports whether a post with the given Id exists. TOP 1 limits the result to at most one row,
    /// so the first ReadAsync returning true means a match and false means none.
    /// </summary>
    public async Task<bool>
        ExistsAsync(Guid id, CancellationToken cancellationToken)
    {
        // The connection comes back open from the Repository, but this method owns it from here
        // on; the using block below closes it even when the query throws or is cancelled.
        SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        using (dbConnection)
        {
            string cmdText = @"SELECT TOP 1 Id FROM Posts
                     WHERE Id = @Id";

            SqlCommand command = new(cmdText, dbConnection);
            using (command)
            {
                command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;

                SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
                using (reader)
                {
                    bool success = await reader.ReadAsync(cancellationToken);
                    return success;
                }
            }
        }
    }

    /// <summary>
    /// Checks that the post exists and also belongs to the given org unit, so a post found under a
    /// different OrgUnitId yields false, not true.
    /// </summary>
    public async Task<bool>
        ExistsByIdAndOrgUnitIdAsync(Guid id, Guid orgUnitId, CancellationToken cancellationToken)
    {
        SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        using (dbConnection)
        {
            string cmdText = @"SELECT TOP 1 Id FROM Posts
                     WHERE Id = @Id AND OrgUnitId = @OrgUnitId";

            SqlCommand command = new(cmdText, dbConnection);
            using (command)
            {
                command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
                command.Parameters.Add("@OrgUnitId", SqlDbType.UniqueIdentifier).Value = orgUnitId;

                SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
                using (reader)
                {
                    bool success = await reader.ReadAsync(cancellationToken);
                    return success;
                }
            }
        }
    }

    /// <summary>
    /// Checks whether the org unit already has a post with this name. How Name equality treats case
    /// and trailing spaces is decided by the column's collation, not by this code.
    /// </summary>
    public async Task<bool>
        ExistsByNameAndOrgUnitIdAsync(string name, Guid orgUnitId, CancellationToken cancellationToken)
    {
        SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        using (dbConnection)
        {
            string cmdText = @"SELECT TOP 1 Id FROM Posts
                     WHERE Name = @Name AND OrgUnitId = @OrgUnitId";

            SqlCommand command = new(cmdText, dbConnection);
            using (command)
            {
                command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
                command.Parameters.Add("@OrgUnitId", SqlDbType.UniqueIdentifier).Value = orgUnitId;

                SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
                using (reader)
                {
                    bool success = await reader.ReadAsync(cancellationToken);
                    return success;
                }
            }
        }
    }

    /// <summary>
    /// Returns true when at least one post in the org unit has IsManagerial set; the literal 1
    /// matches a bit column holding true.
    /// </summary>
    public async Task<bool>
        ExistsManagerialByOrgUnitIdAsync(Guid orgUnitId, CancellationToken cancellationToken)
    {
        SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        using (dbConnection)
        {
            string cmdText = @"SELECT TOP 1 Id FROM Posts
                     WHERE OrgUnitId = @OrgUnitId AND IsManagerial = 1";

            SqlCommand command = new(cmdText, dbConnection);
            using (command)
            {
                command.Parameters.Add("@OrgUnitId", SqlDbType.UniqueIdentifier).Value = orgUnitId;

                SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
                using (reader)
                {
                    bool success = await reader.ReadAsync(cancellationToken);
                    return success;
                }
            }
        }
    }

    /// <summary>
    /// Inserts a new row without a column list, so the seven values must stay in the same order as
    /// the columns of the Posts table; adding or reordering table columns requires changing this
    /// statement.
    /// </summary>
    public async Task
        CreateAsync(Post post, CancellationToken cancellationToken)
    {
        SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        using (dbConnection)
        {
            string cmdText = @"INSERT INTO Posts 
                     VALUES(@Id, @OrgUnitId,
                            @Name, @Description,
                            @Code, @IsManagerial,
                            @CanHaveDeputies)";

            SqlCommand command = new(cmdText, dbConnection);
            using (command)
            {
                command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = post.Id;
                command.Parameters.Add("@OrgUnitId", SqlDbType.UniqueIdentifier).Value = post.OrgUnitId;
                command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = post.Name;
                // A null Description or Code becomes DBNull.Value because SqlClient needs DBNull
                // to send SQL NULL; the object cast lets the ?? operator mix string and DBNull.
                command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = (object?)post.Description ?? DBNull.Value;
                command.Parameters.Add("@Code", SqlDbType.NVarChar).Value = (object?)post.Code ?? DBNull.Value;
                command.Parameters.Add("@IsManagerial", SqlDbType.Bit).Value = post.IsManagerial;
                command.Parameters.Add("@CanHaveDeputies", SqlDbType.Bit).Value = post.CanHaveDeputies;

                // Any failure of the insert, such as a constraint violation, is raised from this
                // call as a SqlException and propagates to the caller.
                await command.ExecuteNonQueryAsync(cancellationToken);
            }
        }
    }

    /// <summary>
    /// Returns the post with the given Id, or null when no row matches, so callers must handle the
    /// null result.
    /// </summary>
    public async Task<Post?>
        ReadAsync(Guid id, CancellationToken cancellationToken)
    {
        SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        using (dbConnection)
        {
            string cmdText = @"SELECT * FROM Posts
                     WHERE Id = @Id";

            SqlCommand command = new(cmdText, dbConnection);
            using (command)
            {
                command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;

                SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
                using (reader)
                {
                    // ReadPost may only run when the reader is on a row; returning early here is
                    // what guards it.
                    if (!await reader.ReadAsync(cancellationToken))
                        return null;

                    Post post = reader.ReadPost();
                    return post;
                }
            }
        }
    }

    /// <summary>
    /// Loads every post. An empty table yields an empty list, never null.
    /// </summary>
    public async Task<List<Post>>
        ReadAllAsync(CancellationToken cancellationToken)
    {
        SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        using (dbConnection)
        {
            string cmdText = @"SELECT * FROM Posts";

            SqlCommand command = new(cmdText, dbConnection);
            using (command)
            {
                List<Post> result = [];
                SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
                using (reader)
                {
                    while (await reader.ReadAsync(cancellationToken))
                        result.Add(reader.ReadPost());

                    return result;
                }
            }
        }
    }

    /// <summary>
    /// Finds posts whose Name contains options.Filter, optionally limited to a set of Ids. For
    /// example, Filter "eng" gives the pattern '%eng%', and an empty Filter gives '%%', which
    /// matches every non-null Name.
    /// </summary>
    public async Task<List<Post>>
        SearchAllAsync(SearchOptions options, CancellationToken cancellationToken)
    {
        SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        using (dbConnection)
        {
            string cmdText = @"SELECT * FROM Posts
                     WHERE Name LIKE '%' + @Name + '%'";

            // With two Ids the text gains " AND (Id IN ('<guid1>', '<guid2>'))". The "D" format
            // gives the hyphenated 36-character form, and nameof(Post.Id) becomes "Id", so the
            // property name must match the column name. An empty Ids collection adds nothing, so
            // only the name pattern applies.
            if (options.Ids.Count > 0)
                cmdText += $" AND ({nameof(Post.Id)} IN ({string.Join(", ", options.Ids.Select(item => "'" + item.ToString("D") + "'"))}))";

            SqlCommand command = new(cmdText, dbConnection);
            using (command)
            {
                // A null Filter is sent as SQL NULL, so the concatenated pattern is NULL and
                // the query returns no rows.
                command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = (object?)options.Filter ?? DBNull.Value;

                List<Post> result = [];
                SqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
                using (reader)
                {
                    while (await reader.ReadAsync(cancellationToken))
                        result.Add(reader.ReadPost());

                    return result;
                }
            }
        }
    }

    /// <summary>
    /// Overwrites every column except Id for the row with post.Id. If no row has that Id, zero rows
    /// change and no error is raised, because the affected-row count is ignored.
    /// </summary>
    public async Task
        UpdateAsync(Post post, CancellationToken cancellationToken)
    {
        SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        using (dbConnection)
        {
            string cmdText = @"UPDATE Posts
                     SET OrgUnitId = @OrgUnitId,
                         Name = @Name,
                         Description = @Description,
                         Code = @Code,
                         IsManagerial = @IsManagerial,
                         CanHaveDeputies = @CanHaveDeputies
                     WHERE Id = @Id";

            SqlCommand command = new(cmdText, dbConnection);
            using (command)
            {
                command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = post.Id;
                command.Parameters.Add("@OrgUnitId", SqlDbType.UniqueIdentifier).Value = post.OrgUnitId;
                command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = post.Name;
                command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = (object?)post.Description ?? DBNull.Value;
                command.Parameters.Add("@Code", SqlDbType.NVarChar).Value = (object?)post.Code ?? DBNull.Value;
                command.Parameters.Add("@IsManagerial", SqlDbType.Bit).Value = post.IsManagerial;
                command.Parameters.Add("@CanHaveDeputies", SqlDbType.Bit).Value = post.CanHaveDeputies;

                await command.ExecuteNonQueryAsync(cancellationToken);
            }
        }
    }

    /// <summary>
    /// Deletes the post with the given Id. A missing Id is not an error, because the affected-row
    /// count is not checked.
    /// </summary>
    public async Task
        DeleteAsync(Guid id, CancellationToken cancellationToken)
    {
        SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

        using (dbConnection)
        {
            string cmdText = @"DELETE FROM Posts
                     WHERE Id = @Id";

            SqlCommand command = new(cmdText, dbConnection);
            using (command)
            {
                command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;

                await command.ExecuteNonQueryAsync(cancellationToken);
            }
        }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Takes the shared Repository that supplies every connection this class opens; null is
    /// rejected here, so later methods can use _Repository without a check.
    /// </summary>
    public PostsRepository(Repository repository)
    {
        _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }
    #endregion

    #region Fields
    /// <summary>
    /// The only state held: it is readonly and is set once in the constructor, and each method uses
    /// it only to obtain a fresh connection.
    /// </summary>
    private readonly Repository _Repository;
    #endregion
}
