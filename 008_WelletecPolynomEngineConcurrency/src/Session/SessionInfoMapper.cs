/*
 * Keeps the MU_SESSION table of live sessions up to date: it adds and removes session rows, lists
 * them, refreshes their activity and refresh times, sets and checks the exclusive flag, and
 * removes sessions that have gone idle. Each public method gets its SQL text from a private Build
 * helper that assembles the command from the table's column metadata and registers parameters
 * under the column names. It then binds values by those same names inside a new transaction scope,
 * wrapped in Driver.Retry with identical arguments throughout. Failures pass through
 * ExceptionHandler, and each method decides whether to rethrow or swallow the result. A write lock
 * shared across the database is a named mutex whose name is fixed at construction, and
 * TryWriteLock must be paired with WriteUnlock on the same scope.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Welletec.Polynom.Common;
using Welletec.Polynom.Common.VerInfo;

using Welletec.Polynom.Engine.Concurrency.Exceptions;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Log;
using InvalidStorageException = Welletec.Polynom.Engine.Orm.Exceptions.InvalidStorageException;
using Search = Welletec.Polynom.Engine.Common.Search;

namespace Welletec.Polynom.Engine.Concurrency.Session
{
	/// <summary>
	/// Relies on members inherited from Mapper (Driver, Database, GetTable, IsDisposed,
	/// ExceptionHandler); most public methods return a neutral value or do nothing once IsDisposed
	/// is set.
	/// </summary>
	public class SessionInfoMapper : Mapper
	{
		/// <summary>
		/// Name of the write mutex, built from the storage id plus one; for example, storage id 7
		/// gives "8", so mappers that read the same storage id lock the same mutex.
		/// </summary>
		private readonly string _databaseWriteMutex;

		public SessionInfoMapper(StorageBuilder storageBuilder) : base(storageBuilder)
		{
			// The scope is opened only to read the storage id and is never completed; it is
			// disposed right after.
			using (var transaction = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
			{
				transaction.Open();
				_databaseWriteMutex = (transaction.GetStorageId() + 1).ToString();
			}
		}

		/// <summary>
		/// Selects rows whose ISEXCLUSIVE equals the bound value and whose SESSIONID differs from
		/// the bound one, so CheckExclusiveMode asks whether some other session holds the flag.
		/// </summary>
		private QueryData BuildCheckExclusiveModeQuery()
		{
			var queryData = new QueryData();

			var table = GetTable("MU_SESSION");
			var query = table.CreateSelectCommand();
			query.AddAggregateFunction(AggregateFunction.None);

			var exclusiveColumn = table.Columns["ISEXCLUSIVE"];
			queryData.AddParameter(exclusiveColumn);
			query.Where.ConditionTree.Add(
				Search.LogicalOperator.And,
				new ColumnInfo(exclusiveColumn),
				Search.ComparisonMethod.Equal,
				exclusiveColumn.Name);

			var sessionIdColumn = table.Columns["SESSIONID"];
			queryData.AddParameter(sessionIdColumn);
			query.Where.ConditionTree.Add(
				Search.LogicalOperator.And,
				new ColumnInfo(sessionIdColumn),
				Search.ComparisonMethod.NotEqual,
				sessionIdColumn.Name);

			queryData.CommandText = query.ToCommandText();
			return queryData;
		}

		public bool CheckExclusiveMode(Guid sessionId)
		{
			// A disposed mapper answers true, so callers see exclusive mode as held elsewhere.
			if (IsDisposed)
			{
				return true;
			}

			try
			{
				QueryData queryData = BuildCheckExclusiveModeQuery();

				return Driver.Retry(() =>
					{
						using (var transaction = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
						{
							transaction.Open();

							using (var query = Database.CreateQuery(transaction, queryData.CommandText,
								320))
							{
								queryData.CreateParameter(query, "ISEXCLUSIVE", true);
								queryData.CreateParameter(query, "SESSIONID", sessionId);

								// A null scalar counts as false, so the result is true only when
								// the query yields a non-null true.
								bool? isExclusiveExists = query.ExecuteScalarAsBoolean(5);
								return isExclusiveExists.HasValue && isExclusiveExists.Value;
							}
						}
					},
					1000,
					5);
			}
			catch (Exception exception)
			{
				exception = ExceptionHandler(exception);
				// Only connection and storage errors propagate; any other failure makes the check
				// report false.
				if (exception is DatabaseConnectionException || exception is InvalidStorageException)
				{
					// This rethrows the exception returned by ExceptionHandler.
					throw exception;
				}

				return false;
			}
		}

		private QueryData BuildSetExclusiveQuery()
		{
			var queryData = new QueryData();

			var table = GetTable("MU_SESSION");
			var query = table.CreateUpdateCommand();
			var exclusiveColumn = table.Columns["ISEXCLUSIVE"];
			query.AddColumn(exclusiveColumn);
			queryData.AddParameter(exclusiveColumn);

			var sessionIdColumn = table.Columns["SESSIONID"];
			query.Where.ConditionTree.Add(
				Search.LogicalOperator.And,
				new ColumnInfo(sessionIdColumn),
				Search.ComparisonMethod.Equal,
				sessionIdColumn.Name);
			queryData.AddParameter(sessionIdColumn);

			queryData.CommandText = query.ToCommandText();
			return queryData;
		}

		/// <summary>
		/// Writes the flag for one session row; no rows are added, so an unknown sessionId changes
		/// nothing here.
		/// </summary>
		public void SetExclusiveMode(Guid sessionId, bool isExclusive)
		{
			if (IsDisposed)
			{
				return;
			}

			try
			{
				var data = BuildSetExclusiveQuery();
				Driver.Retry(() =>
				{
					// Unlike the other writes, this update runs under Serializable isolation.
					using (var transaction = Driver.CreateTransactionScope(IsolationLevel.Serializable))
					{
						transaction.Open();

						using (var query = Database.CreateQuery(transaction, data.CommandText,
							320))
						{
							data.CreateParameter(query, "ISEXCLUSIVE", isExclusive);
							data.CreateParameter(query, "SESSIONID", sessionId);

							query.ExecuteNonQuery(1);
						}
						// Complete is reached only after the statement runs, so an exception
						// inside the scope skips it.
						transaction.Complete();
					}
				},
				1000,
				5);
			}
			catch (Exception exception)
			{
				throw ExceptionHandler(exception);
			}
		}

		/// <summary>
		/// The insert text is built before the parameters are added; the CreateParameter calls in
		/// Insert must use exactly these eight column names.
		/// </summary>
		private QueryData BuildWriteSessionInfoQuery()
		{
			var queryData = new QueryData();

			var table = GetTable("MU_SESSION");
			var query = table.CreateInsertCommand();
			queryData.CommandText = query.ToCommandText();

			queryData.AddParameter(table.Columns["SESSIONID"]);
			queryData.AddParameter(table.Columns["USERNAME"]);
			queryData.AddParameter(table.Columns["MACHINENAME"]);
			queryData.AddParameter(table.Columns["MODULENAME"]);
			queryData.AddParameter(table.Columns["STARTTIME"]);
			queryData.AddParameter(table.Columns["ACTIVETIME"]);
			queryData.AddParameter(table.Columns["LASTREFRESHTIME"]);
			queryData.AddParameter(table.Columns["ISEXCLUSIVE"]);

			return queryData;
		}

		public void Insert(SessionInfo sessionInfo)
		{
			try
			{
				// The table check comes first and its exception goes through the same catch, so a
				// missing table surfaces as whatever ExceptionHandler returns for
				// InvalidStorageException.
				if (!DatabaseTools.IsExistsTable("MU_SESSION"))
				{
					throw new InvalidStorageException();
				}
				var queryData = BuildWriteSessionInfoQuery();

				Driver.Retry(() =>
					{
						using (var transaction = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
						{
							transaction.Open();
							using (var query = Database.CreateQuery(transaction, queryData.CommandText, 60))
							{
								queryData.CreateParameter(query, "SESSIONID", sessionInfo.Id);
								queryData.CreateParameter(query, "USERNAME", sessionInfo.UserName);
								queryData.CreateParameter(query, "MACHINENAME", sessionInfo.MachineName);
								queryData.CreateParameter(query, "MODULENAME", sessionInfo.ProcessName);
								queryData.CreateParameter(query, "STARTTIME", sessionInfo.DbStartTime);
								queryData.CreateParameter(query, "ACTIVETIME", sessionInfo.DbActiveTime);
								queryData.CreateParameter(query, "LASTREFRESHTIME",
									sessionInfo.DbLastUpdateTime);
								queryData.CreateParameter(query, "ISEXCLUSIVE", sessionInfo.IsExclusiveMode);

								query.ExecuteNonQuery(1);

								// Logged inside the retried block before Complete, so an attempt
								// that fails after this point can still leave a log line.
								Logger.Current.Info(
									$"[SessionInfoMapper.InsertSession] MachineName: {System.Environment.MachineName} Session Id: {sessionInfo.Id} Mode: {sessionInfo.ConcurrencyMode} (v{typeof(SessionInfo).Assembly.GetShortFileVersionInfo(4)} {(Welletec.Polynom.Common.Environment.Is64Bit ? "x64" : "x86")})");

								transaction.Complete();
							}
						}
					},
					1000,
					5);
			}
			catch (Exception exception)
			{
				throw ExceptionHandler(exception);
			}
		}

		private QueryData BuildDeleteSessionQuery()
		{
			var queryData = new QueryData();

			var table = GetTable("MU_SESSION");

			var sessionIdColumn = table.Columns["SESSIONID"];
			queryData.AddParameter(sessionIdColumn);

			var query = table.CreateDeleteCommand();

			query.Where.ConditionTree.Add(
				Search.LogicalOperator.And,
				new ColumnInfo(sessionIdColumn),
				Search.ComparisonMethod.Equal,
				sessionIdColumn.Name);
			queryData.CommandText = query.ToCommandText();

			return queryData;
		}

		/// <summary>
		/// Returns silently when disposed or when MU_SESSION is absent; the table check sits
		/// outside the try, so its own errors skip ExceptionHandler.
		/// </summary>
		public void DeleteSession(Guid id)
		{
			if (IsDisposed)
			{
				return;
			}

			if (!DatabaseTools.IsExistsTable("MU_SESSION"))
			{
				return;
			}

			try
			{
				var queryData = BuildDeleteSessionQuery();

				Driver.Retry(
					() =>
					{
						using (var transaction = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
						{
							transaction.Open();
							using (var query = Database.CreateQuery(transaction, queryData.CommandText,
								60))
							{
								queryData.CreateParameter(query, "SESSIONID", id);
								query.ExecuteNonQuery(1);

								Logger.Current.Info(
									$"[SessionInfoMapper.DeleteSession] MachineName: {System.Environment.MachineName} Session Id: {id}");
							}

							transaction.Complete();
						}
					},
					1000,
					5);
			}
			catch (Exception exception)
			{
				exception = ExceptionHandler(exception);
				// Only DisconnectException and InvalidStorageException are rethrown; other
				// failures are swallowed, which lets ClearDeadSession move on to the next session.
				if (exception is DisconnectException || exception is InvalidStorageException)
				{
					throw exception;
				}
			}
		}

		/// <summary>
		/// Same row filter as the delete, with AggregateFunction.None; GetStateSession reads only
		/// the first column of the first row.
		/// </summary>
		private QueryData BuildExistsSessionInfoQuery()
		{
			var queryData = new QueryData();

			var table = GetTable("MU_SESSION");
			var query = table.CreateSelectCommand();
			query.AddAggregateFunction(AggregateFunction.None);

			var sessionIdColumn = table.Columns["SESSIONID"];
			query.Where.ConditionTree.Add(
				Search.LogicalOperator.And,
				new ColumnInfo(sessionIdColumn),
				Search.ComparisonMethod.Equal,
				sessionIdColumn.Name);
			queryData.AddParameter(sessionIdColumn);

			queryData.CommandText = query.ToCommandText();
			return queryData;
		}

		public SessionState GetStateSession(Guid sessionId)
		{
			if (IsDisposed)
			{
				// A disposed mapper reports the session as disconnected.
				return SessionState.Disconnected;
			}

			try
			{
				var queryData = BuildExistsSessionInfoQuery();
				return Driver.Retry(() =>
					{
						using (var transaction = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
						{
							var result = SessionState.Active;
							transaction.Open();
							using (var query = Database.CreateQuery(transaction, queryData.CommandText,
								60))
							{
								queryData.CreateParameter(query, "SESSIONID", sessionId);
								using (var reader = query.ExecuteReader(3))
								{
									// With no row the value stays 0; for example, a first column
									// of 0 gives Disconnected and 1 keeps Active.
									int sessionCount = 0;
									if (reader.Read())
									{
										sessionCount = Convert.ToInt32(reader[0]);
									}

									if (sessionCount == 0)
									{
										Logger.Current.Info(
											$"[SessionInfoRepository.GetStateSession] Session Id: {sessionId}] Сессия была завершена администратором.");
										result = SessionState.Disconnected;
									}
								}
							}

							return result;
						}
					},
					1000,
					5);
			}
			catch (Exception exception)
			{
				// Unlike the delete and the exclusive check, every failure here is rethrown after
				// ExceptionHandler.
				throw ExceptionHandler(exception);
			}
		}

		/// <summary>
		/// Selects every column of every row, with no filter.
		/// </summary>
		private QueryData BuildSelectSessionsQuery()
		{
			var queryData = new QueryData();

			var table = GetTable("MU_SESSION");
			var query = table.CreateSelectCommand();
			query.AddColumns(table.Columns);
			queryData.CommandText = query.ToCommandText();

			return queryData;
		}

		public List<SessionInfo> GetSessions(DateTime databaseNow)
		{
			if (IsDisposed)
			{
				// A disposed mapper yields an empty list rather than an error.
				return new List<SessionInfo>();
			}

			try
			{
				var queryData = BuildSelectSessionsQuery();

				return Driver.Retry(() =>
					{
						using (var transaction = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
						{
							transaction.Open();

							using (var query = Database.CreateQuery(transaction, queryData.CommandText,
								60))
							{
								// The list is created inside the retried block, so a failed
								// attempt's partial rows are dropped and not duplicated on retry.
								var list = new List<SessionInfo>();
								using (var reader = query.ExecuteReader(5))
								{
									while (reader.Read())
									{
										var session = new SessionInfo(
											Driver.ConvertToGuid(reader["SESSIONID"]),
											SessionState.Active)
										{
											ProcessName = Convert.ToString(reader["MODULENAME"]),
											MachineName = Convert.ToString(reader["MACHINENAME"]),
											UserName = Convert.ToString(reader["USERNAME"]),
											DbStartTime = Convert.ToDateTime(reader["STARTTIME"]),
											DbActiveTime =
												Convert.ToDateTime(reader["ACTIVETIME"]),
											DbLastUpdateTime =
												Convert.ToDateTime(reader["LASTREFRESHTIME"]),
											IsExclusiveMode =
												Convert.ToBoolean(reader["ISEXCLUSIVE"])
										};

										// Each session gets its time delta computed against the
										// caller's databaseNow, not against the local clock.
										session.CalculateTimeDelta(databaseNow);
										list.Add(session);
									}

									return list;
								}
							}
						}
					},
					1000,
					5);
			}
			catch (Exception exception)
			{
				throw ExceptionHandler(exception);
			}
		}

		//Удяление сессий со старой активностью.
		public void ClearDeadSession(Guid sessionId, DateTime databaseNow)
		{
			if (IsDisposed)
			{
				return;
			}

			try
			{
				// Keeps other sessions whose DbActiveTime is strictly older than databaseNow minus
				// 15 minutes; with databaseNow 12:00, 11:44 is deleted while 11:45 and 11:46 stay,
				// and the caller's own session is never deleted.
				List<SessionInfo> sessions = GetSessions(databaseNow)
					.Where(session => session.Id != sessionId)
					.Where(session => session.DbActiveTime < databaseNow.AddMinutes(-15))
					.ToList();
				// Each deletion runs as its own retried transaction through DeleteSession, so
				// earlier deletions stay done even if a later one fails.
				foreach (var session in sessions)
				{
					Logger.Current.Info(
						$"[SessionInfoMapper.ClearDeadSession] Delete session: Id: {session.Id} ProcessName: {session.ProcessName} StartTime: {session.StartTime} ActiveTime: {session.ActiveTime}");
					DeleteSession(session.Id);
				}
			}
			catch (Exception exception)
			{
				throw ExceptionHandler(exception);
			}
		}

		/// <summary>
		/// Builds an update of one named column filtered by SESSIONID; the column name given here
		/// is also the parameter name the caller must bind.
		/// </summary>
		private QueryData BuildSessionUpdateValue(string columnName)
		{
			var table = GetTable("MU_SESSION");

			var queryData = new QueryData();
			var query = table.CreateUpdateCommand();

			var column = table.Columns[columnName];
			query.AddColumn(column);
			queryData.AddParameter(column);

			column = table.Columns["SESSIONID"];
			query.Where.ConditionTree.Add(
				Search.LogicalOperator.And,
				new ColumnInfo(column),
				Search.ComparisonMethod.Equal,
				column.Name);
			queryData.AddParameter(column);

			queryData.CommandText = query.ToCommandText();
			return queryData;
		}

		public void SetActiveTime(Guid sessionId, DateTime databaseNow)
		{
			if (IsDisposed)
			{
				return;
			}

			try
			{
				var queryData = BuildSessionUpdateValue("ACTIVETIME");

				Driver.Retry(() =>
				{
					using (var transaction = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
					{
						transaction.Open();
						using (var query = Database.CreateQuery(transaction, queryData.CommandText,
							60))
						{
							queryData.CreateParameter(query, "ACTIVETIME", databaseNow);
							queryData.CreateParameter(query, "SESSIONID", sessionId);
							query.ExecuteNonQuery(1);
						}
						transaction.Complete();
					}
				},
				1000,
				5);
			}
			catch (Exception exception)
			{
				// The exception returned by ExceptionHandler is not thrown, so a failed activity
				// update is not reported to the caller.
				ExceptionHandler(exception);
			}
		}

		public void SetLastRefreshTime(Guid sessionId, DateTime databaseNow)
		{
			if (IsDisposed)
			{
				return;
			}

			try
			{
				var queryData = BuildSessionUpdateValue("LASTREFRESHTIME");
				Driver.Retry(() =>
				{
					using (var transaction = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted))
					{
						transaction.Open();
						using (var query = Database.CreateQuery(transaction, queryData.CommandText,
							60))
						{
							queryData.CreateParameter(query, "LASTREFRESHTIME", databaseNow);
							queryData.CreateParameter(query, "SESSIONID", sessionId);
							query.ExecuteNonQuery(1);
						}
						transaction.Complete();
					}
				},
				1000,
				5);
			}
			catch (Exception exception)
			{
				// As with SetActiveTime, the handled exception is not rethrown.
				ExceptionHandler(exception);
			}
		}

		/// <summary>
		/// Assigns the opened scope to the caller's variable before locking, so if LockMutex
		/// returns false the scope stays in mutexScope, undisposed, when
		/// WriteLockConcurrencyException is raised.
		/// </summary>
		public void TryWriteLock(ref ITransactionScope mutexScope)
		{
			try
			{
				// The mutex is taken on this scope, and WriteUnlock must receive this same scope.
				mutexScope = Driver.CreateTransactionScope(IsolationLevel.ReadCommitted);
				mutexScope.Open();
				if (!mutexScope.LockMutex(_databaseWriteMutex))
				{
					throw new WriteLockConcurrencyException();
				}
			}
			catch (Exception exception)
			{
				throw ExceptionHandler(exception);
			}
		}

		/// <summary>
		/// Releases the mutex and then disposes the scope; the finally disposes the scope even when
		/// UnlockMutex throws, and that error still goes through ExceptionHandler.
		/// </summary>
		public void WriteUnlock(ITransactionScope mutexScope)
		{
			try
			{
				try
				{
					mutexScope.UnlockMutex(_databaseWriteMutex);
				}
				finally
				{
					mutexScope.Dispose();
				}
			}
			catch (Exception exception)
			{
				throw ExceptionHandler(exception);
			}
		}
	}
}
