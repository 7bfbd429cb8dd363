/*
 * Provides creation, reading, searching, updating, deletion and existence checks for posts in the
 * Posts table, with column names taken from the Post model through nameof. Every method opens its
 * own connection from the shared Repository, runs one parameterized command, and disposes
 * everything through using declarations before returning. The existence checks only ask whether at
 * least one row matches. The reads hand each row to reader.ReadPost, and the writes ignore the
 * affected-row count. Description and Code are sent as DBNull when null, in both insert and
 * update.
 */
using Welletec.Common.Web.Repositories.DataModels;
using Microsoft.Data.SqlClient;
using System.Data;

namespace Welletec.Common.Web.Repositories.MsSQL
{
    /// <summary>
    /// Репозиторий должностей для ручной работы с данными хранимыми в MS SQL Server 2022
    /// </summary>
    class PostsRepository : IPostsRepository
    {
        /// <summary>
        /// Connection source shared by all methods, set once in the constructor and never null
        /// afterwards.
        /// </summary>
        private readonly Repository _Repository;
        /// <summary>
        /// Конструктор
        /// </summary>
        public PostsRepository(Repository repository)
        {
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }
        /// <summary>
        /// Метод проверяет существование объекта в таблице Posts по идентификатору
        /// сущности Post в БД
        /// </summary>
        public async Task<Boolean> ExistsAsync(Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            const string sql = @$"SELECT TOP 1 {nameof(Post.Id)} FROM {nameof(Posts)}
                     WHERE {nameof(Post.Id)} = @{nameof(Post.Id)}";

            using var command = new SqlCommand(sql, dbConnection);

            command.Parameters.Add($"@{nameof(Post.Id)}", SqlDbType.UniqueIdentifier).Value = id;

            // TOP 1 limits the result to at most one row, so ReadAsync returning true on the first
            // row is the whole existence answer.
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }
        /// <summary>
        /// Метод проверяет наличие объекта заданного id в таблице Posts по OrgUnitId
        /// </summary>
        public async Task<Boolean> ExistsByIdAndOrgUnitIdAsync(Guid id, Guid orgUnitId,
            CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Both Id and OrgUnitId must match, so a post that exists under a different org unit
            // yields false.
            const String sql = $@"SELECT TOP 1 {nameof(Post.Id)} FROM {nameof(Posts)}
                     WHERE {nameof(Post.Id)} = @{nameof(Post.Id)} AND {nameof(Post.OrgUnitId)} = @{nameof(Post.OrgUnitId)}";

            using var command = new SqlCommand(sql, dbConnection);

            command.Parameters.Add($"@{nameof(Post.Id)}", SqlDbType.UniqueIdentifier).Value = id;
            command.Parameters.Add($"@{nameof(Post.OrgUnitId)}", SqlDbType.UniqueIdentifier).Value = orgUnitId;

            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }
        /// <summary>
        /// Метод проверяет существование объекта по полю Name в таблице Posts по OrgUnitId
        /// </summary>
        public async Task<Boolean> ExistsByNameAndOrgUnitIdAsync(String name, Guid orgUnitId,
            CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Name is compared with plain equality under the column's collation, so case
            // sensitivity is decided by the database, not by this code.
            const String sql = $@"SELECT TOP 1 {nameof(Post.Id)} FROM {nameof(Posts)}
                     WHERE {nameof(Post.Name)} = @{nameof(Post.Name)} AND {nameof(Post.OrgUnitId)} = @{nameof(Post.OrgUnitId)}";

            using var command = new SqlCommand(sql, dbConnection);

            command.Parameters.Add($"@{nameof(Post.Name)}", SqlDbType.NVarChar).Value = name;
            command.Parameters.Add($"@{nameof(Post.OrgUnitId)}", SqlDbType.UniqueIdentifier).Value = orgUnitId;

            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }
        /// <summary>
        /// Метод проверяет наличие объекта c IsManagerial = 1
        /// в таблице Posts по OrgUnitId
        /// </summary>
        public async Task<Boolean> ExistsManagerialByOrgUnitIdAsync(Guid orgUnitId,
            CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // IsManagerial is compared to the literal bit 1, so the result is true when the org
            // unit has at least one managerial post.
            const String sql = $@"SELECT TOP 1 {nameof(Post.Id)} FROM {nameof(Posts)}
                     WHERE {nameof(Post.OrgUnitId)} = @{nameof(Post.OrgUnitId)} AND {nameof(Post.IsManagerial)} = 1";

            using var command = new SqlCommand(sql, dbConnection);

            command.Parameters.Add($"@{nameof(Post.OrgUnitId)}", SqlDbType.UniqueIdentifier).Value = orgUnitId;

            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }
        /// <summary>
        /// Метод добавляет объект в таблицу Posts
        /// </summary>
        public async Task CreateAsync(Post post, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // The INSERT has no column list. The VALUES order Id, OrgUnitId, Name, Description,
            // Code, IsManagerial, CanHaveDeputies must therefore match the table's column order
            // and count exactly, and adding or reordering a table column breaks this statement.
            const String sql = @$"INSERT INTO {nameof(Posts)}
                     VALUES(@{nameof(Post.Id)}, @{nameof(Post.OrgUnitId)},
                            @{nameof(Post.Name)}, @{nameof(Post.Description)},
                            @{nameof(Post.Code)}, @{nameof(Post.IsManagerial)},
                            @{nameof(Post.CanHaveDeputies)})";

            using var command = new SqlCommand(sql, dbConnection);

            //Поля, которые никогда не могут быть null или DBNull.Value - устанавливаю значения принудительно
            //Основные поля могут быть DBNull.Value - устанавливаю значения принудительно, т.к. null интерпретируется как пропущенное значение
            //Поля, которые могут быть null/DBNull.Value - указываю с проверкой
            command.Parameters.Add($"@{nameof(Post.Id)}", SqlDbType.UniqueIdentifier).Value = post.Id;
            command.Parameters.Add($"@{nameof(Post.OrgUnitId)}", SqlDbType.UniqueIdentifier).Value = post.OrgUnitId;
            command.Parameters.Add($"@{nameof(Post.Name)}", SqlDbType.NVarChar).Value = post.Name;
            // The cast to Object lets ?? combine a string with DBNull.Value, so a null Description
            // is stored as SQL NULL; Code below follows the same rule.
            command.Parameters.Add($"@{nameof(Post.Description)}", SqlDbType.NVarChar).Value = (Object)post.Description ?? DBNull.Value;
            command.Parameters.Add($"@{nameof(Post.Code)}", SqlDbType.NVarChar).Value = (Object)post.Code ?? DBNull.Value;
            command.Parameters.Add($"@{nameof(Post.IsManagerial)}", SqlDbType.Bit).Value = post.IsManagerial;
            command.Parameters.Add($"@{nameof(Post.CanHaveDeputies)}", SqlDbType.Bit).Value = post.CanHaveDeputies;

            await command.ExecuteNonQueryAsync(cancellationToken);
        }
        /// <summary>
        /// Метод возвращает объект по идентификатору сущности Post в БД
        /// </summary>
        public async Task<Post?> ReadAsync(Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // SELECT * passes the whole row, in table column order, to reader.ReadPost.
            const string sql = @$"SELECT * FROM {nameof(Posts)}
                     WHERE {nameof(Post.Id)} = @{nameof(Post.Id)}";

            using var command = new SqlCommand(sql, dbConnection);

            command.Parameters.Add($"@{nameof(Post.Id)}", SqlDbType.UniqueIdentifier).Value = id;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            // A missing Id yields null rather than an exception; otherwise reader.ReadPost
            // converts the current row.
            if (!await reader.ReadAsync(cancellationToken))
                return null;
            return reader.ReadPost();
        }
        /// <summary>
        /// Метод возвращает коллекцию всех объектов в таблице Posts
        /// </summary>
        public async Task<List<Post>> ReadAllAsync(CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            const String sql = $@"SELECT * FROM {nameof(Posts)}";

            using var command = new SqlCommand(sql, dbConnection);
            var result = new List<Post>();
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            // The query has no ORDER BY, so the list order is not defined; an empty table gives an
            // empty list.
            while (await reader.ReadAsync(cancellationToken))
                result.Add(reader.ReadPost());
            return result;
        }
        /// <summary>
        /// Метод производит поиск объекта в таблице Posts по опциям
        /// </summary>
        public async Task<List<Post>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Filter is wrapped in % wildcards, so it matches any Name containing it; % and _
            // inside Filter also act as LIKE wildcards.
            String sql = $@"SELECT * FROM {nameof(Posts)}
                     WHERE {nameof(Post.Name)} LIKE '%' + @{nameof(Post.Name)} + '%'";

