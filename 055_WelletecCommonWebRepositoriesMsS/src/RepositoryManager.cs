/*
 * Manages the lifecycle of a SQL Server database: it checks whether the database exists, reads its
 * schema version, creates it with its schema, and upgrades it step by step. Existence checks and
 * database creation connect to the master database on the same server with the same credentials,
 * while schema reads and script runs use the stored connection string directly. Schema and upgrade
 * SQL come from embedded text resources, split into batches on GO lines and run one after another
 * over a single open connection. Each synchronous method blocks on its async counterpart and
 * rethrows the inner exception of an AggregateException.
 */
using System;
using System.Threading.Tasks;
using System.Reflection;
using System.Threading;
using Microsoft.Data.SqlClient;

using Welletec.Data;
using System.Diagnostics.CodeAnalysis;
using Welletec.Extensions;

namespace Welletec.Common.Web.Repositories.MsSQL
{
	/// <summary>
	/// Предоставляет методы для работы с источником данных.
	/// </summary>
	/// <remarks>
	/// В поставку включена установка базы данных на SQL-сервер.
	/// От пользователя требуется обладание полными правами на базу данных и,
	/// если учетные данные указываются явно, то еще необходимо наличие прав создания базы данных.
	/// </remarks>
	internal class RepositoryManager : IRepositoryManager
	{
		#region Fields

		private readonly string _ConnectionString;

		/// <summary>
		/// Used by String.Split, so only a GO standing alone between two line-feed characters marks
		/// a batch boundary; for example "A\nGO\nB" yields the batches "A" and "B", and empty
		/// pieces are dropped.
		/// </summary>
		private static readonly string[] _ScriptSeparator = new[]
		{
			"\nGO\n",
		};

		#endregion

		#region Constructors

		/// <summary>
		/// Создает экземпляр <see cref="RepositoryManager"/>.
		/// </summary>
		/// <param name="connectionString">
		/// Параметры соединения, разделенные точкой с запятой.
		/// </param>
		/// <exception cref="ArgumentException">
		/// Отсутствует строка соединения <paramref name="connectionString"/>.
		/// </exception>
		public RepositoryManager(
			string connectionString)
		{
			// Null, empty and whitespace-only strings are all rejected here, so later parsing of
			// the connection string always has some text to work on.
			if (string.IsNullOrWhiteSpace(connectionString))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(connectionString));
			}

			_ConnectionString = connectionString;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Получает версию репозитория.
		/// </summary>
		/// <returns>
		/// <see cref="VersionInfo"/>.
		/// </returns>
		public VersionInfo GetVersion()
		{
			try
			{
				return GetVersionAsync().ConfigureAwait(false).GetAwaiter().GetResult();
			}
			catch (AggregateException ex)
			{
				throw ex.InnerException;
			}
		}

		/// <summary>
		/// Получает версию репозитория.
		/// </summary>
		/// <param name="cancellationToken">
		/// Маркер отмены операции.
		/// </param>
		/// <returns>
		/// Задача завершения операции с результатом:
		/// <see cref="VersionInfo"/>.
		/// </returns>
		public async Task<VersionInfo> GetVersionAsync(
			CancellationToken cancellationToken = default)
        {
			// A missing database is reported as major version -1, which UpdateAsync turns into a
			// DatabaseNotFound error.
			if (!await DataBaseExistsAsync(cancellationToken))
			{
				return new VersionInfo(-1, 0);
			}

			await using (var connection = new SqlConnection(_ConnectionString))
			{
				await connection.OpenAsync(cancellationToken);

				bool metadataExists;
				// Both table checks run before either result is used, because a missing Users
				// table takes precedence over a missing Metadata table.
				await using (var command = new SqlCommand("SELECT COUNT(*) FROM sys.objects WHERE object_id = OBJECT_ID(N'Metadata') AND type in (N'U')", connection))
				{
					metadataExists = (int)await command.ExecuteScalarAsync(cancellationToken) > 0;
				}

				bool usersExists;
				await using (var command = new SqlCommand("SELECT COUNT(*) FROM sys.objects WHERE object_id = OBJECT_ID(N'Users') AND type in (N'U')", connection))
				{
					usersExists = (int)await command.ExecuteScalarAsync(cancellationToken) > 0;
				}

				if (!usersExists)
				{
					// Without a Users table the default VersionInfo is returned, whatever the
					// Metadata check found.
					return default;
				}

				if (!metadataExists)
				{
					// Users present but no Metadata table gives major version -1, the same result
					// as a missing database.
					return new VersionInfo(-1, 0);
				}

				await using (var command = new SqlCommand("SELECT Value FROM Metadata WHERE Name='Version'", connection))
				{
					var value = await command.ExecuteScalarAsync(cancellationToken) as string;
					// A NULL or empty Version row gives version 0.0, which UpdateAsync rejects as
					// unsupported; any other text is handed to VersionInfo.Parse.
					return string.IsNullOrEmpty(value) ? new VersionInfo(0, 0) : VersionInfo.Parse(value);
				}
			}
		}

