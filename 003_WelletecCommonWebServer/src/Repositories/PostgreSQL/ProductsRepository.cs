/*
 * Stores and reads products and their components in PostgreSQL. Products live in the Products
 * table; web servers, databases and app servers all share the ProductsComponents table and are
 * told apart by its Type column. Every method opens its own connection through the shared
 * Repository, runs one parameterized command and disposes the connection, command and reader when
 * it returns, so calls need no order and hold no state between them. Each component kind packs its
 * settings into the single Configuration text column, and the read methods unpack that text into
 * the richer model objects.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories.PostgreSQL
{
	// Репозиторий для продуктов (PostgreSQL)
	internal class ProductsRepository : IProductsRepository
	{
		/// <summary>
		/// Source of connections; each method takes a new connection from it and owns it only for
		/// the length of that call.
		/// </summary>
		private readonly Repository _Repository;

		// Конструктор
		public ProductsRepository(Repository repository)
		{
			// Параметры не должны быть равны null
			if (repository == null) throw new ArgumentNullException(nameof(repository));

			// Kept for the object's lifetime; the null check above means no query method needs to
			// test it again.
			_Repository = repository;
		}

		// Проверить существует ли продукт
		public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// LIMIT 1 stops the scan at the first match, because only whether a row exists
			// matters, not how many.
			const string sql = @"SELECT Id FROM Products
                                   WHERE Id = @Id
                                 LIMIT 1";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			// ReadAsync returns true when the query produced at least one row, so an unknown id
			// gives false rather than an exception.
			bool result = await reader.ReadAsync(cancellationToken);
			return result;
		}

		// Проверить существует ли продукт с таким именем
		public async Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Exact SQL equality on the whole Name; a partial or differently spaced name does not
			// count as existing.
			const string sql = @"SELECT Id FROM Products
                                   WHERE Name = @Name
                                 LIMIT 1";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = name;
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			bool result = await reader.ReadAsync(cancellationToken);
			return result;
		}

		// Прочитать продукт
		public async Task<Product?> ReadAsync(Guid id, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// SELECT * leaves the mapping of columns to properties to ReadProduct, so the column
			// set it expects must match the table.
			const string sql = @"SELECT * FROM Products
                                   WHERE Id = @Id";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			bool success = await reader.ReadAsync(cancellationToken);
			// A missing product gives null instead of throwing, and callers must handle that case.
			if (!success)
				return null;
			// Only the first row is mapped; Id is expected to be unique, so no second row is read.
			Product result = reader.ReadProduct();
			return result;
		}

		// Прочитать все продукты
		public async Task<List<Product>> ReadAllAsync(CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string sql = @"SELECT * FROM Products";
			using NpgsqlCommand command = new(sql, dbConnection);
			// Filled one row at a time; a table with no products returns an empty list, never
			// null.
			List<Product> result = new();
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			while (await reader.ReadAsync(cancellationToken))
				result.Add(reader.ReadProduct());
			return result;
		}

		// Обновить продукт
		public async Task UpdateAsync(Product product, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Only Name and Description change; Id is the key and stays the same. If no row has
			// this Id, the statement changes nothing and raises no error.
			const string sql = @"UPDATE Products
                                   SET Name = @Name,
                                       Description = @Description
                                   WHERE Id = @Id";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = product.Id;
			_ = command.Parameters.Add("@Name", NpgsqlDbType.Text).Value = product.Name;
			// A null Description is sent as DBNull so the column is set to SQL NULL; the cast to
			// object lets the two operands of ?? share one type.
			_ = command.Parameters.Add("@Description", NpgsqlDbType.Text).Value = product.Description ?? (object)DBNull.Value;
			// The affected row count is discarded, so callers cannot tell an update from a no-op
			// from this method's result.
			_ = await command.ExecuteNonQueryAsync(cancellationToken);
		}

		// Прочитать состояния всех компонентов
		public async Task<List<Tuple<Guid, bool, bool>>> ReadAllComponentsStatesAsync(Guid id, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// For every component of the product, counts the distinct kits that contain it and the
			// distinct sessions run on those kits. The LEFT JOINs keep components that are in no
			// kit, whose counts come out as 0, and DISTINCT stops a session from being counted
			// once per joined kit row.
			const string sql = @"SELECT ProductsComponents.Id AS ComponentId,
                                          COUNT(DISTINCT ProductsKitsComponents.KitId) AS NumberOfKits,
                                          COUNT(DISTINCT Sessions.Id) AS NumberOfSessions
                                   FROM ProductsComponents
                                     LEFT JOIN ProductsKitsComponents ON ProductsComponents.Id = ProductsKitsComponents.ComponentId
                                     LEFT JOIN Sessions ON ProductsKitsComponents.KitId = Sessions.ProductsKitId
                                   WHERE ProductsComponents.ProductId = @ProductId
                                   GROUP BY ProductsComponents.Id;";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@ProductId", NpgsqlDbType.Uuid).Value = id;
			// One entry per component of the product; a product with no components, or an unknown
			// product id, gives an empty list.
			List<Tuple<Guid, bool, bool>> result = new();
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			while (await reader.ReadAsync(cancellationToken))
				result.Add(new Tuple<Guid, bool, bool>(reader.GetGuid(0), reader.GetInt32(1) > 0, reader.GetInt32(2) > 0));
			return result;
		}

		// Проверить существует ли веб-сервер
		public async Task<bool> ExistsWebServerAsync(Guid id, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// The Type filter means an id that belongs to a database or app server component
			// returns false here, even though the row exists.
			const string sql = @"SELECT Id FROM ProductsComponents
                                   WHERE Id = @Id AND
                                         Type = @Type
                                 LIMIT 1";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
			// The enum is cast to byte and sent as smallint; the Type values written by the create
			// methods must use this same cast so that lookups match.
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			bool result = await reader.ReadAsync(cancellationToken);
			return result;
		}

		// Проверить существует ли у продукта веб-сервер с таким именем
		public async Task<bool> ExistsWebServerAsync(Guid productId, string name, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Name is checked only among this product's web servers, so the same name may be used
			// by another product or by a component of another type.
			const string sql = @"SELECT Id FROM ProductsComponents
                                   WHERE ProductId = @ProductId AND
                                         Type = @Type AND
                                         Name = @Name
                                   LIMIT 1";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@ProductId", NpgsqlDbType.Uuid).Value = productId;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;
			_ = command.Parameters.Add("@Name", NpgsqlDbType.Varchar).Value = name;
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			bool result = await reader.ReadAsync(cancellationToken);
			return result;
		}

		// Проверить существует ли веб-сервер с таким идентификатором
		public async Task<bool> ExistsWebServerWithIdentifierAsync(string identifier, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// This matches a web server whose configuration's first line is the given identifier
			// (web servers store "identifier\nremote address").
			const string sql = @"SELECT Id FROM ProductsComponents
                                   WHERE Type = @Type AND
                                         left(Configuration, length(@Configuration) + 1) = @Configuration || chr(10)
                                   LIMIT 1";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;
			// The same parameter is used twice in the SQL. With identifier "srv1",
			// left(Configuration, 5) is compared with "srv1\n": "srv1\nhost:8080" matches, while
			// "srv10\nhost:8080" and a Configuration with no newline do not.
			_ = command.Parameters.Add("@Configuration", NpgsqlDbType.Varchar).Value = identifier;
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			bool result = await reader.ReadAsync(cancellationToken);
			return result;
		}

		// Создать веб-сервер
		public async Task CreateWebServerAsync(ProductWebServer server, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// VALUES has no column list, so the five values are placed by position and must follow
			// the column order of ProductsComponents: Id, ProductId, Type, Name, Configuration.
			const string sql = @"INSERT INTO ProductsComponents
                                   VALUES(@Id,
                                          @ProductId,
                                          @Type,
                                          @Name,
                                          @Configuration)";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = server.Id;
			_ = command.Parameters.Add("@ProductId", NpgsqlDbType.Uuid).Value = server.ProductId;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;
			_ = command.Parameters.Add("@Name", NpgsqlDbType.Varchar).Value = server.Name;
			// Packs both settings as "Identifier\nRemoteAddress", the layout that
			// ReadWebServerAsync and ExistsWebServerWithIdentifierAsync parse. In C#, a null
			// Identifier concatenates as an empty string, which gives "\n" followed by the
			// address.
			_ = command.Parameters.Add("@Configuration", NpgsqlDbType.Text).Value = server.Identifier + '\n' + server.RemoteAddress;
			_ = await command.ExecuteNonQueryAsync(cancellationToken);
		}

		// Прочитать веб-сервер
		public async Task<ProductWebServer?> ReadWebServerAsync(Guid id, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Both Id and Type must match, so a component of another kind with this id reads as
			// null.
			const string sql = @"SELECT * FROM ProductsComponents
                                   WHERE Id = @Id AND
                                         Type = @Type";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			bool success = await reader.ReadAsync(cancellationToken);
			if (!success)
				return null;
			// ReadProductComponent maps the generic row; its Configuration is then decoded below
			// into the web-server fields.
			ProductComponent component = reader.ReadProductComponent();
			ProductWebServer server = new()
			{
				Id = component.Id,
				ProductId = component.ProductId,
				Name = component.Name
			};
			// An empty or null Configuration leaves Identifier and RemoteAddress at their defaults
			// instead of splitting nothing.
			if (String.IsNullOrEmpty(component.Configuration))
				return server;
			string[] parameters = component.Configuration.Split('\n');
			// With two or more parts, the first is Identifier and the second is RemoteAddress, and
			// any further parts are dropped. For example, "srv1\nhost:8080" gives Identifier
			// "srv1" and RemoteAddress "host:8080", while "host:8080" with no newline becomes
			// RemoteAddress only.
			if (parameters.Length >= 2)
			{
				server.Identifier = parameters[0];
				server.RemoteAddress = parameters[1];
			}
			else server.RemoteAddress = parameters[0];
			return server;
		}

		// Прочитать все веб-серверы
		public async Task<List<ProductWebServer>> ReadAllWebServersByProductIdAsync(Guid productId, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Returns only this product's web servers, in whatever order the database returns the
			// rows; there is no ORDER BY.
			const string sql = @"SELECT * FROM ProductsComponents
                                   WHERE ProductId = @ProductId AND
                                         Type = @Type";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@ProductId", NpgsqlDbType.Uuid).Value = productId;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;
			List<ProductWebServer> result = new();
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			while (await reader.ReadAsync(cancellationToken))
			{
				ProductComponent component = reader.ReadProductComponent();
				ProductWebServer server = new()
				{
					Id = component.Id,
					ProductId = component.ProductId,
					Name = component.Name
				};
				// Decodes Configuration in the same way as ReadWebServerAsync, so a change to the
				// stored layout has to be made in both places.
				if (!String.IsNullOrEmpty(component.Configuration))
				{
					string[] parameters = component.Configuration.Split('\n');
					if (parameters.Length >= 2)
					{
						server.Identifier = parameters[0];
						server.RemoteAddress = parameters[1];
					}
					else server.RemoteAddress = parameters[0];
				}
				// Each row is added even when its Configuration was empty, in which case the
				// server keeps only Id, ProductId and Name.
				result.Add(server);
			}
			return result;
		}

		// Обновить веб-сервер
		public async Task UpdateWebServerAsync(ProductWebServer server, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Matching on Type as well as Id keeps this update from overwriting a database or app
			// server row that has the same id. ProductId is also rewritten, so a component can
			// move to another product.
			const string sql = @"UPDATE ProductsComponents
                                   SET ProductId = @ProductId,
                                       Name = @Name,
                                       Configuration = @Configuration
                                   WHERE Id = @Id AND
                                         Type = @Type";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = server.Id;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;
			_ = command.Parameters.Add("@ProductId", NpgsqlDbType.Uuid).Value = server.ProductId;
			_ = command.Parameters.Add("@Name", NpgsqlDbType.Varchar).Value = server.Name;
			// Rebuilds Configuration in the same "Identifier\nRemoteAddress" form used by
			// CreateWebServerAsync, so that reads after an update parse the same way.
			_ = command.Parameters.Add("@Configuration", NpgsqlDbType.Text).Value = server.Identifier + '\n' + server.RemoteAddress;
			_ = await command.ExecuteNonQueryAsync(cancellationToken);
		}

		// Удалить веб-сервер
		public async Task DeleteWebServerAsync(Guid id, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Deletes only a web-server row; if the id does not match or belongs to another
			// component type, nothing is removed and no error is raised.
			const string sql = @"DELETE FROM ProductsComponents
                                   WHERE Id = @Id AND
                                         Type = @Type";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.WebServer;
			_ = await command.ExecuteNonQueryAsync(cancellationToken);
		}

		// Проверить существует ли база данных
		public async Task<bool> ExistsDatabaseAsync(Guid id, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Same existence check as for web servers, but for rows whose Type is Database.
			const string sql = @"SELECT Id FROM ProductsComponents
                                   WHERE Id = @Id AND
                                         Type = @Type
                                 LIMIT 1";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			bool result = await reader.ReadAsync(cancellationToken);
			return result;
		}

		// Проверить существует ли у продукта база данных с таким именем
		public async Task<bool> ExistsDatabaseAsync(Guid productId, string name, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Name is checked only among this product's databases; other products or component
			// types may reuse it.
			const string sql = @"SELECT Id FROM ProductsComponents
                                   WHERE ProductId = @ProductId AND
                                         Type = @Type AND
                                         Name = @Name
                                   LIMIT 1";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@ProductId", NpgsqlDbType.Uuid).Value = productId;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;
			_ = command.Parameters.Add("@Name", NpgsqlDbType.Varchar).Value = name;
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			bool result = await reader.ReadAsync(cancellationToken);
			return result;
		}

		// Создать базу данных
		public async Task CreateDatabaseAsync(ProductDatabase database, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Positional VALUES again, so it relies on the same column order as the other inserts
			// into ProductsComponents.
			const string sql = @"INSERT INTO ProductsComponents
                                   VALUES(@Id,
                                          @ProductId,
                                          @Type,
                                          @Name,
                                          @Configuration)";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = database.Id;
			_ = command.Parameters.Add("@ProductId", NpgsqlDbType.Uuid).Value = database.ProductId;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;
			_ = command.Parameters.Add("@Name", NpgsqlDbType.Varchar).Value = database.Name;
			// Database Configuration is stored exactly as given, with no packing;
			// ReadDatabaseAsync returns it unchanged.
			_ = command.Parameters.Add("@Configuration", NpgsqlDbType.Text).Value = database.Configuration;
			_ = await command.ExecuteNonQueryAsync(cancellationToken);
		}

		// Прочитать базу данных
		public async Task<ProductDatabase?> ReadDatabaseAsync(Guid id, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string sql = @"SELECT * FROM ProductsComponents
                                   WHERE Id = @Id AND
                                         Type = @Type";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			bool success = await reader.ReadAsync(cancellationToken);
			if (!success)
				return null;
			// No decoding is needed for databases; Configuration is copied straight into the
			// result.
			ProductComponent component = reader.ReadProductComponent();
			ProductDatabase result = new()
			{
				Id = component.Id,
				ProductId = component.ProductId,
				Name = component.Name,
				Configuration = component.Configuration
			};
			return result;
		}

		// Прочитать все базы данных
		public async Task<List<ProductDatabase>> ReadAllDatabasesByProductIdAsync(Guid productId, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Lists only this product's database components, with no ordering; an unknown product
			// gives an empty list.
			const string sql = @"SELECT * FROM ProductsComponents
                                   WHERE ProductId = @ProductId AND
                                         Type = @Type";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@ProductId", NpgsqlDbType.Uuid).Value = productId;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;
			List<ProductDatabase> result = new();
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			while (await reader.ReadAsync(cancellationToken))
			{
				ProductComponent component = reader.ReadProductComponent();
				ProductDatabase database = new()
				{
					Id = component.Id,
					ProductId = component.ProductId,
					Name = component.Name,
					Configuration = component.Configuration
				};
				result.Add(database);
			}
			return result;
		}

		// Обновить базу данных
		public async Task UpdateDatabaseAsync(ProductDatabase database, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Filtered by Id and Type like the web-server update; ProductId, Name and
			// Configuration are all replaced with the values passed in.
			const string sql = @"UPDATE ProductsComponents
                                   SET ProductId = @ProductId,
                                       Name = @Name,
                                       Configuration = @Configuration
                                   WHERE Id = @Id AND
                                         Type = @Type";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = database.Id;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;
			_ = command.Parameters.Add("@ProductId", NpgsqlDbType.Uuid).Value = database.ProductId;
			_ = command.Parameters.Add("@Name", NpgsqlDbType.Varchar).Value = database.Name;
			_ = command.Parameters.Add("@Configuration", NpgsqlDbType.Text).Value = database.Configuration;
			_ = await command.ExecuteNonQueryAsync(cancellationToken);
		}

		// Удалить базу данных
		public async Task DeleteDatabaseAsync(Guid id, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Removes only a row of type Database with this id; other component kinds that have
			// the same id are left as they are.
			const string sql = @"DELETE FROM ProductsComponents
                                   WHERE Id = @Id AND
                                         Type = @Type";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.Database;
			_ = await command.ExecuteNonQueryAsync(cancellationToken);
		}

		// Проверить существует ли сервер приложений
		public async Task<bool> ExistsAppServerAsync(Guid id, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Existence check limited to rows whose Type is AppServer.
			const string sql = @"SELECT Id FROM ProductsComponents
                                   WHERE Id = @Id AND
                                         Type = @Type
                                 LIMIT 1";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			bool result = await reader.ReadAsync(cancellationToken);
			return result;
		}

		// Проверить существует ли сервер приложения с таким именем
		public async Task<bool> ExistsAppServerAsync(Guid productId, string name, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Name uniqueness is checked per product and per component type, the same as for the
			// other component kinds.
			const string sql = @"SELECT Id FROM ProductsComponents
                                   WHERE ProductId = @ProductId AND
                                         Type = @Type AND
                                         Name = @Name
                                 LIMIT 1";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@ProductId", NpgsqlDbType.Uuid).Value = productId;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;
			_ = command.Parameters.Add("@Name", NpgsqlDbType.Varchar).Value = name;
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			bool result = await reader.ReadAsync(cancellationToken);
			return result;
		}

		// Создать сервер приложений
		public async Task CreateAppServerAsync(ProductAppServer server, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Same positional insert as for web servers and databases, differing only in the Type
			// value and how Configuration is built.
			const string sql = @"INSERT INTO ProductsComponents
                                   VALUES(@Id,
                                          @ProductId,
                                          @Type,
                                          @Name,
                                          @Configuration)";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = server.Id;
			_ = command.Parameters.Add("@ProductId", NpgsqlDbType.Uuid).Value = server.ProductId;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;
			_ = command.Parameters.Add("@Name", NpgsqlDbType.Varchar).Value = server.Name;
			// Packs Host and Port as "Host\nPort". The port is formatted with the invariant
			// culture so it reads back as plain digits, for example "db-host\n5432".
			_ = command.Parameters.Add("@Configuration", NpgsqlDbType.Text).Value = server.Host + '\n' + server.Port.ToString(System.Globalization.CultureInfo.InvariantCulture);
			_ = await command.ExecuteNonQueryAsync(cancellationToken);
		}

		// Прочитать сервер приложений
		public async Task<ProductAppServer?> ReadAppServerAsync(Guid id, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string sql = @"SELECT * FROM ProductsComponents
                                   WHERE Id = @Id AND
                                         Type = @Type";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			bool success = await reader.ReadAsync(cancellationToken);
			// An unknown id, or an id of another component type, gives null.
			if (!success)
				return null;
			ProductComponent component = reader.ReadProductComponent();
			ProductAppServer server = new()
			{
				Id = component.Id,
				ProductId = component.ProductId,
				Name = component.Name
			};
			// An empty Configuration leaves Host and Port at their defaults.
			if (String.IsNullOrEmpty(component.Configuration))
				return server;
			string[] parameters = component.Configuration.Split('\n');
			// Only exactly two parts are accepted; any other count leaves Host and Port unset
			// instead of guessing which part is which.
			if (parameters.Length == 2)
			{
				server.Host = parameters[0];
				// Int32.Parse with the invariant culture turns "5432" into 5432; text that is not
				// a valid integer makes Int32.Parse throw a FormatException, which ends the read.
				server.Port = Int32.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			return server;
		}

		// Прочитать все сервера приложений
		public async Task<List<ProductAppServer>> ReadAllAppServersByProductIdAsync(Guid productId, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string sql = @"SELECT * FROM ProductsComponents
                                   WHERE ProductId = @ProductId AND
                                         Type = @Type";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@ProductId", NpgsqlDbType.Uuid).Value = productId;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;
			// One ProductAppServer per matching row, built in row order; an unknown product id
			// gives an empty list.
			List<ProductAppServer> result = new();
			using NpgsqlDataReader reader = await command.ExecuteReaderAsync(cancellationToken);
			while (await reader.ReadAsync(cancellationToken))
			{
				ProductComponent component = reader.ReadProductComponent();
				ProductAppServer server = new()
				{
					Id = component.Id,
					ProductId = component.ProductId,
					Name = component.Name
				};
				if (!String.IsNullOrEmpty(component.Configuration))
				{
					string[] parameters = component.Configuration.Split('\n');
					// Same two-part rule as ReadAppServerAsync, so one row whose port text is not
					// a number throws and stops the whole list from being returned.
					if (parameters.Length == 2)
					{
						server.Host = parameters[0];
						server.Port = Int32.Parse(parameters[1], System.Globalization.CultureInfo.InvariantCulture);
					}
				}
				result.Add(server);
			}
			return result;
		}

		// Обновить сервер приложений
		public async Task UpdateAppServerAsync(ProductAppServer server, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Filtered by Id and Type, so only an app server row is changed; Configuration is
			// rebuilt from Host and Port below.
			const string sql = @"UPDATE ProductsComponents
                                   SET ProductId = @ProductId,
                                       Name = @Name,
                                       Configuration = @Configuration
                                   WHERE Id = @Id AND
                                         Type = @Type";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = server.Id;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;
			_ = command.Parameters.Add("@ProductId", NpgsqlDbType.Uuid).Value = server.ProductId;
			_ = command.Parameters.Add("@Name", NpgsqlDbType.Varchar).Value = server.Name;
			// Uses the same "Host\nPort" invariant-culture layout as CreateAppServerAsync so that
			// the read methods can parse the updated row.
			_ = command.Parameters.Add("@Configuration", NpgsqlDbType.Text).Value = server.Host + '\n' + server.Port.ToString(System.Globalization.CultureInfo.InvariantCulture);
			_ = await command.ExecuteNonQueryAsync(cancellationToken);
		}

		// Удалить сервер приложений
		public async Task DeleteAppServerAsync(Guid id, CancellationToken cancellationToken)
		{
			using NpgsqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Deletes only an AppServer row with this id; the affected row count is not returned
			// to the caller.
			const string sql = @"DELETE FROM ProductsComponents
                                   WHERE Id = @Id AND
                                         Type = @Type";
			using NpgsqlCommand command = new(sql, dbConnection);
			_ = command.Parameters.Add("@Id", NpgsqlDbType.Uuid).Value = id;
			_ = command.Parameters.Add("@Type", NpgsqlDbType.Smallint).Value = (byte)ProductComponentType.AppServer;
			_ = await command.ExecuteNonQueryAsync(cancellationToken);
		}
	}
}
