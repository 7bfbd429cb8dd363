/*
 * Stores products and their components in SQL Server through parameterized ADO.NET commands.
 * Product rows live in a Products table. Web servers, databases and application servers all share
 * one ProductsComponents table and are told apart by a tinyint Type column: each kind-specific
 * method writes that value on insert and filters on it for reads, updates and deletes. Web and
 * application servers pack two values into the single Configuration text column as two
 * newline-separated lines and unpack them on read, while databases keep Configuration as given.
 * Each data method opens its own connection from the shared Repository, runs one statement, and
 * disposes reader, command and connection when it returns.
 */
using Welletec.Common.Web.Repositories.DataModels;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Globalization;

namespace Welletec.Common.Web.Repositories.MsSQL
{
    ///<inheritdoc/>
    internal class ProductsRepository : IProductsRepository
    {
        /// <summary>
        /// Source of connections for every data method; each method gets a fresh open connection
        /// and holds it only until that method returns.
        /// </summary>
        private readonly Repository _Repository;

        /// <summary>
        /// Конструктор
        /// </summary>
        public ProductsRepository(Repository repository)
        {
            // A missing Repository fails here, at construction, rather than later at the first
            // query.
            _Repository = repository ??
                          throw new ArgumentNullException(nameof(repository));
        }

