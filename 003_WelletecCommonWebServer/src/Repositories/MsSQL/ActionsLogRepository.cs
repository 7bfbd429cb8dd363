/*
 * Stores and queries action-log records in a SQL Server table named ActionsLog. Each call opens
 * its own connection through the shared Repository and disposes it before returning, except the
 * two streaming readers, which hold theirs until enumeration ends. Filtered operations build SQL
 * in two coordinated steps: BuildWhereClausesByFilter emits predicate text with placeholder names,
 * and AddCommandParametersByFilter binds values under those same names. Reads are ordered newest
 * first by Timestamp, and the reader extension ReadActionsLogEntry turns each row into an entry.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories.MsSQL {
	internal class ActionsLogRepository : IActionsLogRepository {
		/// <summary>
		/// Connection source for every method. No connection is kept on the instance; each call
		/// opens and disposes its own.
		/// </summary>
		private readonly Repository _Repository;

		public ActionsLogRepository(Repository repository) {
			_Repository = repository ?? throw new ArgumentNullException(nameof(repository));
		}

		public async Task CreateAsync(ActionsLogEntry entry, CancellationToken cancellationToken) {
			await using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

			// No column list is given, so the six values fill the table's columns by position. The
			// table's column order must match Timestamp, UserId, Action, IsSucceed, Request,
			// Response.
			string sql = @"INSERT INTO ActionsLog
                     Values(@Timestamp,
                            @UserId,
                            @Action,
                            @IsSucceed,
                            @Request,
                            @Response)";

			await using SqlCommand command = new(sql, dbConnection);
			command.Parameters.Add("@Timestamp", SqlDbType.BigInt).Value = entry.Timestamp;
			// A missing user is stored as SQL NULL through DBNull.Value, because a plain null
			// parameter value is treated as not supplied.
			command.Parameters.Add("@UserId", SqlDbType.UniqueIdentifier).Value = entry.UserId.HasValue ? entry.UserId : DBNull.Value;
			command.Parameters.Add("@Action", SqlDbType.Int).Value = entry.Action;
			command.Parameters.Add("@IsSucceed", SqlDbType.Bit).Value = entry.IsSucceed;
			command.Parameters.Add("@Request", SqlDbType.NVarChar).Value = entry.Request;
			command.Parameters.Add("@Response", SqlDbType.NVarChar).Value = entry.Response;

			await command.ExecuteNonQueryAsync(cancellationToken);
		}

		public async Task<long> ReadCountAsync(CancellationToken cancellationToken) {
			await using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

			string sql = @"SELECT COUNT_BIG(*) FROM ActionsLog";

			await using SqlCommand command = new(sql, dbConnection);

			object? result = await command.ExecuteScalarAsync(cancellationToken);

			// COUNT_BIG returns a bigint, which arrives as long. Any other result, such as null,
			// is reported as zero.
			if(result is not long rowsCount) {
				return 0;
			}

			return rowsCount;
		}

		public async Task<long> ReadCountByFilterAsync(ActionsLogFilter filter, CancellationToken cancellationToken) {
			await using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

			string sql = @"SELECT COUNT_BIG(*) FROM ActionsLog ";

			// An empty filter yields no clauses, so the count covers the whole table.
			var whereClauses = BuildWhereClausesByFilter(filter);
			if(whereClauses.Count > 0) {
				sql += " WHERE " + string.Join(" AND ", whereClauses);
			}

			await using SqlCommand command = new(sql, dbConnection);
			AddCommandParametersByFilter(command, filter);

			object? result = await command.ExecuteScalarAsync(cancellationToken);

			if(result is not long rowsCount) {
				return 0;
			}

			return rowsCount;
		}

		public async Task<List<ActionsLogEntry>> ReadAllAsync(int count, int page, CancellationToken cancellationToken) {
			await using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

			// Paging is zero-based. For example, page 2 with count 20 skips 2*20 = 40 rows and
			// returns rows 41 to 60 in newest-first order.
			string sql = @"SELECT * FROM ActionsLog
                     ORDER BY  Timestamp DESC
                     OFFSET @PageIndex*@RowsCount ROWS
                     FETCH NEXT @RowsCount ROWS ONLY";

			await using SqlCommand command = new(sql, dbConnection);
			command.Parameters.Add("@PageIndex", SqlDbType.Int).Value = page;
			command.Parameters.Add("@RowsCount", SqlDbType.Int).Value = count;

			List<ActionsLogEntry> result = new();

			await using(var reader = await command.ExecuteReaderAsync(cancellationToken)) {
				while(await reader.ReadAsync(cancellationToken)) {
					result.Add(reader.ReadActionsLogEntry());
				}
			}

			return result;
		}

		public async Task<List<ActionsLogEntry>> ReadAllByFilterAsync(ActionsLogFilter filter, int count, int page, CancellationToken cancellationToken) {
			await using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

			string sql = @"SELECT * FROM ActionsLog ";

			var whereClauses = BuildWhereClausesByFilter(filter);
			if(whereClauses.Count > 0) {
				sql += " WHERE " + string.Join(" AND ", whereClauses);
			}

			sql += @"ORDER BY  Timestamp DESC
                OFFSET @PageIndex*@RowsCount ROWS
                FETCH NEXT @RowsCount ROWS ONLY";

			await using SqlCommand command = new(sql, dbConnection);
			AddCommandParametersByFilter(command, filter);
			// Filter parameters and paging parameters share one command, so the paging names must
			// not collide with @Result, @From, @To or the numbered @Action and @UserId names the
			// filter binds.
			command.Parameters.Add("@PageIndex", SqlDbType.Int).Value = page;
			command.Parameters.Add("@RowsCount", SqlDbType.Int).Value = count;

			List<ActionsLogEntry> result = new();

			await using(var reader = await command.ExecuteReaderAsync(cancellationToken)) {
				while(await reader.ReadAsync(cancellationToken)) {
					result.Add(reader.ReadActionsLogEntry());
				}
			}

			return result;
		}

		public async Task<ActionsLogEntry?> ReadLastByFilterAsync(ActionsLogFilter filter, CancellationToken cancellationToken) {
			await using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

			// TOP 1 combined with the descending sort picks the newest matching row. When nothing
			// matches, the reader has no row and null is returned.
			string sql = @"SELECT TOP 1 * FROM ActionsLog ";

			var whereClauses = BuildWhereClausesByFilter(filter);
			if(whereClauses.Count > 0) {
				sql += " WHERE " + string.Join(" AND ", whereClauses);
			}

			sql += @"ORDER BY  Timestamp DESC";

			await using SqlCommand command = new(sql, dbConnection);
			AddCommandParametersByFilter(command, filter);

			await using(var reader = await command.ExecuteReaderAsync(cancellationToken)) {
				if(await reader.ReadAsync(cancellationToken)) {
					return reader.ReadActionsLogEntry();
				}
			}

			return null;
		}

		public async Task DeleteByFilterAsync(ActionsLogFilter filter, CancellationToken cancellationToken) {
			await using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

			string sql = @"DELETE FROM ActionsLog ";

			// With no filter criteria set, the statement has no WHERE clause and removes every row
			// in the table.
			var whereClauses = BuildWhereClausesByFilter(filter);
			if(whereClauses.Count > 0) {
				sql += " WHERE " + string.Join(" AND ", whereClauses);
			}

			await using SqlCommand command = new(sql, dbConnection);
			AddCommandParametersByFilter(command, filter);

			await command.ExecuteNonQueryAsync(cancellationToken);
		}

		/// <summary>
		/// The token given through WithCancellation reaches this method via EnumeratorCancellation.
		/// The connection, command and reader are disposed when enumeration finishes or the
		/// consumer disposes the enumerator early.
		/// </summary>
		public async IAsyncEnumerable<ActionsLogEntry> ReadAllIterableAsync([System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken) {
			await using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

			string sql = @"SELECT * FROM ActionsLog
                     ORDER BY  Timestamp DESC";

			await using SqlCommand command = new(sql, dbConnection);

			// Rows are yielded one at a time rather than buffered, so the connection
			// stays open for the whole enumeration.
			await using var reader = await command.ExecuteReaderAsync(cancellationToken);

			while(await reader.ReadAsync(cancellationToken)) {
				var entry = reader.ReadActionsLogEntry();
				yield return entry;
			}
		}
		/// <summary>
		/// Streams like ReadAllIterableAsync, but with the filter's predicates and parameters
		/// applied before the reader opens. The leading space in the ORDER BY text separates it
		/// from the table name or the last clause.
		/// </summary>
		public async IAsyncEnumerable<ActionsLogEntry> ReadAllIterableByFilterAsync(ActionsLogFilter filter, [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken) {
			await using SqlConnection dbConnection = await _Repository.OpenConnectionAsync(cancellationToken);

			string sql = @"SELECT * FROM ActionsLog";

			var whereClauses = BuildWhereClausesByFilter(filter);
			if(whereClauses.Count > 0) {
				sql += " WHERE " + string.Join(" AND ", whereClauses);
			}

			sql += " ORDER BY  Timestamp DESC";

			await using SqlCommand command = new(sql, dbConnection);
			AddCommandParametersByFilter(command, filter);

			await using var reader = await command.ExecuteReaderAsync(cancellationToken);

			while(await reader.ReadAsync(cancellationToken)) {
				var entry = reader.ReadActionsLogEntry();
				yield return entry;
			}
		}

		private List<string> BuildWhereClausesByFilter(ActionsLogFilter filter) {
			var whereClauses = new List<string>();

			if(filter.Result.HasValue) {
				whereClauses.Add("( IsSucceed = @Result )");
			}

			if(filter.Actions != null) {
				whereClauses.Add("( Action IN (" + string.Join(", ", Enumerable.Range(0, filter.Actions.Count).Select(item => $"@Action{item}")) + ") )");
			}

			if(filter.FromTimestamp.HasValue) {
				whereClauses.Add("( Timestamp >= @From )");
			}

			if(filter.ToTimestamp.HasValue) {
				whereClauses.Add("( Timestamp <= @To )");
			}

			if(filter.Users != null) {
				whereClauses.Add("( UserId IN (" + string.Join(", ", Enumerable.Range(0, filter.Users.Count).Select(item => $"@UserId{item}")) + ") )");
			}

			return whereClauses;
		}

		private void AddCommandParametersByFilter(SqlCommand command, ActionsLogFilter filter) {
			if(filter.Result.HasValue) {
				command.Parameters.Add("@Result", SqlDbType.Bit).Value = filter.Result;
			}

			if(filter.Actions != null) {
				for(int i = 0; i < filter.Actions.Count; i++) {
					command.Parameters.Add($"@Action{i}", SqlDbType.Int).Value = filter.Actions[i];
				}
			}

			if(filter.FromTimestamp.HasValue) {
				// Both bounds are inclusive and compared as bigint, the same type CreateAsync
				// writes for Timestamp.
				command.Parameters.Add("@From", SqlDbType.BigInt).Value = filter.FromTimestamp;
			}

			if(filter.ToTimestamp.HasValue) {
				command.Parameters.Add("@To", SqlDbType.BigInt).Value = filter.ToTimestamp;
			}

			if(filter.Users != null) {
				for(int i = 0; i < filter.Users.Count; i++) {
					command.Parameters.Add($"@UserId{i}", SqlDbType.UniqueIdentifier).Value = filter.Users[i];
				}
			}
		}
	}
}