            // One numbered placeholder is added per Id, e.g. three Ids give "AND (Id IN (@Id0,
            // @Id1, @Id2))"; with no Ids, only the name filter applies.
            if (options.Ids.Count > 0)
                sql += $" AND ({nameof(Post.Id)} IN ({String.Join(", ", options.Ids.Select((item, index) => $"@{nameof(Post.Id)}{index}"))}))";

            using var command = new SqlCommand(sql, dbConnection);

            command.Parameters.Add($"@{nameof(Post.Name)}", SqlDbType.NVarChar).Value = options.Filter;
            // idIndex counts from 0 in the same enumeration order as the Select index above, so
            // each @IdN value lines up with its placeholder in the SQL; changing either numbering
            // breaks the binding.
            var idIndex = 0;
            foreach (var item in options.Ids)
                command.Parameters.Add($"@{nameof(Post.Id)}{idIndex++}", SqlDbType.UniqueIdentifier).Value = item;
            var result = new List<Post>();
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            while (await reader.ReadAsync(cancellationToken))
                result.Add(reader.ReadPost());
            return result;
        }
        /// <summary>
        /// Метод изменяет объект в таблице Posts
        /// </summary>
        public async Task UpdateAsync(Post post, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Every column except Id is overwritten, so the caller must pass a fully populated
            // Post; a null Description or Code clears the stored value to NULL.
            const string sql = @$"UPDATE {nameof(Posts)}
                     SET {nameof(Post.OrgUnitId)} = @{nameof(Post.OrgUnitId)},
                         {nameof(Post.Name)} = @{nameof(Post.Name)},
                         {nameof(Post.Description)} = @{nameof(Post.Description)},
                         {nameof(Post.Code)} = @{nameof(Post.Code)},
                         {nameof(Post.IsManagerial)} = @{nameof(Post.IsManagerial)},
                         {nameof(Post.CanHaveDeputies)} = @{nameof(Post.CanHaveDeputies)}
                     WHERE {nameof(Post.Id)} = @{nameof(Post.Id)}";

            using var command = new SqlCommand(sql, dbConnection);

            command.Parameters.Add($"@{nameof(Post.Id)}", SqlDbType.UniqueIdentifier).Value = post.Id;
            command.Parameters.Add($"@{nameof(Post.OrgUnitId)}", SqlDbType.UniqueIdentifier).Value = post.OrgUnitId;
            command.Parameters.Add($"@{nameof(Post.Name)}", SqlDbType.NVarChar).Value = post.Name;
            command.Parameters.Add($"@{nameof(Post.Description)}", SqlDbType.NVarChar).Value = (Object)post.Description ?? DBNull.Value;
            command.Parameters.Add($"@{nameof(Post.Code)}", SqlDbType.NVarChar).Value = (Object)post.Code ?? DBNull.Value;
            command.Parameters.Add($"@{nameof(Post.IsManagerial)}", SqlDbType.Bit).Value = post.IsManagerial;
            command.Parameters.Add($"@{nameof(Post.CanHaveDeputies)}", SqlDbType.Bit).Value = post.CanHaveDeputies;

            // The affected-row count is discarded, so updating an Id that does not exist finishes
            // without error.
            await command.ExecuteNonQueryAsync(cancellationToken);
        }
        /// <summary>
        /// Метод удаляет объект в таблице Posts по идентификатору сущности Post в БД
        /// </summary>
        public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            const string sql = @$"DELETE FROM {nameof(Posts)}
                     WHERE {nameof(Post.Id)} = @{nameof(Post.Id)}";

            using var command = new SqlCommand(sql, dbConnection);

            command.Parameters.Add($"@{nameof(Post.Id)}", SqlDbType.UniqueIdentifier).Value = id;
            // An Id with no row deletes nothing and raises no error, since the row count is not
            // checked.
            await command.ExecuteNonQueryAsync(cancellationToken);
        }
    }
}
