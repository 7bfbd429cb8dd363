using Welletec.Common.Web.Repositories.DataModels;
using Npgsql;
using NpgsqlTypes;
using System.Data.Common;

namespace Welletec.Common.Web.Repositories.PostgreSQL;

/// <summary>
/// Репозиторий для сущности "Журнал". (PostgreSQL)
/// </summary>
internal class ActionsLogRepository : IActionsLogRepository
{
	/// <summary>
	/// Базовый репозиторий.
	/// </summary>
	private readonly Repository _Repository;

	/// <summary>
	/// Инициализирует экземпляр репозитория "Журнал" (PostreSQL).
	/// </summary>
	/// <param name="repository">Базовый репозиторий.</param>
	/// <exception cref="ArgumentNullException"></exception>
	public ActionsLogRepository(Repository repository)
	{
		// The base repository supplies every connection. It is required, because each method opens
		// its own connection through it.
		_Repository = repository ?? throw new ArgumentNullException(nameof(repository));
	}

	/// <summary>
	/// Создает запись в журнале.
	/// </summary>
	/// <param name="entry">Запись в журнале.</param>
	/// <param name="cancellationToken">Токен отмены.</param>
	public async Task CreateAsync(ActionsLogEntry entry, CancellationToken cancellationToken)
	{
		// A new connection is opened per call and disposed when the method returns.
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		const string commandText =
			"""
			INSERT INTO ActionsLog(Timestamp,
			                                       UserId,
			                                       Action,
			                                       IsSucceed,
			                                       Request,
			                                       Response)
			     Values(@Timestamp,
			            @UserId,
			            @Action,
			            @IsSucceed,
			            @Request,
			            @Response)
			""";
		var command = new NpgsqlCommand(commandText, dbConnection);
		try
		{
			command.Parameters.Add("@Timestamp", NpgsqlDbType.Bigint).Value = entry.Timestamp;
			// A missing UserId is written as a database NULL rather than a default Guid.
			command.Parameters.Add("@UserId", NpgsqlDbType.Uuid).Value = entry.UserId.HasValue ? entry.UserId : DBNull.Value;
			// The action is stored as its integer enum value, and the filter compares against the
			// same integers.
			command.Parameters.Add("@Action", NpgsqlDbType.Integer).Value = (int)entry.Action;
			command.Parameters.Add("@IsSucceed", NpgsqlDbType.Boolean).Value = entry.IsSucceed;
			command.Parameters.Add("@Request", NpgsqlDbType.Text).Value = entry.Request;
			command.Parameters.Add("@Response", NpgsqlDbType.Text).Value = entry.Response;
			await command.ExecuteNonQueryAsync(cancellationToken);
		}
		finally
		{
			command.Dispose();
		}
	}

	/// <summary>
	/// Определяет количество записей в журнале.
	/// </summary>
	/// <param name="cancellationToken">Токен отмены.</param>
	/// <returns>Количество записей в журнале.</returns>
	public async Task<long> ReadCountAsync(CancellationToken cancellationToken)
	{
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		var commandText = $"SELECT COUNT(*) FROM ActionsLog";
		var command = new NpgsqlCommand(commandText, dbConnection);
		try
		{
			var resultUntyped = await command.ExecuteScalarAsync(cancellationToken);
			// PostgreSQL returns COUNT(*) as bigint, which arrives as long. Any other result, such
			// as null, is reported as 0.
			return resultUntyped is long result ? result : 0;
		}
		finally
		{
			command.Dispose();
		}
	}

	/// <summary>
	/// Определяет количество записей в журнале по заданному фильтру.
	/// </summary>
	/// <param name="filter">Фильтр.</param>
	/// <param name="cancellationToken">Токен отмены.</param>
	/// <returns>Количество найденных записей.</returns>
	public async Task<long> ReadCountByFilterAsync(ActionsLogFilter filter, CancellationToken cancellationToken)
	{
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		var commandText = $"SELECT COUNT(*) FROM ActionsLog";
		var whereClauses = BuildWhereClausesByFilter(filter);
		if (whereClauses.Count > 0)
			commandText += $" WHERE {string.Join(" AND ", whereClauses)}";
		var command = new NpgsqlCommand(commandText, dbConnection);
		try
		{
			AddCommandParametersByFilter(command, filter);
			var resultUntyped = await command.ExecuteScalarAsync(cancellationToken);
			// Counts with the same clauses as ReadAllByFilterAsync, so the total matches the rows
			// that paging can reach.
			return resultUntyped is long result ? result : 0;
		}
		finally
		{
			command.Dispose();
		}
	}