        ///<inheritdoc/>
        public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
        {
            // The using declarations dispose the reader, then the command, then the connection
            // when the method ends, so nothing stays open between calls. Each call is its own
            // round trip, and no transaction spans two methods: a check made by one method and a
            // write made by another are separate statements.
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // TOP 1 lets the server stop at the first match, since only the presence of a row
            // matters, not the count.
            using var command = new SqlCommand("SELECT TOP 1 Id FROM Products" +
                                               "\n                     WHERE Id = @Id", dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            // ReadAsync returns true only when at least one row came back, and that is the whole
            // answer.
            return await reader.ReadAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Name is matched with SQL equality, so case sensitivity follows the column's
            // collation, and SQL Server ignores trailing spaces when comparing strings.
            using var command = new SqlCommand("SELECT TOP 1 Id FROM Products" +
                                               "\n                     WHERE Name = @Name", dbConnection);
            command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task<Product?> ReadAsync(Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // SELECT * takes the column set and order from the table, and ReadProduct converts the
            // current row in that shape into the returned Product.
            using var command = new SqlCommand("SELECT * FROM Products" +
                                               "\n                     WHERE Id = @Id", dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            // An unknown id yields null rather than an exception.
            if (!await reader.ReadAsync(cancellationToken))
                return null;
            return reader.ReadProduct();
        }

        ///<inheritdoc/>
        public async Task<List<Product>> ReadAllAsync(CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // There is no filter or ordering, so the list holds every product row in whatever
            // order the server returns it. It is empty, not null, when the table has no rows.
            using var command = new SqlCommand("SELECT * FROM Products", dbConnection);
            var result = new List<Product>();
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            while (await reader.ReadAsync(cancellationToken))
                result.Add(reader.ReadProduct());
            return result;
        }

        ///<inheritdoc/>
        public async Task UpdateAsync(Product product, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Only Name and Description are written, with Id used solely as the key. If no product
            // has this Id, the statement affects zero rows, and because the affected count is
            // discarded, the call completes without error.
            using var command = new SqlCommand("UPDATE Products" +
                                               "\n                     SET Name = @Name,\n                         " +
                                               "Description = @Description\n                     " +
                                               "WHERE Id = @Id", dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = product.Id;
            command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = product.Name;
            // ADO.NET treats a parameter whose Value is null as not supplied, so a missing
            // description is sent as DBNull.Value to store SQL NULL.
            command.Parameters.Add("@Description", SqlDbType.NVarChar).Value =
                product.Description is null ? DBNull.Value : product.Description;
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task<List<Tuple<Guid, bool, bool>>> ReadAllComponentsStatesAsync(Guid id, CancellationToken cancellationToken) 
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Lists every component of the product with two usage counts. The LEFT JOINs keep
            // components that belong to no kit, or whose kits have no sessions, and COUNT over
            // only NULLs gives 0 for them. DISTINCT stops each count from being multiplied by the
            // other join. Example: a component in kits K1 and K2, with two sessions on K1,
            // produces the rows (K1,S1), (K1,S2) and (K2,NULL), which count as 2 kits and 2
            // sessions. A component in no kit counts 0 and 0.
            using var command = new SqlCommand("SELECT ProductsComponents.Id AS ComponentId,\n                          " +
                                               "COUNT(DISTINCT ProductsKitsComponents.KitId) AS NumberOfKits,\n     " +
                                               "                     COUNT(DISTINCT Sessions.Id) AS NumberOfSessions" +
                                               "\n                   " +
                                               "FROM ProductsComponents\n                     " +
                                               "LEFT JOIN ProductsKitsComponents ON ProductsComponents.Id = ProductsKitsComponents.ComponentId\n " +
                                               "                    LEFT JOIN Sessions ON ProductsKitsComponents.KitId = Sessions.ProductsKitId" +
                                               "\n                   WHERE ProductsComponents.ProductId = @ProductId" +
                                               "\n                   GROUP BY ProductsComponents.Id;", dbConnection);
            command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = id;

            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            var result = new List<Tuple<Guid, bool, bool>>();
            // Each tuple is (component id, used by at least one kit, used by at least one
            // session); the counts become flags by comparison with zero.
            while (await reader.ReadAsync(cancellationToken))
                result.Add(new Tuple<Guid, bool, bool>(reader.GetGuid(0), 
                    reader.GetInt32(1) > 0, 
                    reader.GetInt32(2) > 0));
            return result;
        }

        ///<inheritdoc/>
        public async Task<bool> ExistsWebServerAsync(Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // The Type condition stops an id that belongs to another kind of component from
            // counting as a web server.
            using var command = new SqlCommand("SELECT TOP 1 Id FROM ProductsComponents" +
                                               "\n                     " +
                                               "WHERE Id = @Id AND\n                    " +
                                               "       Type = @Type", dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = 
                (byte)ProductComponentType.WebServer;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task<bool> ExistsWebServerAsync(Guid productId, string name, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Matches a web server by name within one product only. The same name under another
            // product, or on another component kind, does not count.
            using var command = new SqlCommand("SELECT TOP 1 Id FROM ProductsComponents" +
                                               "\n                     WHERE " +
                                               "ProductId = @ProductId AND\n                           " +
                                               "Type = @Type AND\n                           Name = @Name", 
                                               dbConnection);
            command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = productId;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = 
                (byte)ProductComponentType.WebServer;
            command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task<bool> ExistsWebServerWithIdentifierAsync(string identifier, CancellationToken cancellationToken)
        {
            // Unlike the name check, this lookup is not limited to one product: it searches the
            // web servers of every product.
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // The identifier is stored as the first line of Configuration; only web servers are checked.
            using var command = new SqlCommand("SELECT TOP 1 Id FROM ProductsComponents" +
                                               "\n                     WHERE Type = @Type AND " +
                                               "LEFT(Configuration, LEN(@Configuration + 'x')) = @Configuration + CHAR(10)", dbConnection);
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value =
                (byte)ProductComponentType.WebServer;
            // The identifier is compared with the start of Configuration plus the newline that the
            // create and update methods write after it. LEN drops trailing spaces, so the query
            // measures @Configuration + 'x' to get the identifier length plus one. For identifier
            // ab, LEN('abx') = 3, and LEFT(Configuration, 3) must equal ab followed by CHAR(10).
            // Requiring the newline keeps ab from matching a stored abc.
            command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value = identifier;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task CreateWebServerAsync(ProductWebServer server, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // VALUES has no column list, so the five parameters bind by position, and their order
            // here has to match the column order of ProductsComponents.
            using var command = new SqlCommand("INSERT INTO ProductsComponents" +
                                               "\n                     VALUES(@Id,\n                  " +
                                               "          @ProductId,\n                            " +
                                               "@Type,\n                            " +
                                               "@Name,\n                            " +
                                               "@Configuration)", dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = server.Id;
            command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = server.ProductId;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.WebServer;
            command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = server.Name;
            // Identifier and RemoteAddress are packed into one column as two lines, the layout
            // that the read methods split and the identifier lookup matches. Example: identifier A
            // and address B are stored as A, newline, B. C# concatenates a null part as empty
            // text, so a null Identifier is stored as an empty first line.
            command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value = 
                server.Identifier + "\n" +
                server.RemoteAddress;
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task<ProductWebServer?> ReadWebServerAsync(Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Because of the Type filter, a database or application server row with this id comes
            // back as null, not as a web server.
            using var command = new SqlCommand("SELECT * FROM ProductsComponents" +
                                               "\n                     " +
                                               "WHERE Id = @Id AND\n                    " +
                                               "       Type = @Type", dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = 
                (byte)ProductComponentType.WebServer;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            if (!await reader.ReadAsync(cancellationToken))
                return null;
            // ReadProductComponent supplies the shared columns of the current row; the web-server
            // fields are then derived from Configuration below.
            var common = reader.ReadProductComponent();
            var result = new ProductWebServer
            {
                Id = common.Id,
                ProductId = common.ProductId,
                Name = common.Name,
            };
            // A null or empty Configuration leaves Identifier and RemoteAddress at the
            // ProductWebServer defaults.
            if (string.IsNullOrEmpty(common.Configuration))
                return result;
            // With two or more lines, the first is the identifier and the second the address, and
            // any further lines are ignored. A single line is taken as the address alone. Example:
            // A newline B gives Identifier A and RemoteAddress B, while plain B gives only
            // RemoteAddress B. A row created with a null Identifier starts with a newline, so it
            // reads back with an empty Identifier.
            var query = common.Configuration.Split('\n');
            if (query.Length >= 2)
            {
                result.Identifier = query[0];
                result.RemoteAddress = query[1];
            }
            else
                result.RemoteAddress = query[0];
            return result;
        }

        ///<inheritdoc/>
        public async Task<List<ProductWebServer>> ReadAllWebServersByProductIdAsync(Guid productId, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Returns an empty list both when the product has no web servers and when the product
            // does not exist; the two cases are not told apart.
            using var command = new SqlCommand("SELECT * FROM ProductsComponents" +
                                               "\n                     WHERE " +
                                               "ProductId = @ProductId AND" +
                                               "\n                           Type = @Type", 
                                               dbConnection);
            command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = productId;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value =
                (byte)ProductComponentType.WebServer;
            var result = new List<ProductWebServer>();
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            while (await reader.ReadAsync(cancellationToken))
            {
                // Applies the same unpacking as ReadWebServerAsync to each row. A change to the
                // Configuration layout has to be made here, there, and in the create and update
                // methods.
                var common = reader.ReadProductComponent();
                var server = new ProductWebServer
                {
                    Id = common.Id,
                    ProductId = common.ProductId,
                    Name = common.Name,
                };
                if (!string.IsNullOrEmpty(common.Configuration))
                {
                    var query = common.Configuration.Split('\n');
                    if (query.Length >= 2)
                    {
                        server.Identifier = query[0];
                        server.RemoteAddress = query[1];
                    }
                    else
                        server.RemoteAddress = query[0];
                }
                result.Add(server);
            }
            return result;
        }

        ///<inheritdoc/>
        public async Task UpdateWebServerAsync(ProductWebServer server, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Type is in the WHERE clause but not in SET, so the row keeps its kind, and an id of
            // another component kind updates nothing. ProductId is rewritten, so this call can
            // move the server to another product.
            using var command = new SqlCommand("UPDATE ProductsComponents" +
                                               "\n                     SET " +
                                               "ProductId = @ProductId,\n                         " +
                                               "Name = @Name,\n                         " +
                                               "Configuration = @Configuration" +
                                               "\n                     WHERE Id = @Id AND" +
                                               "\n                           Type = @Type", 
                                               dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = server.Id;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.WebServer;
            command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = server.ProductId;
            command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = server.Name;
            // Writes the same two-line layout as CreateWebServerAsync, so the row stays readable
            // by the read methods and findable by identifier.
            command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value = 
                server.Identifier + "\n" +
                server.RemoteAddress;
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task DeleteWebServerAsync(Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Deletes only when the id belongs to a web server. An unknown id, or one of another
            // kind, affects zero rows and raises no error.
            using var command = new SqlCommand("DELETE FROM ProductsComponents" +
                                               "\n                     WHERE Id = @Id AND" +
                                               "\n                           Type = @Type", 
                                               dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.WebServer;
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task<bool> ExistsDatabaseAsync(Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // The same existence check as for web servers, here restricted to rows of the Database
            // type.
            using var command = new SqlCommand("SELECT TOP 1 Id FROM ProductsComponents" +
                                               "\n                     " +
                                               "WHERE Id = @Id AND\n                    " +
                                               "       Type = @Type", dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value =
                (byte)ProductComponentType.Database;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task<bool> ExistsDatabaseAsync(Guid productId, string name, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Name uniqueness is checked per product and only among databases, so a web server
            // with the same name does not match.
            using var command = new SqlCommand("SELECT TOP 1 Id FROM ProductsComponents" +
                                               "\n                     WHERE " +
                                               "ProductId = @ProductId AND\n                           " +
                                               "Type = @Type AND\n                           Name = @Name", 
                                               dbConnection);
            command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = productId;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value =
                (byte)ProductComponentType.Database;
            command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task CreateDatabaseAsync(ProductDatabase database, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Positional VALUES again, so the parameter order must match the table's column order.
            using var command = new SqlCommand("INSERT INTO ProductsComponents" +
                                               "\n                     VALUES(@Id,\n                  " +
                                               "          @ProductId,\n                            " +
                                               "@Type,\n                            " +
                                               "@Name,\n                            " +
                                               "@Configuration)", dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = database.Id;
            command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = database.ProductId;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.Database;
            command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = database.Name;
            // Databases store Configuration unchanged, with no packing, so the read methods return
            // exactly what was written here.
            command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value = database.Configuration;
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task<ProductDatabase?> ReadDatabaseAsync(Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Filtered on Database type, so an id of a server component returns null.
            using var command = new SqlCommand("SELECT * FROM ProductsComponents" +
                                               "\n                     " +
                                               "WHERE Id = @Id AND\n                    " +
                                               "       Type = @Type", dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value =
                (byte)ProductComponentType.Database;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            if (!await reader.ReadAsync(cancellationToken))
                return null;
            // Configuration is copied straight through, including null, with none of the splitting
            // done for the server kinds.
            var common = reader.ReadProductComponent();
            return new ProductDatabase
            {
                Id = common.Id,
                ProductId = common.ProductId,
                Name = common.Name,
                Configuration = common.Configuration,
            };
        }

        ///<inheritdoc/>
        public async Task<List<ProductDatabase>> ReadAllDatabasesByProductIdAsync(Guid productId, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Returns an empty list when the product has no databases.
            using var command = new SqlCommand("SELECT * FROM ProductsComponents" +
                                               "\n                     WHERE " +
                                               "ProductId = @ProductId AND" +
                                               "\n                           Type = @Type",
                                               dbConnection);
            command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = productId;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value =
                (byte)ProductComponentType.Database;
            var result = new List<ProductDatabase>();
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            while (await reader.ReadAsync(cancellationToken))
            {
                var common = reader.ReadProductComponent();
                result.Add(new ProductDatabase
                {
                    Id = common.Id,
                    ProductId = common.ProductId,
                    Name = common.Name,
                    Configuration = common.Configuration,
                });
            }
            return result;
        }

        ///<inheritdoc/>
        public async Task UpdateDatabaseAsync(ProductDatabase database, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Type appears in both SET and WHERE with the same parameter, so the assignment leaves
            // it unchanged; the WHERE clause is what confines the update to database rows.
            using var command = new SqlCommand("UPDATE ProductsComponents" +
                                               "\n                     SET " +
                                               "ProductId = @ProductId,\n                         " +
                                               "Type = @Type,\n                         Name = @Name,\n    " +
                                               "                     Configuration = @Configuration" +
                                               "\n                     " +
                                               "WHERE Id = @Id AND" +
                                               "\n                           Type = @Type", dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = database.Id;
            command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = database.ProductId;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.Database;
            command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = database.Name;
            command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value = database.Configuration;
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task DeleteDatabaseAsync(Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Only database rows are deleted; any other id affects zero rows and the count is
            // ignored.
            using var command = new SqlCommand("DELETE FROM ProductsComponents" +
                                               "\n                     WHERE Id = @Id AND" +
                                               "\n                           Type = @Type", 
                                               dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.Database;
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task<bool> ExistsAppServerAsync(Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Existence check restricted to rows of the ApplicationServer type.
            using var command = new SqlCommand("SELECT TOP 1 Id FROM ProductsComponents" +
                                               "\n                     " +
                                               "WHERE Id = @Id AND\n                    " +
                                               "       Type = @Type", dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value =
                (byte)ProductComponentType.ApplicationServer;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task<bool> ExistsAppServerAsync(Guid productId, string name, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Matches an application server by name within the given product only.
            using var command = new SqlCommand("SELECT TOP 1 Id FROM ProductsComponents" +
                                               "\n                     WHERE " +
                                               "ProductId = @ProductId AND\n                           " +
                                               "Type = @Type AND\n                           Name = @Name",
                                               dbConnection);
            command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = productId;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value =
                (byte)ProductComponentType.ApplicationServer;
            command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task CreateAppServerAsync(ProductAppServer server, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Positional VALUES, in the same parameter order as the other component inserts.
            using var command = new SqlCommand("INSERT INTO ProductsComponents" +
                                               "\n                     VALUES(@Id,\n                  " +
                                               "          @ProductId,\n                            " +
                                               "@Type,\n                            " +
                                               "@Name,\n                            " +
                                               "@Configuration)", dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = server.Id;
            command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = server.ProductId;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value =
                (byte)ProductComponentType.ApplicationServer;
            command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = server.Name;
            // Host and Port share Configuration as two lines. Port is formatted with the invariant
            // culture so that int.Parse with the same culture reads back plain digits. Example:
            // host H and port 8080 are stored as H, newline, 8080. A null Host becomes an empty
            // first line.
            command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value =
                server.Host + "\n" +
                server.Port.ToString(CultureInfo.InvariantCulture);
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task<ProductAppServer?> ReadAppServerAsync(Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Filtered on the ApplicationServer type, so ids of other kinds return null.
            using var command = new SqlCommand("SELECT * FROM ProductsComponents" +
                                               "\n                     " +
                                               "WHERE Id = @Id AND\n                    " +
                                               "       Type = @Type", dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value =
                (byte)ProductComponentType.ApplicationServer;
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            if (!await reader.ReadAsync(cancellationToken))
                return null;
            var common = reader.ReadProductComponent();
            var result = new ProductAppServer
            {
                Id = common.Id,
                ProductId = common.ProductId,
                Name = common.Name,
            };
            if (string.IsNullOrEmpty(common.Configuration))
                return result;
            // Only a value with exactly two lines is unpacked. One line, or three or more, leaves
            // Host and Port at their defaults. Example: H newline 8080 gives Host H and Port 8080.
            var query = common.Configuration.Split('\n');
            if (query.Length == 2)
            {
                result.Host = query[0];
                // int.Parse throws FormatException for a second line that is not an integer, and
                // OverflowException for one beyond the int range; neither is caught, so the
                // exception leaves this method.
                result.Port = int.Parse(query[1], CultureInfo.InvariantCulture);
            }
            return result;
        }

        ///<inheritdoc/>
        public async Task<List<ProductAppServer>> ReadAllAppServersByProductIdAsync(Guid productId, 
            CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Returns an empty list when the product has no application servers.
            using var command = new SqlCommand("SELECT * FROM ProductsComponents" +
                                               "\n                     " +
                                               "WHERE ProductId = @ProductId AND" +
                                               "\n                           Type = @Type", 
                                               dbConnection);
            command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = productId;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value =
                (byte)ProductComponentType.ApplicationServer;
            var result = new List<ProductAppServer>();
            using var reader = await command.ExecuteReaderAsync(cancellationToken);
            while (await reader.ReadAsync(cancellationToken))
            {
                var common = reader.ReadProductComponent();
                var server = new ProductAppServer
                {
                    Id = common.Id,
                    ProductId = common.ProductId,
                    Name = common.Name,
                };
                if (!string.IsNullOrEmpty(common.Configuration))
                {
                    var query = common.Configuration.Split('\n');
                    // Same exactly-two-lines rule as ReadAppServerAsync. A row whose port line
                    // fails int.Parse makes the whole list call throw rather than skipping that
                    // server.
                    if (query.Length == 2)
                    {
                        server.Host = query[0];
                        server.Port = int.Parse(query[1], CultureInfo.InvariantCulture);
                    }
                }
                result.Add(server);
            }
            return result;
        }

        ///<inheritdoc/>
        public async Task UpdateAppServerAsync(ProductAppServer server, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Type is only in WHERE, so the component keeps its kind, while ProductId, Name and
            // Configuration are all replaced.
            using var command = new SqlCommand("UPDATE ProductsComponents" +
                                               "\n                     SET " +
                                               "ProductId = @ProductId,\n                         " +
                                               "Name = @Name,\n                         " +
                                               "Configuration = @Configuration" +
                                               "\n                     WHERE Id = @Id AND" +
                                               "\n                           Type = @Type", 
                                               dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = server.Id;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value =
                (byte)ProductComponentType.ApplicationServer;
            command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = server.ProductId;
            command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = server.Name;
            // The same Host, newline, invariant Port layout as CreateAppServerAsync, so the read
            // methods can parse it back.
            command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value =
                server.Host + "\n" +
                server.Port.ToString(CultureInfo.InvariantCulture);
            await command.ExecuteNonQueryAsync(cancellationToken);
        }

        ///<inheritdoc/>
        public async Task DeleteAppServerAsync(Guid id, CancellationToken cancellationToken)
        {
            using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
            // Deletes only application server rows; other ids affect zero rows without error.
            using var command = new SqlCommand("DELETE FROM ProductsComponents" +
                                               "\n                     WHERE Id = @Id AND" +
                                               "\n                           Type = @Type", 
                                               dbConnection);
            command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
            command.Parameters.Add("@Type", SqlDbType.TinyInt).Value =
                (byte)ProductComponentType.ApplicationServer;
            await command.ExecuteNonQueryAsync(cancellationToken);
        }
    }
}
