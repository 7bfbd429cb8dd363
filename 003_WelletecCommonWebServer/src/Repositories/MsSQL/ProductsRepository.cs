/*
 * Stores products and their components in SQL Server. Every method opens its own connection from
 * the shared Repository, runs one parameterized command, and disposes what it opened before
 * returning. Web servers, databases and app servers all live in the ProductsComponents table and
 * are told apart by the Type byte, which every component method passes as a parameter. Their
 * type-specific settings are packed into the single Configuration text column as identifier and
 * remote address, or host and port, joined by a newline. The read methods split that text back
 * apart after mapping the row with ReadProductComponent. Existence checks select at most one row
 * and report whether the reader produced one.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Common.Web.Server.Repositories.MsSQL
{
	/// <summary>
	/// Implements IProductsRepository using MS SQL Server.
	/// </summary>
	internal class ProductsRepository : IProductsRepository
	{
		/// <summary>
		/// Creates new instance of ProductsRepository.
		/// </summary>
		/// <param name="repository">Repository.</param>
		public ProductsRepository(Repository repository)
		{
			// A null repository fails here at construction, so later methods can call
			// OpenConnectionAsync without checking.
			_Repository = repository ??
				throw new ArgumentNullException(nameof(repository));
		}

		#region IProductsRepository

		/// <inheritdoc/>.
		public async Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken)
		{
			// Each call opens its own connection, and the using declaration disposes it when the
			// method ends, so no connection is shared between calls.
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// TOP 1 lets the server stop at the first match; only the presence of a row matters,
			// not its value.
			const string text =
@"SELECT TOP 1 Id FROM Products
                     WHERE Id = @Id";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			// ReadAsync returns true only when the query produced a row, and that is the whole
			// answer; the reader is then disposed unread.
			bool exists = await reader.ReadAsync(cancellationToken);

			return exists;
		}


		/// <inheritdoc/>.
		public async Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT TOP 1 Id FROM Products
                     WHERE Name = @Name";
			using var command = new SqlCommand(text, dbConnection);

			// Name is matched with plain equality, so case sensitivity follows the column's
			// collation in the database.
			_ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			bool exists = await reader.ReadAsync(cancellationToken);

			return exists;
		}


		/// <inheritdoc/>.
		public async Task<Product> ReadAsync(Guid id, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT * FROM Products
                     WHERE Id = @Id";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			// When no row matches, null is returned instead of throwing. Otherwise only the first
			// row is mapped, through the MsSQL ReadProduct.
			bool exists = await reader.ReadAsync(cancellationToken);
			if (!exists)
				return null;
			else
				return reader.ReadProduct();
		}


		/// <inheritdoc/>.
		public async Task<List<Product>> ReadAllAsync(CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// SELECT * returns every column, and ReadProduct picks out the ones it needs by name.
			const string text =
@"SELECT * FROM Products";
			using var command = new SqlCommand(text, dbConnection);

			// An empty table gives an empty list, never null. Rows come back in whatever order the
			// server returns, because the query has no ORDER BY.
			var entities = new List<Product>();
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			while (await reader.ReadAsync(cancellationToken))
				entities.Add(reader.ReadProduct());

			return entities;
		}


		/// <inheritdoc/>.
		public async Task UpdateAsync(Product product, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"UPDATE Products
                     SET Name = @Name,
                         Description = @Description
                     WHERE Id = @Id";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = product.Id;
			_ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = product.Name;
			// A null Description is sent as DBNull so the column becomes NULL. The affected-row
			// count is discarded, so an Id with no row updates nothing and raises no error.
			_ = command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = product.Description ?? (object)DBNull.Value;
			await command.ExecuteNonQueryAsync(cancellationToken);
		}


		/// <inheritdoc/>.
		public async Task<List<Tuple<Guid, bool, bool>>> ReadAllComponentsStatesAsync(Guid id, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// For each component of the product, counts the distinct kits that contain it and the
			// distinct sessions opened on those kits. The LEFT JOINs keep components that are in
			// no kit or have no session, and COUNT ignores the NULLs this produces, so such
			// components count 0. Example: a component in kits K1 and K2, with sessions 5 and 6 on
			// K1, gives 2 kits and 2 sessions.
			const string text =
@"SELECT ProductsComponents.Id AS ComponentId,
                          COUNT(DISTINCT ProductsKitsComponents.KitId) AS NumberOfKits,
                          COUNT(DISTINCT Sessions.Id) AS NumberOfSessions
                   FROM ProductsComponents
                     LEFT JOIN ProductsKitsComponents ON ProductsComponents.Id = ProductsKitsComponents.ComponentId
                     LEFT JOIN Sessions ON ProductsKitsComponents.KitId = Sessions.ProductsKitId
                   WHERE ProductsComponents.ProductId = @ProductId
                   GROUP BY ProductsComponents.Id;";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = id;
			var states = new List<Tuple<Guid, bool, bool>>();
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			while (await reader.ReadAsync(cancellationToken))
			{
				// Columns are read by position: 0 is the component id, and 1 and 2 are the counts,
				// turned into "in any kit" and "in any session" flags. The example above gives
				// (id, true, true), and an unused component gives (id, false, false).
				states.Add(new Tuple<Guid, bool, bool>(reader.GetGuid(0), reader.GetInt32(1) > 0, reader.GetInt32(2) > 0));
			}

			// A product with no components, or an unknown product id, gives an empty list.
			return states;
		}


		/// <inheritdoc/>.
		public async Task<bool> ExistsWebServerAsync(Guid id, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT TOP 1 Id FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			// Filtering on Type as well as Id makes an id that belongs to a database or app server
			// component report false here.
			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.WebServer;
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			bool exists = await reader.ReadAsync(cancellationToken);

			return exists;
		}


		/// <inheritdoc/>.
		public async Task<bool> ExistsWebServerAsync(Guid productId, string name, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT TOP 1 Id FROM ProductsComponents
                     WHERE ProductId = @ProductId AND
                           Type = @Type AND
                           Name = @Name";
			using var command = new SqlCommand(text, dbConnection);

			// Checks for a web server with this name within one product only; the same name under
			// another product or component type does not count.
			_ = command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = productId;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.WebServer;
			_ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			bool exists = await reader.ReadAsync(cancellationToken);

			return exists;
		}


		/// <inheritdoc/>.
		public async Task<bool> ExistsWebServerWithIdentifierAsync(string identifier, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Matches on the identifier, which is the first line of the stored configuration. The
			// query checks web servers only. LIKE treats % and _
			// inside the identifier as wildcards.
			const string text =
@"SELECT TOP 1 Id FROM ProductsComponents
                     WHERE Type = @Type AND
                           Configuration LIKE @Configuration + CHAR(10) + '%'";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.WebServer;
			// Example: identifier "abc" matches a stored value of "abc", a newline, then the
			// remote address, but not "abcd" followed by a newline, and never a configuration with
			// no newline. The search spans all products.
			_ = command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value = identifier;
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			bool exists = await reader.ReadAsync(cancellationToken);

			return exists;
		}


		/// <inheritdoc/>.
		public async Task CreateWebServerAsync(ProductWebServer server, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// An INSERT without a column list depends on ProductsComponents having exactly these
			// five columns in this order: Id, ProductId, Type, Name, Configuration.
			const string text =
@"INSERT INTO ProductsComponents
                     VALUES(@Id,
                            @ProductId,
                            @Type,
                            @Name,
                            @Configuration)";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = server.Id;
			_ = command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = server.ProductId;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.WebServer;
			_ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = server.Name;
			// Packs the two settings into one text value with a newline between them, so
			// Identifier "abc" and RemoteAddress "remote" give "abc\nremote". A null Identifier
			// concatenates as an empty string, giving "\nremote". ReadWebServerAsync splits on the
			// same newline.
			_ = command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value = server.Identifier + '\n' + server.RemoteAddress;
			await command.ExecuteNonQueryAsync(cancellationToken);
		}


		/// <inheritdoc/>.
		public async Task<ProductWebServer> ReadWebServerAsync(Guid id, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT * FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.WebServer;
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			bool exists = await reader.ReadAsync(cancellationToken);
			// No row for this id and type gives null rather than an exception.
			if (!exists)
				return null;
			else
			{
				var productComponent = reader.ReadProductComponent();
				// The shared columns fill Id, ProductId and Name; Identifier and RemoteAddress
				// stay at their defaults unless Configuration supplies them.
				var webServer = new ProductWebServer()
				{ Id = productComponent.Id, ProductId = productComponent.ProductId, Name = productComponent.Name };
				if (!string.IsNullOrEmpty(productComponent.Configuration))
				{
					// Splitting on the newline reverses the packing: "abc\nremote" gives
					// Identifier "abc" and RemoteAddress "remote", and lines after the second are
					// ignored. A value with no newline is taken as RemoteAddress, with Identifier
					// left unset, and an empty or null Configuration leaves both unset.
					string[] chunks = productComponent.Configuration.Split('\n');
					if (chunks.Length >= 2)
					{
						webServer.Identifier = chunks[0];
						webServer.RemoteAddress = chunks[1];
					}
					else
						webServer.RemoteAddress = chunks[0];
				}

				return webServer;
			}
		}


		/// <inheritdoc/>.
		public async Task<List<ProductWebServer>> ReadAllWebServersByProductIdAsync(Guid productId, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT * FROM ProductsComponents
                     WHERE ProductId = @ProductId AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = productId;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.WebServer;
			var components = new List<ProductWebServer>();
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			while (await reader.ReadAsync(cancellationToken))
			{
				var component = reader.ReadProductComponent();
				var webServer = new ProductWebServer()
				{ Id = component.Id, ProductId = component.ProductId, Name = component.Name };
				// Decoded exactly as in ReadWebServerAsync, so a change to the packing format must
				// be made here, there, and in both write methods. No matching rows gives an empty
				// list.
				if (!string.IsNullOrEmpty(component.Configuration))
				{
					string[] chunks = component.Configuration.Split('\n');
					if (chunks.Length >= 2)
					{
						webServer.Identifier = chunks[0];
						webServer.RemoteAddress = chunks[1];
					}
					else
						webServer.RemoteAddress = chunks[0];
				}

				components.Add(webServer);
			}

			return components;
		}


		/// <inheritdoc/>.
		public async Task UpdateWebServerAsync(ProductWebServer server, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// Type appears only in the WHERE clause, so this cannot turn another component type
			// into a web server, while a new ProductId moves the web server to another product. A
			// non-matching id changes nothing.
			const string text =
@"UPDATE ProductsComponents
                     SET ProductId = @ProductId,
                         Name = @Name,
                         Configuration = @Configuration
                     WHERE Id = @Id AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			// SqlClient binds parameters by name, so the order they are added in need not follow
			// the SQL text.
			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = server.Id;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.WebServer;
			_ = command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = server.ProductId;
			_ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = server.Name;
			_ = command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value = server.Identifier + '\n' + server.RemoteAddress;
			await command.ExecuteNonQueryAsync(cancellationToken);
		}


		/// <inheritdoc/>.
		public async Task DeleteWebServerAsync(Guid id, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"DELETE FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			// Deletes only when the id belongs to a web server; an unknown id or another component
			// type leaves the table unchanged, without error.
			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.WebServer;
			await command.ExecuteNonQueryAsync(cancellationToken);
		}


		/// <inheritdoc/>.
		public async Task<bool> ExistsDatabaseAsync(Guid id, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT TOP 1 Id FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
			// Same existence check as for web servers, with the DataBase type byte in the filter.
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.DataBase;
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			bool exists = await reader.ReadAsync(cancellationToken);

			return exists;
		}


		/// <inheritdoc/>.
		public async Task<bool> ExistsDatabaseAsync(Guid productId, string name, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT TOP 1 Id FROM ProductsComponents
                     WHERE ProductId = @ProductId AND
                           Type = @Type AND
                           Name = @Name";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = productId;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.DataBase;
			// Looks for a database with this name in the given product only.
			_ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			bool exists = await reader.ReadAsync(cancellationToken);

			return exists;
		}


		/// <inheritdoc/>.
		public async Task CreateDatabaseAsync(ProductDatabase database, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"INSERT INTO ProductsComponents
                     VALUES(@Id,
                            @ProductId,
                            @Type,
                            @Name,
                            @Configuration)";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = database.Id;
			_ = command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = database.ProductId;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.DataBase;
			_ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = database.Name;
			// Database settings are stored verbatim in Configuration, without the newline packing
			// used by the server types.
			_ = command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value = database.Configuration;
			await command.ExecuteNonQueryAsync(cancellationToken);
		}


		/// <inheritdoc/>.
		public async Task<ProductDatabase> ReadDatabaseAsync(Guid id, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT * FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.DataBase;
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			bool exists = await reader.ReadAsync(cancellationToken);
			if (!exists)
				return null;
			else
			{
				var productComponent = reader.ReadProductComponent();
				// Configuration is copied back unchanged, so whatever text CreateDatabaseAsync or
				// UpdateDatabaseAsync wrote is returned as is.
				return new ProductDatabase()
				{
					Id = productComponent.Id,
					ProductId = productComponent.ProductId,
					Name = productComponent.Name,
					Configuration = productComponent.Configuration
				};
			}
		}


		/// <inheritdoc/>.
		public async Task<List<ProductDatabase>> ReadAllDatabasesByProductIdAsync(Guid productId, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT * FROM ProductsComponents
                     WHERE ProductId = @ProductId AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = productId;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.DataBase;
			// One ProductDatabase per matching row, in server order; no rows gives an empty list.
			var components = new List<ProductDatabase>();
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			while (await reader.ReadAsync(cancellationToken))
			{
				var component = reader.ReadProductComponent();
				components.Add(new ProductDatabase()
				{
					Id = component.Id,
					ProductId = component.ProductId,
					Name = component.Name,
					Configuration = component.Configuration
				});
			}

			return components;
		}


		/// <inheritdoc/>.
		public async Task UpdateDatabaseAsync(ProductDatabase database, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// The WHERE clause matches Id alone and Type is set to DataBase, so whatever component
			// currently has this Id ends up typed as a database, with its Configuration replaced.
			const string text =
@"UPDATE ProductsComponents
                     SET ProductId = @ProductId,
                         Type = @Type,
                         Name = @Name,
                         Configuration = @Configuration
                     WHERE Id = @Id";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = database.Id;
			_ = command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = database.ProductId;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.DataBase;
			_ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = database.Name;
			_ = command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value = database.Configuration;
			await command.ExecuteNonQueryAsync(cancellationToken);
		}


		/// <inheritdoc/>.
		public async Task DeleteDatabaseAsync(Guid id, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"DELETE FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
			// The type filter limits the delete to database components.
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.DataBase;
			await command.ExecuteNonQueryAsync(cancellationToken);
		}


		/// <inheritdoc/>.
		public async Task<bool> ExistsAppServerAsync(Guid id, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT TOP 1 Id FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.AppServer;
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			bool exists = await reader.ReadAsync(cancellationToken);

			return exists;
		}


		/// <inheritdoc/>.
		public async Task<bool> ExistsAppServerAsync(Guid productId, string name, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT TOP 1 Id FROM ProductsComponents
                     WHERE ProductId = @ProductId AND
                           Type = @Type AND
                           Name = @Name";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = productId;
			// Name check scoped to one product and the app server type.
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.AppServer;
			_ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			bool exists = await reader.ReadAsync(cancellationToken);

			return exists;
		}


		/// <inheritdoc/>.
		public async Task CreateAppServerAsync(ProductAppServer server, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"INSERT INTO ProductsComponents
                     VALUES(@Id,
                            @ProductId,
                            @Type,
                            @Name,
                            @Configuration)";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = server.Id;
			_ = command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = server.ProductId;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.AppServer;
			_ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = server.Name;
			// Host and port are packed as host, newline, port, with the port formatted in the
			// invariant culture so it reads back the same under any server locale. For example,
			// Host "app" and Port 8080 give "app\n8080".
			_ = command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value = server.Host + '\n' + server.Port.ToString(CultureInfo.InvariantCulture);
			await command.ExecuteNonQueryAsync(cancellationToken);
		}


		/// <inheritdoc/>.
		public async Task<ProductAppServer> ReadAppServerAsync(Guid id, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT * FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
			// The type filter makes the id of another component kind return null here instead of
			// being parsed as an app server.
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.AppServer;
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			bool exists = await reader.ReadAsync(cancellationToken);
			if (!exists)
				return null;
			else
			{
				var productComponent = reader.ReadProductComponent();
				// The shared columns fill Id, ProductId and Name; Host and Port stay at their
				// defaults unless Configuration decodes cleanly.
				var appServer = new ProductAppServer()
				{ Id = productComponent.Id, ProductId = productComponent.ProductId, Name = productComponent.Name };
				if (!string.IsNullOrEmpty(productComponent.Configuration))
				{
					string[] chunks = productComponent.Configuration.Split('\n');
					// Only a value with exactly two lines is decoded; anything else, such as a
					// lone host, leaves Host and Port at their defaults. A second line that is not
					// an integer makes int.Parse throw FormatException, which fails the whole
					// read.
					if (chunks.Length == 2)
					{
						appServer.Host = chunks[0];
						// Parses with the invariant culture to match how the create and update
						// methods wrote the port, so "8080" gives 8080.
						appServer.Port = int.Parse(chunks[1], CultureInfo.InvariantCulture);
					}
				}

				return appServer;
			}
		}


		/// <inheritdoc/>.
		public async Task<List<ProductAppServer>> ReadAllAppServersByProductIdAsync(Guid productId, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"SELECT * FROM ProductsComponents
                     WHERE ProductId = @ProductId AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = productId;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.AppServer;
			// No matching rows gives an empty list, never null.
			var components = new List<ProductAppServer>();
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			while (await reader.ReadAsync(cancellationToken))
			{
				var component = reader.ReadProductComponent();
				var appServer = new ProductAppServer()
				{ Id = component.Id, ProductId = component.ProductId, Name = component.Name };
				if (!string.IsNullOrEmpty(component.Configuration))
				{
					string[] chunks = component.Configuration.Split('\n');
					// Same two-line rule as ReadAppServerAsync; a row whose port does not parse
					// throws and ends the whole list.
					if (chunks.Length == 2)
					{
						appServer.Host = chunks[0];
						appServer.Port = int.Parse(chunks[1], CultureInfo.InvariantCulture);
					}
				}

				components.Add(appServer);
			}

			return components;
		}


		/// <inheritdoc/>.
		public async Task UpdateAppServerAsync(ProductAppServer server, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			// As with web servers, Type is only a filter: the row must already be an app server,
			// and an id that misses changes nothing.
			const string text =
@"UPDATE ProductsComponents
                     SET ProductId = @ProductId,
                         Name = @Name,
                         Configuration = @Configuration
                     WHERE Id = @Id AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = server.Id;
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.AppServer;
			_ = command.Parameters.Add("@ProductId", SqlDbType.UniqueIdentifier).Value = server.ProductId;
			_ = command.Parameters.Add("@Name", SqlDbType.NVarChar).Value = server.Name;
			// Uses the same host, newline, port packing as CreateAppServerAsync, so the read
			// methods can split it.
			_ = command.Parameters.Add("@Configuration", SqlDbType.NVarChar).Value = server.Host + '\n' + server.Port.ToString(CultureInfo.InvariantCulture);
			await command.ExecuteNonQueryAsync(cancellationToken);
		}


		/// <inheritdoc/>.
		public async Task DeleteAppServerAsync(Guid id, CancellationToken cancellationToken)
		{
			using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
			const string text =
@"DELETE FROM ProductsComponents
                     WHERE Id = @Id AND
                           Type = @Type";
			using var command = new SqlCommand(text, dbConnection);

			_ = command.Parameters.Add("@Id", SqlDbType.UniqueIdentifier).Value = id;
			// The AppServer type filter keeps this from deleting a web server or database that has
			// this id.
			_ = command.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ProductComponentType.AppServer;
			await command.ExecuteNonQueryAsync(cancellationToken);
		}

		#endregion

		#region private fields

		/// <summary>
		/// Source of connections for every method; set once in the constructor and never null.
		/// </summary>
		private readonly Repository _Repository;

		#endregion
	}
}