		/// <summary>
		/// Создает репозиторий.
		/// </summary>
		public void Create()
		{
			try
			{
				CreateAsync().ConfigureAwait(false).GetAwaiter().GetResult();
			}
			catch (AggregateException ex)
			{
				throw ex.InnerException;
			}
		}

		/// <summary>
		/// Создает репозиторий.
		/// </summary>
		/// <param name="cancellationToken">
		/// Маркер отмены операции.
		/// </param>
		/// <returns>
		/// Задача завершения операции.
		/// </returns>
		public async Task CreateAsync(
			CancellationToken cancellationToken = default)
		{
			if (!await DataBaseExistsAsync(cancellationToken))
			{
				// The connection string is prefixed with a scheme so the builder can parse it, and
				// a second builder keeps only server and credentials but points at master, because
				// the target database cannot be opened before it exists.
				var builder = DbConnectionStringBuilder.Parse($"mssql://{_ConnectionString}");

				var locationBuilder = new DbConnectionStringBuilder
				{
					Provider = "mssql",
					DataSource = builder.DataSource,
					InitialCatalog = "master",
					IntegratedSecurity = builder.IntegratedSecurity,
					UserId = builder.UserId,
					Password = builder.Password,
				};

				await using (var connection = new SqlConnection(locationBuilder.ToRepositoryLocation().Parameters))
				{
					await connection.OpenAsync(cancellationToken);

					// Closing brackets in the name are doubled so the name stays inside one
					// bracketed identifier, for example a]b becomes [a]]b].
					using (var command = new SqlCommand($"CREATE DATABASE [{builder.InitialCatalog?.Replace("]", "]]")}] COLLATE Cyrillic_General_CI_AS", connection))
					{
						await command.ExecuteNonQueryAsync(cancellationToken);
					}
				}
			}

			// The schema script runs on every call, including when the database already existed.
			await using (var connection = new SqlConnection(_ConnectionString))
			{
				await connection.OpenAsync(cancellationToken);

				var sqlQueries =
					Assembly.GetExecutingAssembly().GetTextResource("Scripts\\CreateSchema.sql")
						.Split(_ScriptSeparator, StringSplitOptions.RemoveEmptyEntries);

				foreach (var sqlQuerie in sqlQueries)
				{
					await using (var command = new SqlCommand(sqlQuerie, connection))
					{
						await command.ExecuteNonQueryAsync(cancellationToken);
					}
				}
			}
		}

		/// <summary>
		/// Корректирует репозиторий.
		/// </summary>
		public void Update()
		{
			try
			{
				UpdateAsync().ConfigureAwait(false).GetAwaiter().GetResult();
			}
			catch (AggregateException ex)
			{
				throw ex.InnerException;
			}
		}

		/// <summary>
		/// Корректирует репозиторий.
		/// </summary>
		/// <param name="cancellationToken">
		/// Маркер отмены операции.
		/// </param>
		/// <returns>
		/// Задача завершения операции.
		/// </returns>
		public async Task UpdateAsync(
			CancellationToken cancellationToken = default)
		{
			var version = await GetVersionAsync(cancellationToken);

			// Negative major means the database or its Metadata table is missing; zero means an
			// empty or unparsable-to-nonzero version value.
			if (version.Major < 0)
			{
				throw new InvalidOperationException(Welletec.Resources.DatabaseNotFound);
			}

			if (version.Major == 0)
			{
				throw new InvalidOperationException(Welletec.Resources.DatabaseNotSupported);
			}

			// A database already at Versions.Current needs no scripts.
			if (version.CompareTo(Versions.Current) == 0)
			{
				return;
			}

			// The steps form a chain: each one runs only if the version matches, then advances the
			// local version so the next check can match. A database at Release2023 runs all eight
			// scripts in order in one call, while one at Release24RolesIds runs only the last two.
			// A version matching no step returns without changes.
			if (version.CompareTo(Versions.Release2023) == 0)
			{
				await UpdateUsingResourceQuery("UpdateFrom23To24", cancellationToken);
				version = Versions.Release24Initial;
			}

			if (version.CompareTo(Versions.Release24Initial) == 0)
			{
				await UpdateUsingResourceQuery("UpdateFrom24To24001", cancellationToken);
				version = Versions.Release24Refresh;
			}

			if (version.CompareTo(Versions.Release24Refresh) == 0)
			{
				await UpdateUsingResourceQuery("UpdateFrom24001To24002", cancellationToken);
				version = Versions.Release24QualityManagement;
			}

			if (version.CompareTo(Versions.Release24QualityManagement) == 0)
			{
				await UpdateUsingResourceQuery("UpdateFrom24002To24003", cancellationToken);
				version = Versions.Release24CalcsRole;
			}

			if (version.CompareTo(Versions.Release24CalcsRole) == 0)
			{
				await UpdateUsingResourceQuery("UpdateFrom24003To24004", cancellationToken);
				version = Versions.Release24AccessTokens;
			}

			if (version.CompareTo(Versions.Release24AccessTokens) == 0)
			{
				await UpdateUsingResourceQuery("UpdateFrom24004To24005", cancellationToken);
				version = Versions.Release24RolesIds;
			}

			if (version.CompareTo(Versions.Release24RolesIds) == 0)
			{
				await UpdateUsingResourceQuery("UpdateFrom24005To24101", cancellationToken);
				version = Versions.Release241QualityManagementRole;
			}

			if (version.CompareTo(Versions.Release241QualityManagementRole) == 0)
			{
				await UpdateUsingResourceQuery("UpdateFrom24101To24102", cancellationToken);
				version = Versions.Release241PasswordPolicy;
			}
		}

		/// <summary>
		/// Импортирует репозиторий.
		/// </summary>
		/// <param name="location">
		/// <see cref="RepositoryLocation"/>.
		/// </param>
		public void Import(
			RepositoryLocation location)
		{
			if (location == null)
			{
				throw new ArgumentNullException(nameof(location));
			}

			throw new NotImplementedException();
		}

		/// <summary>
		/// Импортирует репозиторий.
		/// </summary>
		/// <param name="location">
		/// <see cref="RepositoryLocation"/>.
		/// </param>
		/// <param name="cancellationToken">
		/// Маркер отмены операции.
		/// </param>
		/// <returns>
		/// Задача завершения операции.
		/// </returns>
		public Task ImportAsync(
			RepositoryLocation location, 
			CancellationToken cancellationToken = default)
		{
			if (location == null)
			{
				throw new ArgumentNullException(nameof(location));
			}

			throw new NotImplementedException();
		}

		/// <summary>
		/// Экспортирует репозиторий.
		/// </summary>
		/// <param name="location">
		/// <see cref="RepositoryLocation"/>.
		/// </param>
		public void Export(
			RepositoryLocation location)
		{
			if (location == null)
			{
				throw new ArgumentNullException(nameof(location));
			}

			throw new NotImplementedException();
		}

		/// <summary>
		/// Экспортирует репозиторий.
		/// </summary>
		/// <param name="location">
		/// <see cref="RepositoryLocation"/>.
		/// </param>
		/// <param name="cancellationToken">
		/// Маркер отмены операции.
		/// </param>
		/// <returns>
		/// Задача завершения операции.
		/// </returns>
		public Task ExportAsync(
			RepositoryLocation location, 
			CancellationToken cancellationToken = default)
		{
			if (location == null)
			{
				throw new ArgumentNullException(nameof(location));
			}

			throw new NotImplementedException();
		}

		#endregion

		#region Utility

		/// <summary>
		/// Answers whether the database named in the connection string exists by querying
		/// sys.databases through master; a missing catalog name is sent as DBNull, which matches no
		/// row, so the result is false.
		/// </summary>
		private async Task<bool> DataBaseExistsAsync(CancellationToken cancellationToken = default)
		{
			var builder = DbConnectionStringBuilder.Parse($"mssql://{_ConnectionString}");
			var locationBuilder =
				new DbConnectionStringBuilder
				{
					Provider = "mssql",
					DataSource = builder.DataSource,
					InitialCatalog = "master",
					IntegratedSecurity = builder.IntegratedSecurity,
					UserId = builder.UserId,
					Password = builder.Password,
				};
			var connectionString = locationBuilder.ToRepositoryLocation().Parameters;
			await using (var connection = new SqlConnection(connectionString))
			{
				await connection.OpenAsync(cancellationToken);

				int count;
				await using (SqlCommand command =
					new SqlCommand(
						"SELECT COUNT(db.[name]) FROM [master].[sys].[databases] db WHERE db.[name] = @name",
						connection))
				{
					// The name is sent as a parameter instead of being placed into the SQL text.
					command.Parameters.AddWithValue("@name", (object)builder.InitialCatalog ?? DBNull.Value);
					count = (int)await command.ExecuteScalarAsync(cancellationToken);
				}

				return count > 0;
			}
		}

		/// <summary>
		/// Loads the embedded script Scripts\{name}.sql, splits it on the GO separator, and runs
		/// each batch in order over one connection.
		/// </summary>
		private async Task UpdateUsingResourceQuery(
			string name, CancellationToken cancellationToken)
		{
			var query = typeof(RepositoryManager).Assembly.GetTextResource(@$"Scripts\{name}.sql");

			var subQueries = query.Split(_ScriptSeparator, StringSplitOptions.RemoveEmptyEntries);

			await using (var connection = new SqlConnection(_ConnectionString))
			{
				await connection.OpenAsync(cancellationToken);

				// No transaction is opened here, so if a batch fails, the batches before it stay
				// applied, and the exception stops the remaining batches and the rest of the
				// upgrade chain.
				foreach (var subQuery in subQueries)
				{
					await using (var command =
					new SqlCommand(subQuery, connection))
					{
						await command.ExecuteNonQueryAsync(cancellationToken);
					}
				}
			}
		}
		#endregion
	}
}
