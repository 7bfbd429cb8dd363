namespace Welletec.Common.Web.Repositories.PostgreSQL
{
    using Npgsql;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::Welletec.Common.Web.Repositories;
    using global::Welletec.Common.Web.Repositories.DataModels;

    /// <summary>
    /// Репозиторий для работы с оргструктурой, хранимой в PostgreSQL
    /// </summary>
    internal partial class UnitsRepository : IUnitsRepository
    {      
        // Репозиторий
        private readonly Repository _Repository;

        #region Конструкторы

        /// <summary>
        /// Конструктор
        /// </summary>
        public UnitsRepository(Repository repository) 
        {
            // Every method opens its own connection through this repository, so a null repository
            // is rejected here rather than on first use.
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        #endregion Конструкторы

        /// <summary>
        /// Проверяет наличие в хранилище объекта с заданным идентификатором
        /// </summary>
        /// <param name="id">Идентификатор объекта</param>
        /// <param name="cancellationToken">Для отмены задачи</param>
        /// <returns>Результат операции - об успешном или неуспешном завершении</returns>
        public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
        {
            // Открытие соединения с БД
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Текст запроса
            string commandText = "SELECT Id FROM OrgUnits\n" +
                                 "     WHERE Id = @Id\n" +
                                 "   LIMIT 1";
            // LIMIT 1 is enough because the answer depends only on whether at least one row
            // exists.
            using var command = new NpgsqlCommand(commandText, dbConnection);
            {
                // Параметры запроса
                command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;

                // Выполняем запрос
                using var reader = await command.ExecuteReaderAsync(cancellationToken);
                // ReadAsync returns true only if a row with this Id was found.
                return await reader.ReadAsync(cancellationToken);
            }
        }

        /// <summary>
        /// Проверяет наличие в хранилище подразделения с заданным наименованием и вышестоящим подразделением
        /// </summary>
        /// <param name="name">Наименование подразделения</param>
        /// <param name="parentId">Идентификатор вышестоящего подразделения</param>
        /// <param name="cancellationToken">Для отмены задачи</param>
        /// <returns>Результат операции - об успешном или неуспешном завершении</returns>
        public async Task<bool> ExistsByNameAndParentIdAsync(string name, Guid parentId, CancellationToken cancellationToken)
        {
            // Открытие соединения с БД
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Текст запроса
            string commandText = $"SELECT {Column.ID} FROM {Table.ORG_UNITS}\n" +
                                 $"     WHERE {Column.NAME} ~~* {Parameter.NAME} AND\n" +
                                 $"           {Column.PARENT_ID} {(parentId != Guid.Empty ? $"= {Parameter.PARENT_ID}" : "IS NULL")}\n" +
                                 "   LIMIT 1";
            using var command = new NpgsqlCommand(commandText, dbConnection);
            {
                // Параметры запроса
                command.Parameters.Add($"{Parameter.NAME}", NpgsqlTypes.NpgsqlDbType.Text).Value = name;
                // The parent parameter is added only when the query text refers to it. For a root
                // lookup the text has no placeholder for it.
                if (parentId != Guid.Empty) command.Parameters.Add($"{Parameter.PARENT_ID}", NpgsqlTypes.NpgsqlDbType.Uuid).Value = parentId;

                // Выполняем запрос
                using var reader = await command.ExecuteReaderAsync(cancellationToken);
                // True when any unit with a matching name exists under the same parent. This
                // includes names that differ only in case, or that match through wildcard
                // characters.
                return await reader.ReadAsync(cancellationToken);
            }
        }

        #region Создание данных

        /// <summary>
        /// Создает новый подразделение в хранилище
        /// </summary>
        /// <param name="unit">Подразделение</param>
        /// <param name="cancellationToken">Для отмены задачи</param>
        public async Task CreateAsync(Unit unit, CancellationToken cancellationToken)
        {
            // Открытие соединения с БД
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Текст запроса
            string commandText = "INSERT INTO OrgUnits\n" +
                                 "     VALUES(@Id, @Name, @Description,\n" +
                                 "            @ParentId, @Code,\n" +
                                 "            @Phone, @WebPage)";        
            // The VALUES list has no column names, so it depends on the OrgUnits columns being in
            // exactly this order: Id, Name, Description, ParentId, Code, Phone, WebPage. Adding or
            // reordering table columns would break this insert.
            using var command = new NpgsqlCommand(commandText, dbConnection);
            {
                // Параметры запроса
                command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = unit.Id;
                command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Text).Value = unit.Name;
                // Optional text fields are sent as DBNull when they are null. Leaving a
                // parameter's Value as null would not send a database NULL.
                command.Parameters.Add("@Description", NpgsqlTypes.NpgsqlDbType.Text).Value = unit.Description == null ? DBNull.Value : unit.Description;
                // Both null and Guid.Empty are stored as NULL. This keeps root units matching the
                // IS NULL branches used by ExistsByNameAndParentIdAsync and
                // ReadAllChildUnitsAsync.
                command.Parameters.Add("@ParentId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = unit.ParentId == null || unit.ParentId == Guid.Empty ? DBNull.Value : unit.ParentId;
                command.Parameters.Add("@Code", NpgsqlTypes.NpgsqlDbType.Text).Value = unit.Code == null ? DBNull.Value : unit.Code;
                command.Parameters.Add("@Phone", NpgsqlTypes.NpgsqlDbType.Varchar).Value = unit.Phone == null ? DBNull.Value : unit.Phone;
                command.Parameters.Add("@WebPage", NpgsqlTypes.NpgsqlDbType.Varchar).Value = unit.WebPage == null ? DBNull.Value : unit.WebPage;

                // Выполняем запрос
                await command.ExecuteNonQueryAsync(cancellationToken);
            }
        }

        #endregion Создание данных

        #region Чтение данных

        /// <summary>
        /// Возвращает подразделение с заданным идентификатором
        /// </summary>
        /// <param name="id">Идентификатор подразделения</param>
        /// <param name="cancellationToken">Для отмены задачи</param>
        /// <returns>Подразделение</returns>
        public async Task<Unit?> ReadAsync(Guid id, CancellationToken cancellationToken)
        {
            // Открытие соединения с БД
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Текст запроса
            string commandText = "SELECT * FROM OrgUnits\n" +
                                 "     WHERE Id=@Id";      
            using var command = new NpgsqlCommand(commandText, dbConnection);
            {
                // Параметры запроса
                command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;

                // Выполняем запрос
                using var reader = await command.ExecuteReaderAsync(cancellationToken);
                // An id with no row gives null rather than an exception.
                if (!await reader.ReadAsync(cancellationToken)) return null;

                // Получаем результат
                return reader.ReadOrgUnit();
            }
        }

        /// <summary>
        /// Возвращает список всех подразделений 
        /// </summary>
        /// <param name="cancellationToken">Для отмены задачи</param>
        /// <returns>Список подразделений</returns>
        public async Task<List<Unit>> ReadAllAsync(CancellationToken cancellationToken)
        {
            // Открытие соединения с БД
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Текст запроса
            string commandText = "SELECT * FROM OrgUnits";      
            // There is no ORDER BY, so callers cannot rely on the order of the returned units.
            using var command = new NpgsqlCommand(commandText, dbConnection);
            {
                // Результат
                var result = new List<Unit>();

                // Выполняем запрос
                using var reader = await command.ExecuteReaderAsync(cancellationToken);
                while (await reader.ReadAsync(cancellationToken)) 
                {
                    // Получаем результат
                    result.Add(reader.ReadOrgUnit());
                }

                return result;
            }
        }

        /// <summary>
        /// Возвращает путь к подразделению
        /// </summary>
        /// <param name="id">Идентификатор подразделения</param>
        /// <param name="cancellationToken">Для отмены задачи</param>
        /// <returns>Список подразделений</returns>
        public async Task<List<Unit>> ReadPathAsync(Guid id, CancellationToken cancellationToken)
        {
            // Открытие соединения с БД
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Текст запроса
            string commandText = "WITH RECURSIVE tree AS (\n" +
                                 "      SELECT * FROM OrgUnits\n" +
                                 "      WHERE Id=@Id\n" +
                                 "      UNION ALL\n" +
                                 "      SELECT ou.* FROM  OrgUnits ou\n" +
                                 "      JOIN tree t ON ou.Id = t.ParentId)\n" +
                                 "    SELECT * FROM tree";            
            // The recursive part starts at the given unit and repeatedly joins each row's ParentId
            // to the parent's Id, climbing until it reaches a unit whose ParentId is NULL. Because
            // UNION ALL keeps every row, the climb only stops if the hierarchy has no cycle in
            // ParentId. An unknown id yields an empty list.
            using var command = new NpgsqlCommand(commandText, dbConnection);
            {
                // Параметры запроса
                command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;

                // Результат
                var result = new List<Unit>();

                // Выполняем запрос
                using var reader = await command.ExecuteReaderAsync(cancellationToken);
                while (await reader.ReadAsync(cancellationToken)) 
                {
                    // Получаем результат
                    result.Add(reader.ReadOrgUnit());
                }

                // Переворачиваем
                result.Reverse();

                return result;
            }
        }

        /// <summary>
        /// Возвращает список подчиненных подразделений
        /// </summary>
        /// <param name="parentId">Идентификатор родительского подразделения,
        /// если Guid.Empty возвращаются корневые подразделения</param>
        /// <param name="cancellationToken">Для отмены задачи</param>
        /// <returns>Список подчиненных подразделений</returns>
        public async Task<List<Unit>> ReadAllChildUnitsAsync(Guid parentId, CancellationToken cancellationToken)
        {
            // Открытие соединения с БД
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Текст запроса
            string commandText = $"SELECT * FROM {Table.ORG_UNITS}\n" +
                                 $"     WHERE {Column.PARENT_ID} {(parentId != Guid.Empty ? $"= {Parameter.PARENT_ID}" : "IS NULL")}";
            // Guid.Empty selects the root units, which are those with a NULL ParentId. Any other
            // value selects the direct children of that unit only, not deeper descendants.
            using var command = new NpgsqlCommand(commandText, dbConnection);
            {  
                // Параметры запроса
                if (parentId != Guid.Empty) command.Parameters.Add($"{Parameter.PARENT_ID}", NpgsqlTypes.NpgsqlDbType.Uuid).Value = parentId;

                // Результат
                var result = new List<Unit>();

                // Выполняем запрос
                using var reader = await command.ExecuteReaderAsync(cancellationToken);
                while (await reader.ReadAsync(cancellationToken)) 
                {
                    // Получаем результат
                    result.Add(reader.ReadOrgUnit());
                }

                return result;
            }
        }

        /// <summary>
        /// Возвращает родительское подразделение для подразделения с заданным идентификатором
        /// </summary>
        /// <param name="id">Идентификатор подразделения</param>
        /// <param name="cancellationToken">Для отмены задачи</param>
        /// <returns>Родительское подразделение</returns>
        public async Task<Unit?> ReadParentUnitAsync(Guid id, CancellationToken cancellationToken)
        {
            // Открытие соединения с БД
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Текст запроса
            string commandText = "SELECT * FROM OrgUnits\n" +
                                 "     WHERE Id IN\n" +
                                 "           (SELECT ParentId FROM OrgUnits WHERE Id=@Id)";            
            using var command = new NpgsqlCommand(commandText, dbConnection);
            {
                // Параметры запроса
                command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;

                // Выполняем запрос
                using var reader = await command.ExecuteReaderAsync(cancellationToken);
                // A root unit has a NULL ParentId. "Id IN (NULL)" matches nothing, so a root gets
                // null here, just as an unknown id does.
                if (!await reader.ReadAsync(cancellationToken)) return null;

                // Получаем результат
                return reader.ReadOrgUnit();
            }
        }

        /// <summary>
        /// Возвращает список вышестоящих подразделений
        /// </summary>
        /// <param name="parentId">Идентификатор подразделения</param>
        /// <param name="cancellationToken">Для отмены задачи</param>
        /// <returns>Список вышестоящих подразделений</returns>
        public async Task<List<Unit>> ReadAllParentUnitsAsync(Guid parentId, CancellationToken cancellationToken)
        {
            // Открытие соединения с БД
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Текст запроса
            string commandText = "WITH RECURSIVE tree AS (\n" +
                                 "      SELECT * FROM OrgUnits\n" +
                                 "      WHERE Id=@Id\n" +
                                 "      UNION ALL\n" +
                                 "      SELECT ou.* FROM  OrgUnits ou\n" +
                                 "      JOIN tree t ON ou.Id = t.ParentId)\n" +
                                 "    SELECT * FROM tree WHERE Id != @Id";           
            // This is the same climb as in ReadPathAsync, but the requested unit itself is
            // filtered out. Only its ancestors remain, and a root unit gives an empty list.
            // Example: for A, B, C, asking for C collects B, A and returns A, B.
            using var command = new NpgsqlCommand(commandText, dbConnection);
            {
                // Параметры запроса
                command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = parentId;

                // Результат
                var result = new List<Unit>();

                // Выполняем запрос
                using var reader = await command.ExecuteReaderAsync(cancellationToken);
                while (await reader.ReadAsync(cancellationToken)) 
                {
                    // Получаем результат
                    result.Add(reader.ReadOrgUnit());
                }

                // Переворачиваем
                result.Reverse();

                return result;
            }
        }

        /// <summary>
        /// Осуществляет поиск подразделений по заданным параметрам
        /// </summary>
        /// <param name="options">Параметры поиска</param>
        /// <param name="cancellationToken">Для отмены задачи</param>
        /// <returns>Список подразделений</returns>
        public async Task<List<Unit>> SearchAllAsync(SearchOptions options, CancellationToken cancellationToken)
        {
            // Открытие соединения с БД
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Текст запроса
            string commandText = "SELECT * FROM OrgUnits\n" +
                                 "     WHERE Name ILIKE '%' || @Name || '%'";
            // Each id is written into the query text as a quoted string in "D" format, for example
            // '0f8fa2c1-...'. It is not passed as a parameter. When the Ids list is empty, no id
            // condition is added, so the name filter alone decides which units are returned.
            if (options.Ids.Count > 0) commandText += $" AND ({Column.ID} IN ({string.Join(", ", options.Ids.Select((item) => $"'{item.ToString("D")}'"))}))";                   
            using var command = new NpgsqlCommand(commandText, dbConnection);
            {
                // Параметры запроса
                command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Text).Value = options.Filter;

                // Результат
                var result = new List<Unit>();

                // Выполняем запрос
                using var reader = await command.ExecuteReaderAsync(cancellationToken);
                while (await reader.ReadAsync(cancellationToken)) 
                {
                    // Получаем результат
                    result.Add(reader.ReadOrgUnit());
                }

                return result;
            }
        }

        #endregion Чтение данных

        #region Обновление данных

        /// <summary>
        /// Обновляет подразделение в хранилище
        /// </summary>
        /// <param name="unit">Подразделение, новые значения параметров</param>
        /// <param name="cancellationToken">Для отмены задачи</param>
        public async Task UpdateAsync(Unit unit, CancellationToken cancellationToken)
        {
            // Открытие соединения с БД
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Текст запроса
            string commandText = "UPDATE OrgUnits\n" +
                                 "     SET Name = @Name,\n" +
                                 "         Description = @Description,\n" +
                                 "         ParentId = @ParentId,\n" +
                                 "         Code=@Code,\n" +
                                 "         Phone=@Phone,\n" +
                                 "         WebPage=@WebPage\n" +
                                 "     WHERE  Id=@Id";          
            // All columns except Id are overwritten. A null field in unit clears the stored value
            // rather than keeping the old one. If no row has this Id, zero rows are affected and
            // no error is raised.
            using var command = new NpgsqlCommand(commandText, dbConnection);
            {
                // Параметры запроса
                command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = unit.Id;
                command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Text).Value = unit.Name;
                command.Parameters.Add("@Description", NpgsqlTypes.NpgsqlDbType.Text).Value = unit.Description == null ? DBNull.Value : unit.Description;
                // Same rule as on insert: null or Guid.Empty becomes NULL, so moving a unit to the
                // root is done by passing either value.
                command.Parameters.Add("@ParentId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = unit.ParentId == null || unit.ParentId == Guid.Empty ? DBNull.Value : unit.ParentId;
                command.Parameters.Add("@Code", NpgsqlTypes.NpgsqlDbType.Text).Value = unit.Code == null ? DBNull.Value : unit.Code;
                command.Parameters.Add("@Phone", NpgsqlTypes.NpgsqlDbType.Varchar).Value = unit.Phone == null ? DBNull.Value : unit.Phone;
                command.Parameters.Add("@WebPage", NpgsqlTypes.NpgsqlDbType.Varchar).Value = unit.WebPage == null ? DBNull.Value : unit.WebPage;

                // Выполняем запрос
                await command.ExecuteNonQueryAsync(cancellationToken);
            }
        }

        #endregion Обновление данных

        #region Удаление данных

        /// <summary>
        /// Удаляет подразделение из хранилища
        /// </summary>
        /// <param name="id">Идентификатор подразделения</param>
        /// <param name="cancellationToken">Для отмены задачи</param>
        public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
        {
            // Открытие соединения с БД
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Текст запроса
            string commandText = "DELETE FROM OrgUnits\n" +
                                 "     WHERE Id = @Id";     
            // Deleting an id that does not exist affects zero rows and does not throw. Whether
            // child units still pointing to this unit block the delete depends on the table's
            // constraints.
            using var command = new NpgsqlCommand(commandText, dbConnection);
            {
                // Параметры запроса
                command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;

                // Выполняем запрос
                await command.ExecuteNonQueryAsync(cancellationToken);
            }
        }

        #endregion Удаление данных
    }
}
