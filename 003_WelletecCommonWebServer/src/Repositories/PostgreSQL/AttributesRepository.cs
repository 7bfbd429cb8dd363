/*
 * Reads and writes rows of the PostgreSQL Attributes table for the attribute data model. Every
 * public method opens its own connection from the shared Repository and builds one parameterized
 * NpgsqlCommand. It then runs the command, and the connection, command and reader are disposed
 * when the method returns, so calls need no order and keep no state between them. Lookups, update
 * and delete match Name with the case-insensitive ~~* pattern operator on a value passed through
 * EscapeLikePattern, so names compare literally while ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Common.Web.Repositories.DataModels;
using DataModel = Welletec.Common.Web.Repositories.DataModels.Attribute;

namespace Welletec.Common.Web.Repositories.PostgreSQL
{
    /// <summary>
    /// Репозиторий для доступа к атрибутам.
    /// </summary>
    internal class AttributesRepository : IAttributesRepository
    {
        /// <summary>
        /// Хранилище.
        /// </summary>
        private readonly Repository _Repository;

        /// <summary>
        /// Инициализация нового экземпляра <see cref="AttributesRepository"/>.
        /// </summary>
        /// <param name="repository">Хранилище.</param>
        public AttributesRepository(Repository repository)
        {
            // Null is rejected here so that every method can use the repository without checking
            // it.
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }


        public async Task<bool> ExistsAsync(string name, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            // LIMIT 1 stops at the first case-insensitive match; the caller only learns whether
            // any row exists, and the Name value that is read is ignored.
            const string sql =
                @"SELECT Name FROM Attributes
                     WHERE Name ~~* @Name
                   LIMIT 1";

            using var command = new NpgsqlCommand(sql, dbConnection);
            command.Parameters.Add(@"@Name", NpgsqlDbType.Text).Value = EscapeLikePattern(name);

            using var reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            bool found = await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
            return found;
        }


        public async Task CreateAsync(DataModel attr, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            // The insert lists no columns, so values are taken in the table's column order: Name,
            // Description, Applicability. Any database error is not caught here and propagates to
            // the caller.
            const string sql =
                @"INSERT INTO Attributes 
                     VALUES(@Name, @Description, @Applicability)";

            using var command = new NpgsqlCommand(sql, dbConnection);
            command.Parameters.Add(@"@Name", NpgsqlDbType.Text).Value = attr.Name;
            // A null Description is sent as DBNull.Value so that the column receives SQL NULL.
            command.Parameters.Add(@"@Description", NpgsqlDbType.Text).Value =
                (attr.Description is not null) ? attr.Description : DBNull.Value;
            command.Parameters.Add(@"@Applicability", NpgsqlDbType.Smallint).Value = attr.Applicability;

            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }


        public async Task<DataModel> ReadAsync(string name, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            // There is no ORDER BY, so if several names match ignoring case, the database decides
            // which row comes first. Only that row is mapped, and null is returned when nothing
            // matches.
            const string sql =
                @"SELECT * FROM Attributes
                     WHERE Name ~~* @Name";

            using var command = new NpgsqlCommand(sql, dbConnection);
            command.Parameters.Add(@"@Name", NpgsqlDbType.Text).Value = EscapeLikePattern(name);

            using var reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            bool found = await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
            return (found) ? reader.ReadAttribute() : null;
        }


        public async Task<int?> ReadApplicabilityAsync(string name, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string sql =
                @"SELECT Applicability FROM Attributes
                     WHERE Name ~~* @Name";

            using var command = new NpgsqlCommand(sql, dbConnection);
            command.Parameters.Add(@"@Name", NpgsqlDbType.Text).Value = EscapeLikePattern(name);

            using var reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            bool found = await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
            // The first column is read as a byte and widened to int?; null means no row matched.
            return (found) ? reader.GetByte(0) : null;
        }


        public async Task<List<DataModel>> ReadAllAsync(CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string sql =
                @"SELECT * FROM Attributes";

            using var command = new NpgsqlCommand(sql, dbConnection);
            var result = new List<DataModel>();

            using var reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            // Rows are mapped one by one, so an empty table gives an empty list, never null.
            while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
                result.Add(reader.ReadAttribute());
            return result;
        }


        public async Task<List<DataModel>> ReadAllByApplicabilityAsync(byte applicability,
            CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            // A row is kept when its flags share at least one bit with the mask. With
            // @Applicability 5 (binary 101), a row holding 4 matches because 5 & 4 = 4, while a
            // row holding 2 does not because 5 & 2 = 0. A mask of 0 matches nothing.
            const string sql =
                @"SELECT * FROM Attributes
                     WHERE Applicability & @Applicability > 0";

            using var command = new NpgsqlCommand(sql, dbConnection);
            command.Parameters.Add(@"@Applicability", NpgsqlDbType.Smallint).Value = applicability;
            var result = new List<DataModel>();

            using var reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
                result.Add(reader.ReadAttribute());
            return result;
        }


        public async Task UpdateAsync(DataModel attr, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            // Name is only used to find rows and is not rewritten. Every row that matches ignoring
            // case is updated, and no match changes nothing without raising an error.
            const string sql =
                @"UPDATE Attributes
                     SET Description = @Description,
                         Applicability = @Applicability 
                     WHERE Name ~~* @Name";

            using var command = new NpgsqlCommand(sql, dbConnection);
            command.Parameters.Add(@"@Name", NpgsqlDbType.Text).Value = EscapeLikePattern(attr.Name);
            command.Parameters.Add(@"@Description", NpgsqlDbType.Text).Value =
                (attr.Description is not null) ? attr.Description : DBNull.Value;
            command.Parameters.Add(@"@Applicability", NpgsqlDbType.Smallint).Value = attr.Applicability;

            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }


        /// <summary>
        /// Escapes pattern characters so that the name is matched literally (ignoring case).
        /// </summary>
        private static string EscapeLikePattern(string name)
        {
            // Backslash is doubled first because it is the pattern's default escape character;
            // doubling it later would also double the backslashes just added for % and _. For
            // example, a_b%c becomes a\_b\%c. A null name returns null, since ?. skips the whole
            // chain.
            return name?.Replace(@"\", @"\\").Replace("%", @"\%").Replace("_", @"\_");
        }


        public async Task DeleteAsync(string name, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            // Uses a case-insensitive match with pattern characters escaped, so every row whose name
            // equals it ignoring case is deleted. No match is not an error.
            const string sql =
                @"DELETE FROM Attributes
                     WHERE Name ~~* @Name";

            using var command = new NpgsqlCommand(sql, dbConnection);
            command.Parameters.Add(@"@Name", NpgsqlDbType.Text).Value = EscapeLikePattern(name);

            // The affected row count returned by ExecuteNonQueryAsync is discarded.
            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }
    }
}
