/*
 * Runs SQL against PostgreSQL for the engine: scalar getters, readers that turn result sets into
 * lists of object arrays, non-query execution, and helpers for server settings, version, time zone
 * and a version table. Scalar getters go through ExecuteScalar and turn a failed call or a failed
 * conversion into a default value, recording an error metric. Readers open a connection through
 * OpenConnection or OpenConnectionAsync, fill a DataSet with NpgsqlDataAdapter and flatten it with
 * ConvertFromDataSet. In the command-based readers and GetDataTable, an error is rethrown when a
 * transaction is passed, so the caller can roll back; without one, it is logged and yields an
 * empty or partial result. The helpers further down build SQL text and call these primitives.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Common.Metrics;
using Npgsql;

namespace Welletec.GARVANEX.PGSQL
{
	/// <summary>
	/// Класс реализации PostgreSQL-сервера
	/// </summary>
	public partial class PGSQLEngine : IPGSQL
	{
		/// <summary>
		/// Выполнить команду на получение значения
		/// </summary>
		/// <param name="command">Команда</param>
		/// <param name="defaultValue">Значение по умолчанию</param>
		/// <param name="conn"></param>
		/// <param name="trans"></param>
		/// <param name="owner"></param>
		/// <returns>long</returns>
		public long? GetInt64(NpgsqlCommand command, long? defaultValue = null,  NpgsqlConnection conn = null, NpgsqlTransaction trans = null, string owner = "")
		{
			// A failed call and a NULL scalar are handled alike: both fall through to
			// defaultValue.
			var (value, success) = ExecuteScalar(command, conn, trans, 180, owner);
			if (success && value != null)
			{
				try
				{
					return Convert.ToInt64(value);
				}
				catch (Exception ex)
				{
					// A value that cannot become a long, such as non-numeric text, is recorded as
					// a metric rather than thrown, and defaultValue is returned.
					MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_GetInt64", "convert error", ex.Message);
				}
			}

			return defaultValue;
		}

		public object GetObject(string SQL, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, string owner = "")
		{
			using var Command = new NpgsqlCommand(SQL);
			var (value, success) = ExecuteScalar(Command, conn, trans, 180, owner);
			if (success && value != null)
			{
				// The raw provider value is returned unconverted; a failed call and a NULL result
				// both yield null, so the caller cannot tell them apart.
				return value;
			}

			return null;
		}

		public async Task<object> GetObjectAsync(string SQL, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, string owner = "")
		{
			using var cmd = new NpgsqlCommand(SQL);
			var (value, success) = await ExecuteScalarAsync(cmd, conn, trans, 180, owner);
			if (success && value != null)
			{
				return value;
			}

			return null;
		}

		public bool? GetBool(string SQL, bool? defaultValue = null, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, string owner = "")
		{
			using var Command = new NpgsqlCommand(SQL);
			// Unlike GetInt64, this passes msLockTimeoutMin to ExecuteScalar instead of a fixed
			// 180.
			var (value, success) = ExecuteScalar(Command, conn, trans, msLockTimeoutMin, owner);
			if (success && value != null)
			{
				try
				{
					// Convert.ToBoolean accepts numbers (non-zero is true) and the strings "True"
					// or "False"; other text throws and ends in defaultValue.
					return Convert.ToBoolean(value);
				}
				catch (Exception ex)
				{
					MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_GetBool", "convert error", ex.Message);
				}
			}
			return defaultValue;
		}

		/// <summary>
		/// Выполнить запрос с получением строки
		/// </summary>
		/// <param name="SQL">запрос</param>
		/// <param name="conn"></param>
		/// <param name="trans"></param>
		/// <param name="owner"></param>
		/// <returns>string</returns>
		public string GetString(string SQL, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, string owner = "")
		{
			using var Command = new NpgsqlCommand(SQL);
			var (value, success) = ExecuteScalar(Command, conn, trans, 60, owner);
			if (success && value != null)
			{
				try
				{
					// The result is trimmed, so padding from char(n) columns is removed. Failure,
					// NULL and a conversion error all return string.Empty, which is
					// indistinguishable from a real empty value.
					return (Convert.ToString(value) ?? "").Trim();
				}
				catch (Exception ex)
				{
					MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_GetString", "convert error", ex.Message);
				}
			}

			return string.Empty;
		}

		public List<object[]> ExecuteReader(NpgsqlCommand Command, string source = "", string owner = "")
		{
			// Shortcut with no caller connection or transaction and both timeouts at 60 seconds.
			return ExecuteReader(Command, null, null, 60, 60, source, owner);
		}

		/// <summary>
		/// Выполнить команду для получения результирующего набора
		/// </summary>
		/// <param name="Command">Выполняемая команда</param>
		/// <param name="conn">Серверное соединение</param>
		/// <param name="trans">Транзакция</param>
		/// <param name="connTimeoutSec"></param>
		/// <param name="commandTimeoutSec"></param>
		/// <param name="source">Источник запроса</param>
		/// <param name="owner">Хозяин</param>
		/// <returns>Результирующий набор</returns>
		public List<object[]> ExecuteReader(
			NpgsqlCommand Command, 
			NpgsqlConnection conn = null, 
			NpgsqlTransaction trans = null, 
			int connTimeoutSec = 60,
			int commandTimeoutSec = 60, 
			string source = "",
			string owner = "")
		{
			using var Dataset = new DataSet();
			// The diagnostic label combines the caller's source with the first 100 characters of
			// the command text; it is passed to OpenConnection and to the error metric.
			source = "ExecuteReader " + source + " " + CommonFunc.Left(Command.CommandText, 100);
			// The command itself is handed to OpenConnection, and no connection is assigned to it
			// in this method; the adapter below runs it on whatever connection it has by then.
			using (var connectionResult = OpenConnection(Command, conn, connTimeoutSec, source, owner))
			{
				try
				{
					if (!connectionResult.IsSuccess)
					{
						// Inside a transaction a lost connection must not look like an empty
						// result, so it is raised instead.
						if (trans != null)
							throw new Exception("Соединение потеряно");
						return new List<object[]>();
					}

					if (trans != null)
						Command.Transaction = trans;
					Command.CommandTimeout = commandTimeoutSec;
					using (var DA = new NpgsqlDataAdapter(Command))
						DA.Fill(Dataset);
				}
				catch (Exception ex)
				{
					LogPgError("ExecuteReader", ex, Command);
					MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_ExecuteReader [1490]", "command execute error", ex.Message, source);
					// Without a transaction the error is swallowed and the method returns whatever
					// the DataSet holds, which is usually nothing.
					if (trans != null) throw ex;
				}
				finally
				{
					// The method disposes the command it was given, so the caller cannot reuse it
					// after this call.
					Command.Dispose();
				}
			}

			// Conversion runs after the connection scope ends; the DataSet is disposed when the
			// method returns.
			return ConvertFromDataSet(Dataset);
		}

		/// <summary>
		/// Выполнить SQL и вернуть результирующий набор
		/// </summary>
		/// <param name="SQL">Выполняемый запрос</param>
		/// <param name="conn">Серверное соединение</param>
		/// <param name="trans">Транзакция</param>
		/// <param name="connTimeoutSec"></param>
		/// <param name="commandTimeoutSec"></param>
		/// <param name="owner"></param>
		/// <returns>Результирующий набор</returns>
		public (List<object[]> Result, bool Success, string  ErrorMessage) ExecuteReader(
			string SQL, 
			NpgsqlConnection conn = null,
			NpgsqlTransaction trans = null, 
			int connTimeoutSec = 60,
			int commandTimeoutSec = 60,
			string owner = "")
		{
			var source = "ExecuteReader " + CommonFunc.Left(SQL, 50);
			using (var connectionResult = OpenConnection(conn, connTimeoutSec, source, owner))
			{
				try
				{
					if (!connectionResult.IsSuccess)
					{
						// This overload never throws: a lost connection, or any error below, comes
						// back as an empty list with Success false and a message, even when a
						// transaction is passed.
						return (new List<object[]>(), false, "Соединение потеряно");
					}

					var dataSet = new DataSet();
					try
					{
						using (var cmd = new NpgsqlCommand(SQL))
						{
							cmd.Connection = connectionResult.Connection;
							cmd.CommandTimeout = commandTimeoutSec;
							if (trans != null)
								cmd.Transaction = trans;
							using (var adapter = new NpgsqlDataAdapter(cmd))
								adapter.Fill(dataSet);
						}
						return (ConvertFromDataSet(dataSet), true, "");
					}
					finally
					{
						dataSet?.Dispose();
					}
				}
				catch (Exception ex)
				{
					LogPgError("ExecuteReaderAsync", ex, null, SQL);
					MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_ExecuteReader [1541]", "command execute error", ex.Message, source);
					return (new List<object[]>(), false, ex.Message);
				}
			}
		}

		public async Task<(List<object[]> Result, bool Success, string ErrorMessage)> ExecuteReaderAsync(string SQL,
			NpgsqlConnection conn = null,
			NpgsqlTransaction trans = null,
			int connTimeoutSec = 60,
			int commandTimeoutSec = 60,
			string owner = "")
		{
			using var ds = new DataSet();
			try
			{
				// Without a connection string, the method fails at once instead of trying to open
				// a connection.
				if (ConnectionStringBuilder == null)
				{
					return (new List<object[]>(), false, "Не задана строка подключения");
				}

				var source = "ExecuteReaderAsync " + CommonFunc.Left(SQL, 50);

				// Only the connection opening is awaited; Fill below runs synchronously on the
				// calling thread.
				using (var connectionResult = await OpenConnectionAsync(conn, connTimeoutSec, source, owner))
				{
					try
					{
						if (!connectionResult.IsSuccess)
						{
							return (new List<object[]>(), false, "Соединение потеряно");
						}

						using (var cmd = new NpgsqlCommand(SQL))
						{
							cmd.Connection = connectionResult.Connection;
							cmd.CommandTimeout = commandTimeoutSec;
							if (trans != null)
								cmd.Transaction = trans;
							using (var adapter = new NpgsqlDataAdapter(cmd))
							{
								adapter.Fill(ds);
								adapter.Dispose();
							}
						}
						return (ConvertFromDataSet(ds), true, "");
					}
					catch (Exception ex)
					{
						LogPgError("ExecuteReaderAsync", ex, null, SQL);
						MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_ExecuteReaderAsync [1594]", "command execute error", ex.Message, source);
						// A partly filled DataSet is still converted, so rows read before the
						// error may be returned alongside Success false.
						return (ConvertFromDataSet(ds), false, ex.Message);
					}
				}
			}
			finally
			{
				ds?.Dispose();
			}
		}

		public async Task<List<object[]>> ExecuteReaderAsync(NpgsqlCommand Command,
			NpgsqlConnection conn = null,
			NpgsqlTransaction trans = null,
			int connTimeoutSec = 60,
			int commandTimeoutSec = 60,
			string source = "",
			string owner = "", bool noLogError = false)
		{
			using var ds = new DataSet();
			try
			{
				if (ConnectionStringBuilder == null)
				{
					return new List<object[]>();
				}

				// The caller's source is kept when given; otherwise a label is built from the
				// first 50 characters of the command text.
				source = source.Empty() ? "ExecuteReaderAsync " + CommonFunc.Left(Command.CommandText, 50) : source;

				using (var connectionResult = await OpenConnectionAsync(Command, conn, connTimeoutSec, source, owner))
				{
					try
					{
						if (!connectionResult.IsSuccess)
						{
							if (trans != null)
								throw new Exception("Соединение потеряно");
							return new List<object[]>();
						}

						if (trans != null)
							Command.Transaction = trans;
						Command.CommandTimeout = commandTimeoutSec;
						using (var DA = new NpgsqlDataAdapter(Command))
						{
							DA.Fill(ds);
							DA.Dispose();
						}

						return ConvertFromDataSet(ds);

					}
					catch (Exception ex)
					{
						// noLogError suppresses only LogPgError; the error metric is recorded
						// regardless.
						if (!noLogError) LogPgError("ExecuteReader", ex, Command);
						MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_ExecuteReaderAsync [1646]", "command execute error", ex.Message, source);
						if (trans != null) throw ex;
					}
					finally
					{
						Command.Dispose();
					}
				}
				
				// Reached only when an error was swallowed without a transaction, so the result
				// holds any rows filled before the failure.
				return ConvertFromDataSet(ds);
			}
			finally
			{
				ds?.Dispose();
			}

		}

		public (DataSet DS, bool Success, string ErrorMessage) GetDataSet(string SQL, ConnectionResult sourceConnectionResult = null, string owner = "")
		{
			using var DS = new DataSet();
			var source = "GetDataSet " + CommonFunc.Left(SQL, 50);

			// GetConnection receives the optional ConnectionResult from the caller along with the
			// label; a failed connection skips the query and falls through to the message below.
			using var connectRes = GetConnection(source, sourceConnectionResult);
			if (connectRes.IsSuccess)
			{
				try
				{
					using (var cmd = new NpgsqlCommand(SQL))
					{
						cmd.Connection = connectRes.Connection;
						// Fixed 300-second command timeout, longer than the 60-second default used
						// by the readers.
						cmd.CommandTimeout = 300;
						using (var adapter = new NpgsqlDataAdapter(cmd))
							adapter.Fill(DS);
					}
					return (DS, true, "");
				}
				catch (Exception ex)
				{
					LogPgError("GetDataSet", ex, null, SQL);
					MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_GetDataSet", "command execute error", ex.Message, source);
					return (DS, false, ex.Message);
				}
			}

			return (DS, false, "Не удалось получить подключение к БД");
			
		}

		public List<object[]> GetDBData(string SQL, string source = "", string owner = "")
		{
			using var Command = new NpgsqlCommand(SQL);
			// Resolves to the ExecuteReader(NpgsqlCommand, string, string) shortcut, so no caller
			// connection or transaction is used and both timeouts are 60.
			return ExecuteReader(Command, "GetDBData " + source, owner);
		}

		public List<object[]> GetDBData(string SQL, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, int timeoutSec = 300, string owner = "")
		{
			using var Command = new NpgsqlCommand(SQL);
			// msLockTimeoutMin becomes the connection timeout and timeoutSec the command timeout.
			return ExecuteReader(Command, conn, trans,msLockTimeoutMin, timeoutSec, "GetDBData", owner);
		}

		public async Task<List<object[]>> GetDBDataAsync(string SQL, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, 
			string source = "", string owner = "")
		{
			using var cmd = new NpgsqlCommand(SQL);
			return await ExecuteReaderAsync(cmd, conn, trans, 60, 60, "GetDBDataAsync " + source, owner);
		}

		public async Task<DataTable> GetDataTable(string SQL, NpgsqlConnection conn = null, NpgsqlTransaction trans = null, 
			int timeoutSec = 300, string owner = "")
		{
			using var command = new NpgsqlCommand(SQL);
			var ds = new DataSet();
			// Returns null, not an empty table, when no connection string is set, when the
			// connection fails outside a transaction, when no table is produced, or after a
			// swallowed error.
			if (ConnectionStringBuilder == null)
			{
				return null;
			}

			using (var connectionResult = await OpenConnectionAsync(command, conn, msLockTimeoutMin, "GetDataTable", owner))
			{
				try
				{
					if (!connectionResult.IsSuccess)
					{
						if (trans != null)
							throw new Exception("Соединение потеряно");
						return null;
					}

					if (trans != null) command.Transaction = trans;
					command.CommandTimeout = timeoutSec;
					using (var DA = new NpgsqlDataAdapter(command))
						DA.Fill(ds);

					// Only the first table of a multi-statement result is returned.
					if (ds != null) foreach (DataTable dt in ds.Tables)
							return dt;

				}
				catch (Exception ex)
				{
					LogPgError("ExecuteReader", ex, command);
					MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_GetDataTable", "command execute error", ex.Message);
					if (trans != null) throw ex;
				}
			}

			return null;
		}

		/// <summary>
		/// Renders the first table as fixed-width text: a header row, a dash rule, then one line
		/// per row, with cells separated by "|".
		/// </summary>
		public string DataSetToText(DataSet dataSet)
		{
			const string cross = "|";
			if (dataSet != null)
			{
				List<TableColumn> tableColumns = new List<TableColumn>();
				int index = 0;
				string headerMask = cross;

				StringBuilder result = new StringBuilder();
				if (dataSet.Tables.Count > 0)
				{
					// Получим имена колонок и запомним ширину каждой колонки
					var dt = dataSet.Tables[0];
					foreach (DataColumn col in dt.Columns.Cast<DataColumn>())
					{
						// Each width starts at the name length plus 2 and grows to the longest
						// value plus 2. Example: a column "id" with values 7 and 12345 gets width
						// max(4, 3, 7) = 7.
						var columnMaxLength = col.ColumnName.Length + 2;
						tableColumns.Add(new TableColumn { Name = col.ColumnName, MaxLength = columnMaxLength, Index = index++ });
					}

					// Теперь пробегаем все спискок записей и увеличиваем размер колонки если он больше
					foreach (DataRow dr in dt.Rows)
					{
						index = 0;
						foreach (var val in dr.ItemArray)
						{
							var valLength = (val?.ToString() ?? "").Length + 2;
							if (valLength > tableColumns[index].MaxLength)
							{
								tableColumns[index].MaxLength = valLength;
							}
							++index;
						}
					}

					//Формирование таблицы результатов
					index = 0;
					var summary = 0;
					var args = new object[tableColumns.Count()];
					foreach (var col in tableColumns)
					{
						summary += col.MaxLength;
						args[index] = col.Name.Centered(col.MaxLength);
						// The escaped braces build composite format items such as "{0,-7}|",
						// left-aligning each argument in its column width; the whole mask is
						// reused for the header and every row.
						headerMask = headerMask + $"{{{index++},-{col.MaxLength}}}{cross}";
					}
					result.AppendLine(string.Format(headerMask, args));
					// The rule's length is the sum of the column widths only; it does not count
					// the "|" separators, so it is shorter than the rows.
					result.AppendLine(new string('-', summary));

					foreach (DataRow dr in dt.Rows)
					{
						index = 0;
						foreach (var val in dr.ItemArray)
						{
							// Each cell is padded with one space on each side, which is why widths
							// were measured as length + 2.
							args[index++] = " " + (val != null ? val.ToString() : null) + " ";
						}
						result.AppendLine(string.Format(headerMask, args));
					}
				}
				else
				{
					// A DataSet without tables gives this message ("query returned no data"); a
					// table with zero rows gives just the header and rule.
					return "Запрос не вернул данных";
				}
				return result.ToString();
			}

			// With no DataSet, the last PostgreSQL error message is shown, or a row of question
			// marks if it is empty.
			return PostgresExceptionMessage.Empty() ? "?????" : PostgresExceptionMessage;
		}

		public (bool? Value, string StringValue) GetPgBoolSettings(string name)
		{
			string[] onValues = { "on", "true", "да", "yes" };
			string[] offValues = { "off", "no", "false", "нет" };
			// Single quotes in the name are doubled to keep it inside the literal. ILIKE makes the
			// match case-insensitive, and "%" or "_" in the name act as wildcards.
			var sql = "SELECT setting FROM pg_settings WHERE name ILIKE '" + name?.Replace("'", "''") + "'";
			var value = GetString(sql);
			// GetString returns "" on failure, so a missing setting or a failed query gives (null,
			// ""). Text over 20 characters is treated as not boolean.
			if (value.Length > 20 || value.Empty())
				return (null, value);
			// string[].Contains compares ordinally, so "On" or "TRUE" match neither list and give
			// (null, value).
			if (offValues.Contains(value))
				return (false, value);
			if (onValues.Contains(value))
				return (true, value);
			return (null, value);
		}

		public VersionInfo GetPgVersion()
		{
			var ver = new VersionInfo(0, 0, 0, 0);
			var sql = "SELECT current_setting('server_version_num')::real as vers";
			var value = GetObject(sql);
			if (value != null)
			{
				try
				{
					var num = CommonFunc.DBDouble(value);
					// server_version_num encodes major * 10000 + minor. Example: 160002 gives
					// major 16, minor 2; an older 90605 gives major 9, minor 605, since the middle
					// digits are not split out.
					var major = Math.Truncate(num / 10000);
					var minor = num - major * 10000;
					ver = new VersionInfo((int)major, (int)minor, 0, 0);

				}
				catch (Exception e)
				{
					LogPgError("Ошибка при определении версии postgres", e);
				}
			}

			return ver;

		}

		/// <summary>
		/// Выполнить запрос и получить количество записей результата. При ошибке возвращает -1
		/// </summary>
		/// <param name="SQL">Выполняемый запрос</param>
		public int GetSelectCount(string SQL)
		{
			try
			{
				using (var Command = new NpgsqlCommand(SQL))
				{
					var result = ExecuteReader(Command, "GetSelectCount");
					// Counts every row by reading the whole result. Query errors are caught inside
					// ExecuteReader and reach here as an ordinary result, so -1 appears only when
					// an exception escapes that call.
					return result?.Count() ?? 0;
				}
			}
			catch (Exception ex)
			{
				MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_GetSelectCount", "command execute error", ex.Message);
				return -1;
			}
		}

		/// <summary>
		/// Выполнить SQL NonQuery
		/// </summary>
		/// <param name="SQL">Выполняемый запрос</param>
		/// <param name="conn">Серверное соединение</param>
		/// <param name="trans"></param>
		/// <param name="source"></param>
		/// <param name="noLogError"></param>
		/// <param name="connTimeoutSec"></param>
		/// <param name="timeoutSec"></param>
		/// <param name="owner"></param>
		/// <returns>кол-во обработанных записей.</returns>
		public (int ResultVal, bool Success, string Result, Exception exception) ExecuteSQL(string SQL,
			NpgsqlConnection conn = null,
			NpgsqlTransaction trans = null, string source = "", bool noLogError = false, int connTimeoutSec = 30, int timeoutSec = 300, string owner = "")
		{
			using (var Command = new NpgsqlCommand(SQL))
			{
				if (conn == null)
				{
					// Without a connection this shortcut passes only source and owner, so trans,
					// noLogError and both timeouts have no effect on this path.
					return ExecuteNoQuery(Command, source, owner);
				}
				else
				{
					// With a connection the caller's source and noLogError are replaced by
					// "ExecuteSQL" and false.
					return ExecuteNoQuery(Command, conn, trans, "ExecuteSQL", false, connTimeoutSec, timeoutSec, owner);
				}
			}
		}

		/// <summary>
		/// Выполнить SQL NonQuery
		/// </summary>
		/// <param name="SQL">Выполняемый запрос</param>
		/// <param name="conn">Серверное соединение</param>
		/// <param name="trans"></param>
		/// <param name="noLogError"></param>
		/// <param name="connTimeoutSec"></param>
		/// <param name="timeoutSec"></param>
		/// <param name="owner"></param>
		/// <param name="source"></param>
		/// <returns>кол-во обработанных записей.</returns>
		public async Task<(int ResultVal, bool Success, string Result, Exception exception)> ExecuteSQLAsync(string SQL, 
			NpgsqlConnection conn = null, 
			NpgsqlTransaction trans = null, string source = "", bool noLogError = false, int connTimeoutSec = 60, int timeoutSec = 60, string owner = "")
		{
			using var cmd = new NpgsqlCommand(SQL);
			if (conn == null)
			{
				// The first 30 characters of the SQL are appended directly to source, with no
				// separator, to label the borrowed connection.
				source += CommonFunc.Left(SQL, 30);
				using (var con = await GetConnectionAsync(source, null, msLockTimeoutMin))
				{
					if (con.IsSuccess)
					{
						return await ExecuteNoQueryAsync(cmd, con.Connection, trans, source, noLogError, connTimeoutSec, timeoutSec, owner);
					}
					else throw new Exception("Не удалось получить подключение к БД");
				}
			}
			else
			{
				return await ExecuteNoQueryAsync(cmd, conn, trans, source, noLogError, connTimeoutSec, timeoutSec, owner);
			}
		}

		/// <summary>
		/// Получить список подготовленных запросов
		/// </summary>
		/// <returns></returns>
		public List<string> GetPrepared()
		{
			var list = new List<string>();
			using (var command = new NpgsqlCommand("SELECT * FROM pg_prepared_statements;"))
			{
				// pg_prepared_statements lists only the statements prepared in the session that
				// runs the query, so the result depends on which pooled connection ExecuteReader
				// uses.
				var result = ExecuteReader(command, "GetPrepared");
				if (result != null && result.Count > 0)
				{
					foreach (var val in result)
					{
						// The first column of pg_prepared_statements is the statement name.
						var pr = (Convert.ToString(val[0]) ?? "").Trim();
						list.Add(pr);
					}
				}

				return list;
			}
		}

		/// <summary>
		/// Максимальное число подключений к postgres
		/// </summary>
		protected int GetMaxConnections(NpgsqlConnection conn = null)
		{
			using (var Command = new NpgsqlCommand("SELECT setting FROM pg_settings WHERE name = 'max_connections';"))
			{
				var (value, success) = ExecuteScalar(Command, conn, null, 90);

				if (success && value != null)
				{
					try
					{
						// pg_settings stores the value as text, which Convert.ToInt32 parses.
						return Convert.ToInt32(value);
					}
					catch (Exception ex)
					{
						MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_GetMaxConnections", "convert error", ex.Message);
					}
				}
				// 100 is the fallback when the query fails or the value is not an integer.
				return 100;
			}
		}

		/// <summary>
		/// Основные времена на сервере БД
		/// </summary>
		/// <returns></returns>
		public string ShowTime()
		{
			var result = "";
			using (var Command = new NpgsqlCommand("SELECT NOW() as simpleNow, NOW()::timestamp as NowTimestamp, NOW()::timestamptz as NowTimestampTZ, current_setting('TIMEZONE') tz, LOCALTIMESTAMP as ltz"))
			{
				var list = ExecuteReader(Command, "ShowTime");
				if (list != null && list.Count() > 0)
				{
					// Assumes the five columns come back in SELECT order: timezone name is index
					// 3, the timestamps are indexes 0, 1, 2 and 4.
					var arr = list[0];
					result = "TZ " + (Convert.ToString(arr[3])?.Trim() ?? "");
					var dt = Convert.ToDateTime(arr[0]);
					result += "  Now " + dt.ToString("dd.MM.yy HH:mm");
					dt = Convert.ToDateTime(arr[1]);
					result += "  NowTS " + dt.ToString("dd.MM.yy HH:mm");
					dt = Convert.ToDateTime(arr[2]);
					result += "  NowTSTZ " + dt.ToString("dd.MM.yy HH:mm");
					// UtcNow is the clock of the machine running this code, shown next to the
					// server values for comparison.
					dt = DateTime.UtcNow;
					result += "  UtcNow " + dt.ToString("dd.MM.yy HH:mm");
					dt = Convert.ToDateTime(arr[4]);
					result += "  LOCALTIMESTAMP " + dt.ToString("dd.MM.yy HH:mm");
				}

				return result;
			}
		}

		/// <summary>
		/// Получить текущее время на сервере (без часового пояса)
		/// </summary>
		/// <returns></returns>
		public DateTime? GetCurrentTime()
		{
			using (var Command = new NpgsqlCommand ("SELECT NOW()::timestamp as NowTimestamp"))
			{
				// Casting to timestamp drops the zone, so the value is server wall-clock time in
				// the session time zone.
				var (value, success) = ExecuteScalar(Command, null, null, 90);

				if (success && value != null)
				{
					try
					{
						return Convert.ToDateTime(value);
					}
					catch (Exception ex)
					{
						MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_GetCurrentTime", "convert error", ex.Message);
					}
				}

				return null;
			}
			
		}

		public int DbTimezoneOffset(ConnectionResult con)
		{
			// Subtracting the UTC wall-clock time from current_timestamp leaves the session's
			// offset as an interval. EXTRACT(HOUR) keeps only whole hours: +05:30 gives 5, and
			// -03:00 gives -3.
			var tzSql = "SELECT EXTRACT(HOUR FROM current_timestamp - (current_timestamp::timestamptz at time zone 'UTC')) as intervalHours";
			// con must not be null. A failed query yields 0, the same as a UTC server.
			var value = GetInt(tzSql, 0, con.Connection);
			return value ?? 0;
		}

		/// <summary>
		/// Обновить часовой пояс БД
		/// </summary>
		/// <param name="db"></param>
		/// <param name="errMsg"></param>
		/// <param name="con"></param>
		/// <returns></returns>
		public bool UpdateDBTimezone(string db, out string errMsg, ConnectionResult con)
		{
			errMsg = "";
			try
			{
				var zone = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
				// Math.Truncate rounds toward zero, so a local offset of +5:30 becomes 5 and -3:30
				// becomes -3, matching the whole-hour figure from DbTimezoneOffset.
				int intZone = Convert.ToInt32(Math.Truncate(zone.TotalHours));
				var iz = DbTimezoneOffset(con);
				if (intZone != iz)
				{
					// noPooling is raised only while the database setting is changed and checked;
					// the finally block lowers it on every exit path.
					noPooling = true;
					// The literal carries an explicit sign, e.g. '+3' or '-3'. The database name is
					// a quoted identifier, so its case and characters are kept.
					string sql = $"ALTER DATABASE \"{db?.Replace("\"", "\"\"")}\" SET timezone TO '{(intZone >= 0 ? "+" : "")}{intZone}'";
					// The sixth argument is the connection timeout. The returned tuple is ignored;
					// errMsg captures the last PostgreSQL error message instead.
					ExecuteSQL(sql, con.Connection, null, "", false, msLockTimeoutMin);
					errMsg = PostgresExceptionMessage;
					// The offset is read again after ALTER DATABASE, and the result is true only
					// if the server now reports the same whole-hour offset as the local machine.
					// A new unpooled session reads the new setting; pooled and spare sessions keep
					// the old one.
					using (var checkConn = new NpgsqlConnection(ConnectionStringBuilder.ConnectionString))
					{
						checkConn.Open();
						var checkCon = new ConnectionResult(ConnManager);
						checkCon.SetConnection(checkConn);
						iz = DbTimezoneOffset(checkCon);
					}
					if (intZone != iz)
					{
						return false;
					}
				}
				// Also reached without any ALTER when the offsets already match.
				return true;
			}
			catch (Exception ex)
			{
				LogPgError("UpdateDBTimezone", ex);
				MonitorMetrics.ErrorMetrics.AddError(GetType().Name + "_UpdateDBTimezone", "command execute error", ex.Message);
			}
			finally
			{
				noPooling = false;
			}
			// Reached only after an exception; errMsg may still be empty then, since it is set
			// only after the ALTER runs.
			return false;
		}

		public List<object[]> GetLastConnectVersion(VersionInfo actual_version, string current_environment_mode)
		{
			// The DO block creates the version table if it is missing and seeds one row when it is
			// empty, with current_version_code '' and admin NULL. It then sets environment_mode on
			// every row.
			var sql1 = "DO $$ " +
								"BEGIN " +
								  "CREATE TABLE IF NOT EXISTS public.actual_version " +
								" (actual_version character varying, check_date timestamp without time zone,  " +
								"  admin character varying, environment_mode character varying, actual_version_code character(4) COLLATE pg_catalog.\"C\", current_version_code character(4) COLLATE pg_catalog.\"C\"); IF NOT EXISTS(SELECT * FROM actual_version) THEN " +
								" INSERT INTO actual_version (actual_version, check_date, actual_version_code, current_version_code) " +
								$"VALUES ('{actual_version.ToString().SQLEscape()}', now(), '{actual_version.ToUnicode().SQLEscape()}',''); " +
								"END IF; UPDATE actual_version SET environment_mode = '" + current_environment_mode?.SQLEscape() + "'; END$$;";

			// The outcome of the setup is not checked; the SELECT below runs even if it failed.
			ExecuteSQL(sql1, null, null, "", false, msLockTimeoutMin);

			// The caller reads the columns by this order: version text, check date, current code,
			// actual code, admin.
			var sql2 = "SELECT actual_version, check_date, current_version_code, actual_version_code, admin FROM actual_version";
			using var command = new NpgsqlCommand(sql2);
			return ExecuteReader(command, "GetLastConnectVersion");

		}

		public void UpdateVersion(VersionInfo actual_version)
		{
			// No WHERE clause, so every row of actual_version is overwritten, and check_date is
			// always refreshed.
			ExecuteSQL($"UPDATE actual_version " +
						$"SET actual_version = '{actual_version.ToString().SQLEscape()}', check_date = now(), " +
						$"actual_version_code = '{actual_version.ToUnicode().SQLEscape()}', current_version_code = '{actual_version.ToUnicode().SQLEscape()}', " +
						$"environment_mode = '{CommonData.EnvironmentMode}'",
						null, null, "", false, msLockTimeoutMin);
		}
		public void UpdateCurrentVersion(VersionInfo actual_version, NpgsqlConnection conn = null)
		{
			var actualVersionUnicode = actual_version.ToUnicode().SQLEscape();
			// The WHERE clause changes check_date only when the current code actually differs. SQL
			// <> is never true against NULL, so a row whose current_version_code is NULL is not
			// updated.
			ExecuteSQL($"UPDATE actual_version SET current_version_code = '{actualVersionUnicode}', check_date = now() WHERE current_version_code <> '{actualVersionUnicode}'", conn,  null, "", false, msLockTimeoutMin);
			// This second statement runs unconditionally, so environment_mode is refreshed on
			// every row even when the version code was unchanged.
			ExecuteSQL("UPDATE actual_version SET environment_mode = '" + CommonData.EnvironmentMode + "'", conn,  null, "", false, msLockTimeoutMin);
		}

	}
}
