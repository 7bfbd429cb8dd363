/*
 * Stores and reads products and their components in PostgreSQL through Npgsql. Every public method
 * opens its own connection from the shared Repository, runs one parameterized command and disposes
 * the connection, command and reader when it returns. Products sit in their own table. Web
 * servers, databases and app servers share the ProductsComponents table, told apart by a Type code
 * stored as a smallint that each component query, update and delete filters on. Web server and app
 * server details are packed into one Configuration text as newline-separated parts on write and
 * split back on read, while database configuration is stored as given. No calls share a
 * transaction, so a caller that checks existence and then writes does so in separate round trips
 * on separate connections.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories.DataModels;
using Npgsql;

#pragma warning disable CA1062 // Параметры внешних неоткрытых методов должны быть допустимыми

namespace Welletec.Common.Web.Repositories.PostgreSQL
{
    /// <summary>
    /// Keeps no per-call state in fields; each method works only on its own local connection,
    /// command and reader.
    /// </summary>
    internal class ProductsRepository : IProductsRepository
    {
        /// <summary>
        /// Source of open connections, never null after construction because the constructor
        /// rejects null.
        /// </summary>
        private readonly Repository _Repository;

        public ProductsRepository(Repository repository)
        {
            // A null argument fails here with ArgumentNullException instead of later with a
            // NullReferenceException on the first query.
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        /// <summary>
        /// Returns true when a Products row has this Id; no column values are read, only whether a
        /// row came back.
        /// </summary>
        public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            // LIMIT 1 lets the server stop at the first match; the Id column is selected only so
            // that a row can be returned.
            const string commandText =
                @"SELECT Id FROM Products
                     WHERE Id = @Id
                   LIMIT 1";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            // Bound as Uuid so the Guid arrives as a PostgreSQL uuid; the value travels as a
            // parameter and is never spliced into the SQL text.
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;

            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            // ReadAsync is true only if the one possible row is present; the reader, command and
            // connection are then disposed in reverse order of declaration as the method exits.
            return await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same check as ExistsAsync but on Name, using plain SQL equality against the parameter.
        /// </summary>
        public async Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT Id FROM Products
                     WHERE Name = @Name
                   LIMIT 1";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Text).Value = name;

            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            return await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the Product with this Id, or null when no row matches.
        /// </summary>
        public async Task<Product> ReadAsync(Guid id, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            // SELECT * hands every column to ReadProduct, so the row shape that method expects
            // must match the Products table; with no LIMIT, only the first returned row is mapped.
            const string commandText =
                @"SELECT * FROM Products
                     WHERE Id = @Id";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;

            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);

            // A missing row gives the caller null rather than an exception.
            if (!await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
                return null;

            // Maps the current row through the reader extension ReadProduct.
            return reader.ReadProduct();
        }

        /// <summary>
        /// Loads the whole Products table into memory; with no ORDER BY the row order is not fixed.
        /// </summary>
        public async Task<List<Product>> ReadAllAsync(CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT * FROM Products";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);

            List<Product> result = new List<Product>();
            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            // Each ReadAsync moves to the next row and the loop ends when it returns false, so an
            // empty table yields an empty list, never null.
            while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
                result.Add(reader.ReadProduct());

            return result;
        }

        /// <summary>
        /// Overwrites Name and Description of the row with product.Id; the affected-row count is
        /// discarded, so an Id with no row changes nothing and raises no error.
        /// </summary>
        public async Task UpdateAsync(Product product, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"UPDATE Products
                     SET Name = @Name,
                         Description = @Description
                     WHERE Id = @Id";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = product.Id;
            command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Text).Value = product.Name;
            // A null Description is sent as DBNull.Value so the column is set to SQL NULL.
            command.Parameters.Add("@Description", NpgsqlTypes.NpgsqlDbType.Text).Value = product.Description == null ? DBNull.Value : product.Description;

            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns one tuple per component of product id: the component Id, whether it belongs to
        /// at least one kit, and whether any session runs on a kit that contains it. There is no
        /// Type filter, so components of every type are included; a product with no components
        /// gives an empty list.
        /// </summary>
        public async Task<List<Tuple<Guid, bool, bool>>> ReadAllComponentsStatesAsync(Guid id, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            // The LEFT JOINs keep components with no kits or sessions; their joined columns are
            // NULL, which COUNT(DISTINCT ...) skips, giving 0. DISTINCT stops the kit count from
            // growing with sessions per kit. Example: a component in kits K1 and K2, with three
            // sessions on K1 and none on K2, joins to four rows and yields NumberOfKits 2 and
            // NumberOfSessions 3.
            const string commandText =
                @"SELECT ProductsComponents.Id AS ComponentId,
                          COUNT(DISTINCT ProductsKitsComponents.KitId) AS NumberOfKits,
                          COUNT(DISTINCT Sessions.Id) AS NumberOfSessions
                   FROM ProductsComponents
                     LEFT JOIN ProductsKitsComponents ON ProductsComponents.Id = ProductsKitsComponents.ComponentId
                     LEFT JOIN Sessions ON ProductsKitsComponents.KitId = Sessions.ProductsKitId
                   WHERE ProductsComponents.ProductId = @ProductId
                   GROUP BY ProductsComponents.Id;";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            // The product filter applies to ProductsComponents, so kits and sessions are reached
            // only through that product's components.
            command.Parameters.Add("@ProductId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;

            List<Tuple<Guid, bool, bool>> result = new List<Tuple<Guid, bool, bool>>();
            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
            {
                // Columns are read by position: 0 is ComponentId, 1 the kit count, 2 the session
                // count. Counts collapse to booleans, so the example above becomes (id, true,
                // true), and a component in no kit becomes (id, false, false).
                result.Add(new Tuple<Guid, bool, bool>
                (
                    reader.GetGuid(0),
                    reader.GetInt32(1) > 0,
                    reader.GetInt32(2) > 0
                ));
            }

            return result;
        }

        /// <summary>
        /// True only when the component exists and is a web server; an Id belonging to a database
        /// or app server component returns false.
        /// </summary>
        public async Task<bool> ExistsWebServerAsync(Guid id, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT Id FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type
                   LIMIT 1";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;
            // The enum is cast to byte and bound as smallint; CreateWebServerAsync writes this
            // same code and every other web server query filters on it, so all of them must use
            // the same value.
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;

            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            return await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Checks for a web server with this name within one product; the same name under another
        /// product or under another component type does not count.
        /// </summary>
        public async Task<bool> ExistsWebServerAsync(Guid productId, string name, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT Id FROM ProductsComponents
                     WHERE ProductId = @ProductId AND
                           Type = @Type AND
                           Name = @Name
                     LIMIT 1";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@ProductId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = productId;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;
            command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Varchar).Value = name;

            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            return await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Searches web servers of all products for one whose stored Configuration has identifier
        /// as its whole first line, which is the Identifier part written by CreateWebServerAsync
        /// and UpdateWebServerAsync.
        /// </summary>
        public async Task<bool> ExistsWebServerWithIdentifierAsync(string identifier, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            // left() takes the identifier's length plus one characters and compares them with
            // identifier followed by chr(10), the newline separator. Example: identifier abc
            // matches abc\nhost but not abcd\nhost, since the first four characters abcd differ
            // from abc\n; a row holding only abc with no newline never matches. A null identifier
            // makes the comparison NULL, so nothing matches.
            const string commandText =
                @"SELECT Id FROM ProductsComponents
                     WHERE Type = @Type AND
                           left(Configuration, length(@Configuration) + 1) = @Configuration || chr(10)
                     LIMIT 1";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;
            // One parameter feeds both the length() call and the comparison, so it is bound once.
            command.Parameters.Add("@Configuration", NpgsqlTypes.NpgsqlDbType.Varchar).Value = identifier;

            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            return await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Inserts a web server as a ProductsComponents row, with Type fixed to the web server code
        /// whatever the object holds.
        /// </summary>
        public async Task CreateWebServerAsync(ProductWebServer server, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            // The INSERT has no column list, so the values must follow the table's column order:
            // Id, ProductId, Type, Name, Configuration.
            const string commandText =
                @"INSERT INTO ProductsComponents
                     VALUES(@Id,
                            @ProductId,
                            @Type,
                            @Name,
                            @Configuration)";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = server.Id;
            command.Parameters.Add("@ProductId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = server.ProductId;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;
            command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Varchar).Value = server.Name;
            command.Parameters.Add("@Configuration", NpgsqlTypes.NpgsqlDbType.Text).Value = server.Identifier + '\n' + server.RemoteAddress;
            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the web server with this Id, or null when no web server row has it, rebuilding
        /// Identifier and RemoteAddress from Configuration.
        /// </summary>
        public async Task<ProductWebServer> ReadWebServerAsync(Guid id, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT * FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;

            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);

            if (!await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
                return null;

            // ReadProductComponent maps the generic row; the web server fields are derived from
            // its Configuration below.
            ProductComponent component = reader.ReadProductComponent();

            ProductWebServer server = new ProductWebServer
            {
                Id = component.Id,
                ProductId = component.ProductId,
                Name = component.Name,
            };

            // A null or empty Configuration leaves both Identifier and RemoteAddress unset.
            if (string.IsNullOrEmpty(component.Configuration) == false)
            {
                // Split breaks on every newline, not just the first.
                string[] strs = component.Configuration.Split('\n');

                // With two or more parts, the first is the Identifier and the second the address,
                // and further parts are dropped. Example: a\nb\nc gives Identifier a and
                // RemoteAddress b.
                if (strs.Length >= 2)
                {
                    server.Identifier = strs[0];
                    server.RemoteAddress = strs[1];
                }
                else
                {
                    // A single part, meaning no newline, is taken as the address alone and
                    // Identifier stays unset.
                    server.RemoteAddress = strs[0];
                }
            }

            return server;
        }

        /// <summary>
        /// Lists a product's web servers; an unknown product or one with no web servers gives an
        /// empty list.
        /// </summary>
        public async Task<List<ProductWebServer>> ReadAllWebServersByProductIdAsync(Guid productId, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT * FROM ProductsComponents
                     WHERE ProductId = @ProductId AND
                           Type = @Type";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@ProductId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = productId;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;

            List<ProductWebServer> result = new List<ProductWebServer>();
            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);

            while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
            {
                ProductComponent component = reader.ReadProductComponent();

                ProductWebServer server = new ProductWebServer
                {
                    Id = component.Id,
                    ProductId = component.ProductId,
                    Name = component.Name,
                };

                // Same decoding as in ReadWebServerAsync; any change to the packing format has to
                // be made in both readers and both writers together.
                if (string.IsNullOrEmpty(component.Configuration) == false)
                {
                    string[] strs = component.Configuration.Split('\n');

                    if(strs.Length >= 2)
                    {
                        server.Identifier = strs[0];
                        server.RemoteAddress = strs[1];
                    }
                    else
                    {
                        server.RemoteAddress = strs[0];
                    }
                }

                result.Add(server);
            }

            return result;
        }

        /// <summary>
        /// Rewrites ProductId, Name and Configuration of the web server row with server.Id. The
        /// Type filter leaves an Id of another component type untouched, and a missing row is not
        /// reported.
        /// </summary>
        public async Task UpdateWebServerAsync(ProductWebServer server, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"UPDATE ProductsComponents
                     SET ProductId = @ProductId,
                         Name = @Name,
                         Configuration = @Configuration
                     WHERE Id = @Id AND
                           Type = @Type";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = server.Id;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;
            command.Parameters.Add("@ProductId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = server.ProductId;
            command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Varchar).Value = server.Name;
            // Packs Configuration exactly as CreateWebServerAsync does, so the readers and
            // ExistsWebServerWithIdentifierAsync still recognise the row after an update.
            command.Parameters.Add("@Configuration", NpgsqlTypes.NpgsqlDbType.Text).Value = server.Identifier + '\n' + server.RemoteAddress;
            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes only when the row is a web server; an absent Id, or one of a different type,
        /// affects nothing and raises no error.
        /// </summary>
        public async Task DeleteWebServerAsync(Guid id, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"DELETE FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;
            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same check as ExistsWebServerAsync(id) but against the database type code.
        /// </summary>
        public async Task<bool> ExistsDatabaseAsync(Guid id, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT Id FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type
                   LIMIT 1";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;

            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            return await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Name lookup limited to one product and to database components.
        /// </summary>
        public async Task<bool> ExistsDatabaseAsync(Guid productId, string name, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT Id FROM ProductsComponents
                     WHERE ProductId = @ProductId AND
                           Type = @Type AND
                           Name = @Name
                     LIMIT 1";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@ProductId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = productId;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;
            command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Varchar).Value = name;

            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            return await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Inserts a database component; unlike the two server kinds, its Configuration is stored
        /// as given with no packing.
        /// </summary>
        public async Task CreateDatabaseAsync(ProductDatabase database, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            // Relies on the same column order as the other component INSERTs: Id, ProductId, Type,
            // Name, Configuration.
            const string commandText =
                @"INSERT INTO ProductsComponents
                     VALUES(@Id,
                            @ProductId,
                            @Type,
                            @Name,
                            @Configuration)";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = database.Id;
            command.Parameters.Add("@ProductId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = database.ProductId;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;
            command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Varchar).Value = database.Name;
            command.Parameters.Add("@Configuration", NpgsqlTypes.NpgsqlDbType.Text).Value = database.Configuration;
            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the database component with this Id, or null when no row of that type has it.
        /// </summary>
        public async Task<ProductDatabase> ReadDatabaseAsync(Guid id, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT * FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;

            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);

            if (!await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
                return null;

            ProductComponent component = reader.ReadProductComponent();

            // Configuration is copied through exactly as stored, with no splitting.
            return new ProductDatabase
            {
                Id = component.Id,
                ProductId = component.ProductId,
                Name = component.Name,
                Configuration = component.Configuration
            };
        }

        /// <summary>
        /// Lists a product's database components, each copied straight from the generic row; an
        /// empty list when there are none.
        /// </summary>
        public async Task<List<ProductDatabase>> ReadAllDatabasesByProductIdAsync(Guid productId, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT * FROM ProductsComponents
                     WHERE ProductId = @ProductId AND
                           Type = @Type";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@ProductId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = productId;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;

            List<ProductDatabase> result = new List<ProductDatabase>();
            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);

            while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
            {
                ProductComponent component = reader.ReadProductComponent();

                result.Add(new ProductDatabase
                {
                    Id = component.Id,
                    ProductId = component.ProductId,
                    Name = component.Name,
                    Configuration = component.Configuration
                });
            }

            return result;
        }

        /// <summary>
        /// Rewrites ProductId, Name and Configuration, so the same call can move a database to
        /// another product; limited to the database type and silent when no row matches.
        /// </summary>
        public async Task UpdateDatabaseAsync(ProductDatabase database, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"UPDATE ProductsComponents
                     SET ProductId = @ProductId,
                         Name = @Name,
                         Configuration = @Configuration
                     WHERE Id = @Id AND
                           Type = @Type";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = database.Id;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;
            command.Parameters.Add("@ProductId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = database.ProductId;
            command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Varchar).Value = database.Name;
            command.Parameters.Add("@Configuration", NpgsqlTypes.NpgsqlDbType.Text).Value = database.Configuration;
            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes only a database row with this Id; other types and absent Ids are untouched.
        /// </summary>
        public async Task DeleteDatabaseAsync(Guid id, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"DELETE FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;
            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// True only for an app server component with this Id.
        /// </summary>
        public async Task<bool> ExistsAppServerAsync(Guid id, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT Id FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type
                   LIMIT 1";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;

            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            return await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// App server name lookup within one product.
        /// </summary>
        public async Task<bool> ExistsAppServerAsync(Guid productId, string name, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT Id FROM ProductsComponents
                     WHERE ProductId = @ProductId AND
                           Type = @Type AND
                           Name = @Name
                     LIMIT 1";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@ProductId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = productId;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;
            command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Varchar).Value = name;

            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            return await reader.ReadAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Inserts an app server with Host and Port packed into Configuration.
        /// </summary>
        public async Task CreateAppServerAsync(ProductAppServer server, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"INSERT INTO ProductsComponents
                     VALUES(@Id,
                            @ProductId,
                            @Type,
                            @Name,
                            @Configuration)";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = server.Id;
            command.Parameters.Add("@ProductId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = server.ProductId;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;
            command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Varchar).Value = server.Name;
            // Port is written with the invariant culture so the text parses back the same way
            // under any thread culture. Example: Host app1 and Port 8080 store app1\n8080; a null
            // Host stores \n8080.
            command.Parameters.Add("@Configuration", NpgsqlTypes.NpgsqlDbType.Text).Value = server.Host + '\n' + server.Port.ToString(CultureInfo.InvariantCulture);
            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the app server with this Id, or null when no app server row has it, rebuilding
        /// Host and Port from Configuration.
        /// </summary>
        public async Task<ProductAppServer> ReadAppServerAsync(Guid id, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT * FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;

            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);

            if (!await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
                return null;

            ProductComponent component = reader.ReadProductComponent();

            ProductAppServer server = new ProductAppServer
            {
                Id = component.Id,
                ProductId = component.ProductId,
                Name = component.Name,
            };

            if (string.IsNullOrEmpty(component.Configuration) == false)
            {
                string[] strs = component.Configuration.Split('\n');

                // Unlike the web server readers, exactly two parts are required; one part, or
                // three or more, leave Host and Port at their defaults.
                if (strs.Length == 2)
                {
                    server.Host = strs[0];
                    // int.Parse throws FormatException if the second part is not an integer and
                    // OverflowException if it falls outside the int range; neither is caught here.
                    // The stored \n8080 reads back as an empty Host and Port 8080.
                    server.Port = int.Parse(strs[1], CultureInfo.InvariantCulture);
                }
            }

            return server;
        }

        /// <summary>
        /// Lists a product's app servers; an empty list when there are none.
        /// </summary>
        public async Task<List<ProductAppServer>> ReadAllAppServersByProductIdAsync(Guid productId, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"SELECT * FROM ProductsComponents
                     WHERE ProductId = @ProductId AND
                           Type = @Type";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@ProductId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = productId;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;

            List<ProductAppServer> result = new List<ProductAppServer>();
            using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);

            while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
            {
                ProductComponent component = reader.ReadProductComponent();

                ProductAppServer server = new ProductAppServer
                {
                    Id = component.Id,
                    ProductId = component.ProductId,
                    Name = component.Name,
                };

                // Same exact-two-parts decoding as ReadAppServerAsync, so one row with a port that
                // does not parse makes the whole call throw.
                if (string.IsNullOrEmpty(component.Configuration) == false)
                {
                    string[] strs = component.Configuration.Split('\n');

                    if(strs.Length == 2)
                    {
                        server.Host = strs[0];
                        server.Port = int.Parse(strs[1], CultureInfo.InvariantCulture);
                    }
                }

                result.Add(server);
            }

            return result;
        }

        /// <summary>
        /// Same update pattern as UpdateWebServerAsync, limited to the app server type and silent
        /// when no row matches.
        /// </summary>
        public async Task UpdateAppServerAsync(ProductAppServer server, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"UPDATE ProductsComponents
                     SET ProductId = @ProductId,
                         Name = @Name,
                         Configuration = @Configuration
                     WHERE Id = @Id AND
                           Type = @Type";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = server.Id;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;
            command.Parameters.Add("@ProductId", NpgsqlTypes.NpgsqlDbType.Uuid).Value = server.ProductId;
            command.Parameters.Add("@Name", NpgsqlTypes.NpgsqlDbType.Varchar).Value = server.Name;
            // Packs Host and Port exactly as CreateAppServerAsync does, so the readers can parse
            // the row after the update.
            command.Parameters.Add("@Configuration", NpgsqlTypes.NpgsqlDbType.Text).Value = server.Host + '\n' + server.Port.ToString(CultureInfo.InvariantCulture);
            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes only an app server row with this Id; other types and absent Ids are untouched
        /// and raise no error.
        /// </summary>
        public async Task DeleteAppServerAsync(Guid id, CancellationToken cancellationToken)
        {
            using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken).ConfigureAwait(false);

            const string commandText =
                @"DELETE FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";

            using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            command.Parameters.Add("@Id", NpgsqlTypes.NpgsqlDbType.Uuid).Value = id;
            command.Parameters.Add("@Type", NpgsqlTypes.NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;
            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }
    }
}