	/// <summary>
	/// Читает записи журнала с учетом постраничного вывода.
	/// </summary>
	/// <param name="count">Кол-во записей на странице.</param>
	/// <param name="page">Номер страницы (0, 1 ...).</param>
	/// <param name="cancellationToken">Токен отмены.</param>
	/// <returns>Массив записей журнала.</returns>
	public async Task<List<ActionsLogEntry>> ReadAllAsync(int count, int page, CancellationToken cancellationToken)
	{
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		var commandText =
				$"""
                 SELECT * FROM ActionsLog
                 ORDER BY  Timestamp DESC
                 LIMIT @RowsCount OFFSET @PageIndex*@RowsCount
                 """;
		var command = new NpgsqlCommand(commandText, dbConnection);
		try
		{
			// The offset is computed in SQL as PageIndex*RowsCount. For example, page 2 with count
			// 20 skips 40 rows and returns rows 41 to 60 in newest-first order.
			command.Parameters.Add("@PageIndex", NpgsqlDbType.Integer).Value = page;
			command.Parameters.Add("@RowsCount", NpgsqlDbType.Integer).Value = count;
			var result = new List<ActionsLogEntry>();
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			while (await reader.ReadAsync(cancellationToken))
				result.Add(reader.ReadActionsLogEntry());
			return result;
		}
		finally
		{
			command.Dispose();
		}
	}

	/// <summary>
	/// Читает записи журнала по заданному фильтру с учетом постраничного вывода.
	/// </summary>
	/// <param name="filter">Фильтр.</param>
	/// <param name="count">Кол-во записей на странице.</param>
	/// <param name="page">Номер страницы (0, 1 ...).</param>
	/// <param name="cancellationToken">Токен отмены.</param>
	/// <returns>Найденные записи.</returns>
	public async Task<List<ActionsLogEntry>> ReadAllByFilterAsync(ActionsLogFilter filter, int count, int page, CancellationToken cancellationToken)
	{
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		var commandText = $"SELECT * FROM ActionsLog";
		var whereClauses = BuildWhereClausesByFilter(filter);
		if (whereClauses.Count > 0)
			commandText += $" WHERE {string.Join(" AND ", whereClauses)}";
		commandText +=
			"""
            
                ORDER BY Timestamp DESC
                LIMIT @RowsCount OFFSET @PageIndex*@RowsCount
            """;
		var command = new NpgsqlCommand(commandText, dbConnection);
		try
		{
			AddCommandParametersByFilter(command, filter);
			// These parameters are added after the filter parameters. Their names must not collide
			// with the names used in AddCommandParametersByFilter.
			command.Parameters.Add("@PageIndex", NpgsqlDbType.Integer).Value = page;
			command.Parameters.Add("@RowsCount", NpgsqlDbType.Integer).Value = count;
			var result = new List<ActionsLogEntry>();
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			while (await reader.ReadAsync(cancellationToken))
				result.Add(reader.ReadActionsLogEntry());
			return result;
		}
		finally
		{
			command.Dispose();
		}
	}

	/// <summary>
	/// Определяет последнюю запись в журнале по заданному фильтру.
	/// </summary>
	/// <param name="filter">Фильтр.</param>
	/// <param name="cancellationToken">Токен отмены.</param>
	/// <returns>Найденная запись или <see langword="null"/>, если записей не определено.</returns>
	public async Task<ActionsLogEntry?> ReadLastByFilterAsync(ActionsLogFilter filter, CancellationToken cancellationToken)
	{
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		var commandText = $"SELECT * FROM ActionsLog";
		var whereClauses = BuildWhereClausesByFilter(filter);
		if (whereClauses.Count > 0)
			commandText += $" WHERE {string.Join(" AND ", whereClauses)}";
		// The leading blank line in the raw string keeps ORDER BY separated from the table name or
		// the last WHERE clause.
		commandText +=
			"""
            
                ORDER BY Timestamp DESC
                 LIMIT 1
            """;
		var command = new NpgsqlCommand(commandText, dbConnection);
		try
		{
			AddCommandParametersByFilter(command, filter);
			using var reader = await command.ExecuteReaderAsync(cancellationToken);
			// Ordering by Timestamp DESC with LIMIT 1 gives the newest matching entry. When no row
			// matches, null is returned.
			if (await reader.ReadAsync(cancellationToken))
				return reader.ReadActionsLogEntry();
			return null;
		}
		finally
		{
			command.Dispose();
		}
	}

	/// <summary>
	/// Удаляет записи в журнале по фильтру.
	/// </summary>
	/// <param name="filter">Фильтр.</param>
	/// <param name="cancellationToken">Токен отмены.</param>
	public async Task DeleteByFilterAsync(ActionsLogFilter filter, CancellationToken cancellationToken)
	{
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		var commandText = $"DELETE FROM ActionsLog ";
		// With no clauses the DELETE has no WHERE, so an empty filter removes every row of the
		// journal.
		var whereClauses = BuildWhereClausesByFilter(filter);
		if (whereClauses.Count > 0)
			commandText += $" WHERE {string.Join(" AND ", whereClauses)}";
		var command = new NpgsqlCommand(commandText, dbConnection);
		try
		{
			AddCommandParametersByFilter(command, filter);
			await command.ExecuteNonQueryAsync(cancellationToken);
		}
		finally
		{
			command.Dispose();
		}
	}

