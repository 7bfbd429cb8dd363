// PostgreSQL port of 055's ProductsKitsRepository (same queries; PostgreSQL types and LIMIT).
using Welletec.Common.Web.Repositories.DataModels;
using System.Globalization;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Common.Web.Repositories.PostgreSQL
{
    /// <summary>
    /// Each method opens its own connection and disposes it before returning, so no state is shared
    /// between calls.
    /// </summary>
    internal class ProductsKitsRepository : IProductsKitsRepository
    {
        private readonly Repository _Repository;

        public ProductsKitsRepository(Repository repository)
        {
            _Repository = repository;
        }

        /// <summary>
        /// Returns true when at least one row has this Id.
        /// </summary>
        public async Task<bool> ExistsAsync(
            Guid id,
            CancellationToken cancellationToken)
        {
            await using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            string commandText =
                $@"SELECT Id FROM ProductsKits
                     WHERE Id = @Id";
            await using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            _ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
            await using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }

        /// <summary>
        /// The name match follows the column's collation, so whether it is case sensitive is
        /// decided by the database.
        /// </summary>
        public async Task<bool> ExistsByNameAsync(
            string name,
            CancellationToken cancellationToken)
        {
            await using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            string commandText =
                $@"SELECT Id FROM ProductsKits
                     WHERE Name = @Name";
            await using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            // The NVarChar parameter is added without a size, so its size is inferred from the
            // value.
            _ = command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = name;
            await using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
            return await reader.ReadAsync(cancellationToken);
        }

        public async Task CreateAsync(ProductsKit config, CancellationToken cancellationToken)
        {
            await using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // The INSERT has no column list, so the values must follow the table's column order,
            // Id then Name.
            string commandText =
                $@"INSERT INTO ProductsKits
                     VALUES(@Id,
                            @Name)";
            await using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            _ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = config.Id;
            _ = command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = config.Name;
            _ = await command.ExecuteNonQueryAsync(cancellationToken);
        }

        /// <summary>
        /// Returns null when no kit has this id.
        /// </summary>
        public async Task<ProductsKit?> ReadAsync(Guid id, CancellationToken cancellationToken)
        {
            await using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            string commandText =
                $@"SELECT * FROM ProductsKits
                     WHERE Id = @Id";
            await using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            _ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
            await using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
            // Only the first row is read. Id is expected to be unique.
            if (!await reader.ReadAsync(cancellationToken))
            {
                return null;
            }

            return reader.ReadProductsKit();
        }

        public async Task<List<ProductsKit>> ReadAllAsync(CancellationToken cancellationToken)
        {
            await using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            string commandText =
                $@"SELECT * FROM ProductsKits";
            await using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            List<ProductsKit> result = new List<ProductsKit>();
            await using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
            while (await reader.ReadAsync(cancellationToken))
            {
                result.Add(reader.ReadProductsKit());
            }

            return result;
        }

        /// <summary>
        /// Returns the kits that contain a web server component whose identifier equals
        /// serverIdentifier.
        /// </summary>
        public async Task<List<ProductsKit>> ReadAllByWebServerIdentifierAsync(
            string serverIdentifier,
            CancellationToken cancellationToken)
        {
            await using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // The join yields one row per matching web server component, so a kit linked to
            // several components that carry the same identifier appears more than once in the
            // result.
            string commandText =
                $@"SELECT ProductsKits.*
                   FROM ProductsKits
                     INNER JOIN ProductsKitsComponents ON ProductsKits.Id = ProductsKitsComponents.KitId
                     INNER JOIN ProductsComponents ON ProductsKitsComponents.ComponentId = ProductsComponents.Id
                   WHERE ProductsComponents.Configuration LIKE @Id AND ProductsComponents.Type = {(int)ProductComponentType.WebServer}";
            await using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            _ = command.Parameters.Add("@Id", NpgsqlDbType.Text).Value = $"{serverIdentifier}\n%";
            List<ProductsKit> result = new List<ProductsKit>();
            await using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
            while (await reader.ReadAsync(cancellationToken))
            {
                result.Add(reader.ReadProductsKit());
            }

            return result;
        }

        /// <summary>
        /// An id that matches no row changes nothing and raises no error.
        /// </summary>
        public async Task UpdateAsync(ProductsKit kit, CancellationToken cancellationToken)
        {
            await using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            string commandText =
                $@"UPDATE ProductsKits
                     SET Name = @Name
                     WHERE Id = @Id";
            await using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            _ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = kit.Id;
            _ = command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = kit.Name;
            _ = await command.ExecuteNonQueryAsync(cancellationToken);
        }

        /// <summary>
        /// An unknown id deletes nothing and raises no error. What happens to the
        /// ProductsKitsComponents rows that refer to the kit is decided by the schema.
        /// </summary>
        public async Task DeleteAsync(Guid id, CancellationToken cancellationToken)
        {
            await using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            string commandText =
                $@"DELETE FROM ProductsKits
                     WHERE Id = @Id";
            await using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            _ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
            _ = await command.ExecuteNonQueryAsync(cancellationToken);
        }

        /// <summary>
        /// Splits the kit's components by type into web servers, databases and app servers, parsing
        /// the newline-separated configuration where the type needs it.
        /// </summary>
        public async Task<Tuple<List<ProductWebServer>, List<ProductDatabase>, List<ProductAppServer>>> ReadAllComponentsAsync(
            Guid id,
            CancellationToken cancellationToken)
        {
            await using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // SELECT * over the join returns the columns of both tables, so ReadProductComponent
            // relies on the names of ProductsComponents' columns.
            string commandText =
                $@"SELECT * FROM ProductsComponents
                     INNER JOIN  ProductsKitsComponents
                         ON ProductsComponents.Id = ProductsKitsComponents.ComponentId
                     WHERE ProductsKitsComponents.KitId = @KitId";
            // The three lists are empty when the kit has no components or does not exist, so the
            // two cases cannot be told apart here.
            await using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection);
            _ = command.Parameters.Add("@KitId", NpgsqlDbType.Uuid).Value = id;
            await using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
            List<ProductWebServer> webServers = new List<ProductWebServer>();
            List<ProductDatabase> databases = new List<ProductDatabase>();
            List<ProductAppServer> appServers = new List<ProductAppServer>();
            while (await reader.ReadAsync(cancellationToken))
            {
                ProductComponent component = reader.ReadProductComponent();
                // Components whose type is none of the three listed are skipped without notice.
                switch (component.Type)
                {
                    case ProductComponentType.WebServer:
                        ProductWebServer webServer = new ProductWebServer()
                        {
                            Id = component.Id,
                            ProductId = component.ProductId,
                            Name = component.Name,
                        };
                        if (!string.IsNullOrEmpty(component.Configuration))
                        {
                            // A WebServer configuration holds either "identifier\nremoteAddress"
                            // or just "remoteAddress". Lines after the second are ignored.
                            string[] configurationStrings = component.Configuration.Split('\n');

                            // Config may contain remote address only or remote address with identifier
                            if (configurationStrings.Length >= 2)
                            {
                                webServer.Identifier = configurationStrings[0];
                                webServer.RemoteAddress = configurationStrings[1];
                            }
                            else
                            {
                                webServer.RemoteAddress = configurationStrings[0];
                            }
                        }
                        webServers.Add(webServer);
                        break;
                    case ProductComponentType.Database:
                        databases.Add(new ProductDatabase()
                        {
                            Id = component.Id,
                            ProductId = component.ProductId,
                            Name = component.Name,
                            Configuration = component.Configuration
                        });
                        break;
                    case ProductComponentType.AppServer:
                        ProductAppServer appServer = new ProductAppServer()
                        {
                            Id = component.Id,
                            ProductId = component.ProductId,
                            Name = component.Name
                        };
                        if (!string.IsNullOrEmpty(component.Configuration))
                        {
                            string[] configurationStrings = component.Configuration.Split('\n');
                            // An AppServer configuration is read only in the form "host\nport",
                            // for example "db01\n8080". Any other line count leaves Host and Port
                            // at their defaults. A port that is not an invariant-culture integer
                            // makes int.Parse throw, which aborts the whole read.
                            if (configurationStrings.Length == 2)
                            {
                                appServer.Host = configurationStrings[0];
                                appServer.Port = int.Parse(configurationStrings[1], CultureInfo.InvariantCulture);
                            }
                        }
                        appServers.Add(appServer);
                        break;
                }
            }
            return new Tuple<List<ProductWebServer>, List<ProductDatabase>, List<ProductAppServer>>(
                webServers, databases, appServers);
        }

        /// <summary>
        /// Replaces the kit's component links with componentsIds by deleting all existing links and
        /// then inserting the new ones.
        /// </summary>
        public async Task UpdateAllComponentsAsync(
            Guid id,
            List<Guid> componentsIds,
            CancellationToken cancellationToken)
        {
            await using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

            // Cascade Update
            await using NpgsqlTransaction transaction = await dbConnection.BeginTransactionAsync(cancellationToken);

            string commandText =
                $@"DELETE FROM ProductsKitsComponents
                     WHERE KitId = @KitId";
            await using NpgsqlCommand command = new NpgsqlCommand(commandText, dbConnection, transaction);
            _ = command.Parameters.Add("@KitId", NpgsqlDbType.Uuid).Value = id;
            _ = await command.ExecuteNonQueryAsync(cancellationToken);
            // An empty componentsIds list leaves the kit with no components. A duplicate id
            // inserts the same pair twice, and the outcome depends on the table's keys.
            foreach (Guid tempId in componentsIds)
            {
                commandText =
                    $@"INSERT INTO ProductsKitsComponents
                   VALUES(@KitId, @ComponentId)";
                // A new command is built for each component, and it must carry the transaction,
                // because a command on a connection with an open transaction is rejected without
                // it.
                await using NpgsqlCommand subCommand = new NpgsqlCommand(commandText, dbConnection, transaction);
                _ = subCommand.Parameters.Add("@KitId", NpgsqlDbType.Uuid).Value = id;
                _ = subCommand.Parameters.Add("@ComponentId", NpgsqlDbType.Uuid).Value = tempId;
                _ = await subCommand.ExecuteNonQueryAsync(cancellationToken);
            }

            await transaction.CommitAsync(cancellationToken);
        }
    }
}
