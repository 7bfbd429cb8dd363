/*
 * Stores and reads organisational units in the SQL Server table OrgUnits, where each row points to
 * its parent through ParentId and a NULL ParentId marks a top-level unit. Each method asks the
 * shared Repository for an open connection, runs a single statement on it and disposes the reader,
 * command and connection before it returns, so no connection is kept between calls. Read methods
 * turn each result row into a Unit with the ReadOrgUnit extension, and the path and ancestor
 * queries climb the ParentId chain with a recursive common table expression. Guid.Empty passed as
 * a parent id is treated as "no parent" and becomes SQL NULL.
 */
using Microsoft.Data.SqlClient;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Common.Web.Repositories.MsSQL
{
    using DataModels;


    /// <summary>
    /// Implements IUnitsRepository over the OrgUnits table; the instance holds only the Repository
    /// reference, so concurrent calls each work on their own connection.
    /// </summary>
    internal class UnitsRepository : IUnitsRepository
    {
        /// <summary>
        /// Репозиторий WEB-сервиса
        /// </summary>
        private readonly Repository _Repository;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="repository">Экземпляр опрашиваемого репозитория</param>
        public UnitsRepository(Repository repository)
        {
            // A missing Repository is rejected here rather than at the first query.
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        /// <summary>
        /// Проверка существования записи в репозитории
        /// </summary>
        /// <param name="id">Идентификатор проверяемой записи</param>
        /// <returns>Возвращает признак существования записи</returns>
        public async Task<bool> ExistsAsync(Guid id,
                           CancellationToken cancellationToken)
        {
            // The using declaration disposes the connection at the end of the method, after the
            // reader and command declared later, since disposal runs in reverse order of
            // declaration.
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken)
                                                      .ConfigureAwait(false);
            // TOP 1 stops the scan at the first match; only the presence of a row matters, not its
            // content.
            const string queryText = @"SELECT TOP 1 Id FROM OrgUnits
                                     WHERE Id = @Id";

            using var command = new SqlCommand(queryText, dbConnection);
            // The id is bound as a typed parameter instead of being pasted into the SQL text.
            command.Parameters.Add("@Id",
                                   SqlDbType.UniqueIdentifier).Value = id;
            using var reader = await command.ExecuteReaderAsync(cancellationToken)
                                          .ConfigureAwait(false);

            // ReadAsync returns true exactly when the query produced a row, which is the existence
            // answer.
            return await reader.ReadAsync(cancellationToken)
                               .ConfigureAwait(false);
        }


        /// <summary>
        /// Проверка существования записи в репозитории
        /// </summary>
        /// <param name="name">Имя записи</param>
        /// <param name="parentId">Id родителя</param>
        /// <returns>Возвращает признак существования записи</returns>
        public async Task<bool> ExistsByNameAndParentIdAsync(string name,
                                                             Guid parentId,
                                                             CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken)
                .ConfigureAwait(false);
            // Guid.Empty selects "ParentId IS NULL" because "= NULL" never matches in SQL; for
            // example, parentId = Guid.Empty with name "Sales" looks for a top-level unit named
            // Sales, while any other parentId yields "ParentId = @ParentId".
            var queryText = $@"SELECT TOP 1 {nameof(Unit.Id)} FROM OrgUnits
                     WHERE {nameof(Unit.Name)} = {"@" + nameof(Unit.Name)} AND
                           {nameof(Unit.ParentId)} {(parentId != Guid.Empty ? $"= @{nameof(Unit.ParentId)}" : "IS NULL")}";
            
            using var command = new SqlCommand(queryText, dbConnection);
            command.Parameters.Add("@" + nameof(Unit.Name),
                       SqlDbType.NVarChar).Value = name;
            // This condition must stay the same as the one in the query text: the @ParentId
            // parameter is needed only when the text refers to it, and without it SQL Server
            // rejects the statement as referencing an undeclared variable.
            if (parentId != Guid.Empty)
            {
                command.Parameters.Add("@" + nameof(Unit.ParentId),
                                       SqlDbType.UniqueIdentifier).Value = parentId;
            }

            using var reader = await command.ExecuteReaderAsync(cancellationToken)
                .ConfigureAwait(false);

            return await reader.ReadAsync(cancellationToken)
                               .ConfigureAwait(false);
        }


        /// <summary>
        /// Добавление записи в репозиторий
        /// </summary>
        /// <param name="unit">Модель добавляемой записи</param>
        public async Task CreateAsync(Unit unit,
                                  CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken)
                                                      .ConfigureAwait(false);
            // No column list is given, so the seven values are matched by position and must keep
            // the order and count of the columns in OrgUnits: Id, Name, Description, ParentId,
            // Code, Phone, WebPage.
            const string queryText = @"INSERT INTO OrgUnits
                                     VALUES(@Id, @Name, @Description,
                                            @ParentId, @Code,
                                            @Phone, @WebPage)";

            using var command = new SqlCommand(queryText, dbConnection);
            command.Parameters.Add("@Id",
                       SqlDbType.UniqueIdentifier).Value = unit.Id;
            // Name is passed as is, without the null-to-DBNull conversion used for the optional
            // fields below.
            command.Parameters.Add("@Name",
                       SqlDbType.NVarChar).Value = unit.Name;
            // ADO.NET represents SQL NULL as DBNull.Value; the cast to object lets the ?? operator
            // mix a string with DBNull.
            command.Parameters.Add("@Description",
                       SqlDbType.NVarChar).Value = (object)unit.Description ?? DBNull.Value;
            // Both a null ParentId and Guid.Empty are stored as NULL, so a unit created with
            // either becomes a top-level unit and is later found by the "IS NULL" branches.
            command.Parameters.Add("@ParentId",
                       SqlDbType.UniqueIdentifier).Value = unit.ParentId.HasValue && unit.ParentId != Guid.Empty ? (object)unit.ParentId : DBNull.Value;
            command.Parameters.Add("@Code",
                       SqlDbType.NVarChar).Value = (object)unit.Code ?? DBNull.Value;
            // Phone and WebPage are sent as VarChar while the text fields above use NVarChar.
            command.Parameters.Add("@Phone",
                       SqlDbType.VarChar).Value = (object)unit.Phone ?? DBNull.Value;
            command.Parameters.Add("@WebPage",
                       SqlDbType.VarChar).Value = (object)unit.WebPage ?? DBNull.Value;

            // The affected row count is not checked; a failing insert, such as a duplicate key,
            // surfaces as the exception thrown by the call.
            await command.ExecuteNonQueryAsync(cancellationToken)
                         .ConfigureAwait(false);
        }

        /// <summary>
        /// Чтение записи из репозитория
        /// </summary>
        /// <param name="id">Идентификатор читаемой записи</param>
        /// <returns>Возвращает модель запрошенной записи или null, если запись
        /// не найдена</returns>
        public async Task<Unit> ReadAsync(Guid id,
                                          CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken)
                                                      .ConfigureAwait(false);
            const string queryText = @"SELECT * FROM OrgUnits
                                     WHERE Id=@Id";

            using var command = new SqlCommand(queryText, dbConnection);
            command.Parameters.Add("@Id",
                                   SqlDbType.UniqueIdentifier).Value = id;
            using var reader = await command.ExecuteReaderAsync(cancellationToken)
                                          .ConfigureAwait(false);

            // No row means the id is unknown, and the caller gets null instead of an exception.
            if (!await reader.ReadAsync(cancellationToken)
                             .ConfigureAwait(false))
            {
                return null;
            }

            // Only the first row is read; Id is matched for equality, so any further rows are
            // ignored.
            return reader.ReadOrgUnit();
        }

        /// <summary>
        /// Чтение всех записей из репозитория
        /// </summary>
        /// <returns>Возвращает список моделей запрошенных записей</returns>
        public async Task<List<Unit>> ReadAllAsync(
                                           CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken)
                                                      .ConfigureAwait(false);
            // No WHERE or ORDER BY clause, so every unit is returned in whatever order the server
            // yields.
            const string queryText = @"SELECT * FROM OrgUnits";

            using var command = new SqlCommand(queryText, dbConnection);
            // An empty table gives an empty list, never null.
            var result = new List<Unit>();
            using var reader = await command.ExecuteReaderAsync(cancellationToken)
                                          .ConfigureAwait(false);

            while (await reader.ReadAsync(cancellationToken)
                               .ConfigureAwait(false))
            {
                result.Add(reader.ReadOrgUnit());
            }

            return result;
        }

        /// <summary>
        /// Чтение пути до указанного элемента
        /// </summary>
        /// <param name="id">Идентификатор элемента</param>
        /// <returns>Возвращает список моделей запрошенных записей</returns>
        public async Task<List<Unit>> ReadPathAsync(Guid id,
                                                    CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken)
                                                      .ConfigureAwait(false);
            // The anchor selects the requested unit; each recursive step adds the row whose Id
            // equals the previous row's ParentId, and the climb ends at a row with NULL ParentId
            // because the join on NULL matches nothing. A ParentId cycle would keep recursing
            // until SQL Server's default limit of 100 levels stops the statement with an error.
            const string queryText = @"WITH tree AS (
                                      SELECT * FROM OrgUnits
                                      WHERE Id=@Id
                                      UNION ALL
                                      SELECT ou.* FROM  OrgUnits ou
                                      JOIN tree t ON ou.Id = t.ParentId)
                                    SELECT * FROM tree";

            using var command = new SqlCommand(queryText, dbConnection);
            command.Parameters.Add("@Id",
                                   SqlDbType.UniqueIdentifier).Value = id;
            // An unknown id yields no anchor row and therefore an empty list.
            var result = new List<Unit>();
            using var reader = await command.ExecuteReaderAsync(cancellationToken)
                                          .ConfigureAwait(false);

            while (await reader.ReadAsync(cancellationToken)
                               .ConfigureAwait(false))
            {
                result.Add(reader.ReadOrgUnit());
            }

            // Rows are collected starting from the requested unit and climbing, so reversing them
            // gives root first and the requested unit last; for a chain A (root) ← B ← C and id C,
            // the read order C, B, A becomes A, B, C.
            result.Reverse();

            return result;
        }


        /// <summary>
        /// Чтение всех записей из репозитория
        /// </summary>
        /// <returns>Возвращает список моделей запрошенных записей</returns>
        public async Task<List<Unit>> ReadAllChildUnitsAsync(Guid parentId,
                                                             CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken)
                                                      .ConfigureAwait(false);
            // Only direct children are selected, not deeper descendants; Guid.Empty switches to
            // "IS NULL" and so lists the top-level units.
            var queryText = $@"SELECT * FROM OrgUnits
                     WHERE {nameof(Unit.ParentId)} {(parentId != Guid.Empty ? $"= @{nameof(Unit.ParentId)}" : "IS NULL")}";

            using var command = new SqlCommand(queryText, dbConnection);
            // Kept in step with the branch in the query text, for the same reason as in
            // ExistsByNameAndParentIdAsync.
            if (parentId != Guid.Empty)
            {
                command.Parameters.Add("@" + nameof(Unit.ParentId),
                                       SqlDbType.UniqueIdentifier).Value = parentId;
            }

            var result = new List<Unit>();
            using var reader = await command.ExecuteReaderAsync(cancellationToken)
                                          .ConfigureAwait(false);

            while (await reader.ReadAsync(cancellationToken)
                               .ConfigureAwait(false))
            {
                result.Add(reader.ReadOrgUnit());
            }

            return result;
        }


        /// <summary>
        /// Читает родительский юнит
        /// </summary>
        /// <param name="id">Идентификатор подразделения</param>
        public async Task<Unit> ReadParentUnitAsync (Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken)
                                                      .ConfigureAwait(false);
            // The subquery returns the requested unit's ParentId; when the unit does not exist or
            // its ParentId is NULL, IN has nothing to match and the outer query returns no rows.
            const string queryText = @"SELECT * FROM OrgUnits
                                     WHERE Id IN
                                           (SELECT ParentId FROM OrgUnits WHERE Id=@Id)";

            using var command = new SqlCommand(queryText, dbConnection);
            command.Parameters.Add("@Id",
                                   SqlDbType.UniqueIdentifier).Value = id;
            using var reader = await command.ExecuteReaderAsync(cancellationToken)
                                          .ConfigureAwait(false);

            if (!await reader.ReadAsync(cancellationToken)
                             .ConfigureAwait(false))
            {
                // Null covers both a missing unit and a top-level unit that has no parent.
                return null;
            }

            return reader.ReadOrgUnit();
        }

        /// <summary>
        /// Читает предков указанного элемента структуры
        /// </summary>
        /// <param name="parentId">Идентификатор дочернего элемента структуры</param>
        /// <returns>Возвращает список предков указанного элемента</returns>
        public async Task<List<Unit>> ReadAllParentUnitsAsync(Guid parentId,
                                                              CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken)
                                                      .ConfigureAwait(false);
            // Same upward walk as ReadPathAsync, but the final filter drops the starting unit, so
            // only its ancestors remain.
            const string queryText = @"WITH tree AS (
                                      SELECT * FROM OrgUnits
                                      WHERE Id=@Id
                                      UNION ALL
                                      SELECT ou.* FROM  OrgUnits ou
                                      JOIN tree t ON ou.Id = t.ParentId)
                                    SELECT * FROM tree WHERE Id != @Id";

            using var command = new SqlCommand(queryText, dbConnection);
            // The value bound to @Id is the unit whose ancestors are wanted, and the same value is
            // used by the anchor and by the final exclusion.
            command.Parameters.Add("@Id",
                                   SqlDbType.UniqueIdentifier).Value = parentId;
            var result = new List<Unit>();
            using var reader = await command.ExecuteReaderAsync(cancellationToken)
                                          .ConfigureAwait(false);

            while (await reader.ReadAsync(cancellationToken)
                               .ConfigureAwait(false))
            {
                result.Add(reader.ReadOrgUnit());
            }

            // Reversing gives the root first and the immediate parent last; for A (root) ← B ← C
            // and C as the argument, rows C's parents B, A are read and A, B is returned. A
            // top-level or unknown unit gives an empty list.
            result.Reverse();

            return result;
        }

        /// <summary>
        /// Поиск всех записей из репозитория пор определенным условиям
        /// </summary>
        /// <param name="options">Условия поиска</param>
        /// <returns>Возвращает список моделей запрошенных записей</returns>
        public async Task<List<Unit>> SearchAllAsync(SearchOptions options,
                                                     CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken)
                                                      .ConfigureAwait(false);
            
            // Filter is wrapped in % on both sides, so it matches anywhere in Name; an empty
            // Filter produces the pattern '%%' and matches every row, and any % or _ inside Filter
            // is still read by LIKE as a wildcard.
            string queryText = $@"SELECT * FROM OrgUnits
                     WHERE Name LIKE '%' + @Name + '%'";

            // options.Ids must not be null since Count is read directly; an empty collection
            // leaves the search unrestricted by id.
            if (options.Ids.Count > 0)
            {
                // Each Guid is written as a quoted hyphenated literal and joined with commas; for
                // two ids g1 and g2 the text gains " AND (Id IN ('g1', 'g2'))", while the name
                // filter stays a bound parameter.
                queryText += $@" AND ({nameof(Unit.Id)} IN ({string.Join(", ", options.Ids.Select(item => "'" + item.ToString("D") + "'"))}))";
            }

            using var command = new SqlCommand(queryText, dbConnection);
            // The parameter is named after Unit.Name so it matches the @Name placeholder in the
            // query text.
            command.Parameters.Add("@" + nameof(Unit.Name),
                                   SqlDbType.NVarChar).Value = options.Filter;

            var result = new List<Unit>();
            using var reader = await command.ExecuteReaderAsync(cancellationToken)
                                          .ConfigureAwait(false);

            while (await reader.ReadAsync(cancellationToken)
                               .ConfigureAwait(false))
            {
                result.Add(reader.ReadOrgUnit());
            }

            return result;
        }

        /// <summary>
        /// Обновление записи в репозитории
        /// </summary>
        /// <param name="unit">Модель обновляемой записи</param>
        public async Task UpdateAsync(Unit unit,
                                      CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken)
                                                      .ConfigureAwait(false);
            // Every column except Id is overwritten, so fields left null on the model are cleared
            // to NULL in the row rather than kept.
            const string queryText = @"UPDATE OrgUnits
                                     SET Name = @Name,
                                         Description = @Description,
                                         ParentId = @ParentId,
                                         Code=@Code,
                                         Phone=@Phone,
                                         WebPage=@WebPage
                                     WHERE  Id=@Id";

            using var command = new SqlCommand(queryText, dbConnection);
            // Id selects the row to change; if no row has it, the statement affects nothing and no
            // error is raised because the row count is discarded.
            command.Parameters.Add("@Id",
                                   SqlDbType.UniqueIdentifier).Value = unit.Id;
            command.Parameters.Add("@Name",
                                   SqlDbType.NVarChar).Value = unit.Name;
            command.Parameters.Add("@Description",
                       SqlDbType.NVarChar).Value = (object)unit.Description ?? DBNull.Value;
            // Same rule as in CreateAsync: a null or Guid.Empty ParentId turns the unit into a
            // top-level unit.
            command.Parameters.Add("@ParentId",
                       SqlDbType.UniqueIdentifier).Value = unit.ParentId.HasValue && unit.ParentId != Guid.Empty ? (object)unit.ParentId : DBNull.Value;
            command.Parameters.Add("@Code",
                       SqlDbType.NVarChar).Value = (object)unit.Code ?? DBNull.Value;
            command.Parameters.Add("@Phone",
                   SqlDbType.VarChar).Value = (object)unit.Phone ?? DBNull.Value;
            command.Parameters.Add("@WebPage",
                   SqlDbType.VarChar).Value = (object)unit.WebPage ?? DBNull.Value;


            // The number of updated rows is ignored, so callers that need to know whether the unit
            // existed must check separately, for example with ExistsAsync.
            await command.ExecuteNonQueryAsync(cancellationToken)
                         .ConfigureAwait(false);
        }

        /// <summary>
        /// Удаление записи из репозитория
        /// </summary>
        /// <param name="id">Идентификатор удаляемой записи</param>
        public async Task DeleteAsync(Guid id,
                                      CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken)
                                                      .ConfigureAwait(false);
            // Only the row with this Id is deleted; rows that name it as ParentId are not touched
            // by this statement.
            const string queryText = @"DELETE FROM OrgUnits
                                     WHERE Id = @Id";

            using var command = new SqlCommand(queryText, dbConnection);
            command.Parameters.Add("@Id",
                                   SqlDbType.UniqueIdentifier).Value = id;

            // An unknown id deletes nothing and returns normally, since the affected row count is
            // not examined.
            await command.ExecuteNonQueryAsync(cancellationToken)
                         .ConfigureAwait(false);
        }
    }
}