	/// <summary>
	/// Экспортирует записи журнала в файл.
	/// </summary>
	/// <param name="cancellationToken">Токен отмены.</param>
	public async IAsyncEnumerable<ActionsLogEntry> ReadAllIterableAsync([System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken)
	{
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		var commandText =
			$"""
              SELECT * FROM ActionsLog
              ORDER BY  Timestamp DESC
            """;
		var command = new NpgsqlCommand(commandText, dbConnection);
		try
		{
			// The reader block ends before the command is disposed in finally.
			using (var reader = await command.ExecuteReaderAsync(cancellationToken))
			{
				// Entries are yielded one by one as they are read, newest first, so the whole journal
				// is never held in memory.
				while (await reader.ReadAsync(cancellationToken))
				{
					var entry = reader.ReadActionsLogEntry();
					yield return entry;
				}
			}
		}
		finally
		{
			command.Dispose();
		}
	}

	/// <summary>
	/// Экспортирует записи журнала по заданному фильтру в файл.
	/// </summary>
	/// <param name="filter">Фильтр.</param>
	/// <param name="cancellationToken">Токен отмены.</param>
	public async IAsyncEnumerable<ActionsLogEntry> ReadAllIterableByFilterAsync(ActionsLogFilter filter, [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken)
	{
		using var dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);
		var commandText =
			$"""
              SELECT * FROM ActionsLog
            """;
		var whereClauses = BuildWhereClausesByFilter(filter);
		if (whereClauses.Count > 0)
			commandText += $" WHERE {string.Join(" AND ", whereClauses)}";
		commandText += $""" 
                        
                              ORDER BY  Timestamp DESC
                        """;
		var command = new NpgsqlCommand(commandText, dbConnection);
		try
		{
			AddCommandParametersByFilter(command, filter);
			using (var reader = await command.ExecuteReaderAsync(cancellationToken))
			{
				// This works like ReadAllIterableAsync but yields only the rows matching the filter.
				while (await reader.ReadAsync(cancellationToken))
				{
					var entry = reader.ReadActionsLogEntry();
					yield return entry;
				}
			}
		}
		finally
		{
			command.Dispose();
		}
	}

	/// <summary>
	/// Выполняет построение условий для запросов SELECT, UPDATE, DELETE на основе фильтра.
	/// </summary>
	/// <param name="filter">Фильтр.</param>
	/// <returns>Список выражений (условий).</returns>
	private List<string> BuildWhereClausesByFilter(ActionsLogFilter filter)
	{
		// Each clause here needs a matching parameter in AddCommandParametersByFilter under the
		// same name and condition. If a clause is added without its parameter, the query fails to
		// run. Clauses are joined with AND, so every set field narrows the result, and a filter
		// with no fields set yields no clauses at all.
		var whereClauses = new List<string>();
		if (filter.Result != null)
			whereClauses.Add("( IsSucceed = @Result )");
		// As with Users, an empty Actions list matches no rows, while a null list leaves actions
		// unfiltered.
		if (filter.Actions != null)
			whereClauses.Add("( Action = ANY(@Actions) )");
		// Both bounds are inclusive and compare raw Bigint timestamps, so From equal to To selects
		// entries at exactly that value.
		if (filter.FromTimestamp.HasValue)
			whereClauses.Add("( Timestamp >= @From )");
		if (filter.ToTimestamp.HasValue)
			whereClauses.Add("( Timestamp <= @To )");
		// An empty Users list still adds this clause, and ANY over an empty array matches no row.
		// So an empty list returns nothing, while a null list applies no user filter. Rows with a
		// null UserId never match this clause.
		if (filter.Users != null)
			whereClauses.Add("( UserId = ANY(@UsersIds))");
		return whereClauses;
	}

	/// <summary>
	/// Выполняет добавление параметров для запросов SELECT, UPDATE, DELETE на основе фильтра.
	/// </summary>
	/// <param name="command">Команда.</param>
	/// <param name="filter">Фильтр.</param>
	private void AddCommandParametersByFilter(NpgsqlCommand command, ActionsLogFilter filter)
	{
		if (filter.Result.HasValue)
			command.Parameters.Add("@Result", NpgsqlDbType.Boolean).Value = filter.Result;
		if (filter.Actions != null)
			command.Parameters.Add("@Actions", NpgsqlDbType.Array | NpgsqlDbType.Integer).Value = filter.Actions.Cast<int>().ToArray();
		if (filter.FromTimestamp.HasValue)
			command.Parameters.Add("@From", NpgsqlDbType.Bigint).Value = filter.FromTimestamp;
		if (filter.ToTimestamp.HasValue)
			command.Parameters.Add("@To", NpgsqlDbType.Bigint).Value = filter.ToTimestamp;
		if (filter.Users != null)
			command.Parameters.Add("@UsersIds", NpgsqlDbType.Array | NpgsqlDbType.Uuid).Value = filter.Users.ToArray();
	}
}
