using System;
using System.Collections.Generic;
using System.Diagnostics;
using Welletec.Polynom.Engine.Concurrency.Exceptions;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Concurrency.Session
{
	/// <summary>
	/// Репозиторий сессий.
	/// </summary>
	public class SessionInfoRepository : Repository
	{
		/// <summary>
		/// The storage builder is created first because the mapper is built from it and reads the
		/// session table layout through it.
		/// </summary>
		public SessionInfoRepository(IDriver driver)
		{
			StorageBuilder = new SessionInfoStorageBuilder(driver);
			base.Mapper = new SessionInfoMapper(StorageBuilder);
		}

		/// <summary>
		/// Narrows the base mapper to the session mapper; the constructor always stores a
		/// SessionInfoMapper there.
		/// </summary>
		private SessionInfoMapper Mapper => (SessionInfoMapper) base.Mapper;

		
		/// <summary>
		/// Returns true once the session is known to be gone, either deleted in the database or
		/// unreachable while not in exclusive mode. A session already marked disconnected returns
		/// at once without a database call.
		/// </summary>
		public bool CheckDisconnected(SessionInfo sessionInfo)
		{
			try
			{
				if(sessionInfo.IsDisconnected)
					return true;

				// Stays Active unless the database reports otherwise or the connection fails, so a
				// plain success keeps the session alive.
				SessionState state = SessionState.Active;
                
				// Блокируем запись чтобы что либо не изменило данные о сессии
				sessionInfo.EnterReadLock();
				try
				{
					// Методу может потребоваться делать много попыток
					Driver.Retry(() =>
						{
							// Если сессию удалили, значит она завершена
							state = Mapper.GetStateSession(sessionInfo.Id);
							// A Disconnected state here comes from the database, meaning another
							// session removed this row.
							if(state == SessionState.Disconnected)
							{
								Logger.Current.Info(
									$"[{nameof(SessionInfoRepository)}.{nameof(CheckDisconnected)}] SessionInfo Id: {sessionInfo.Id} ProcessName: {sessionInfo.ProcessName} StartTime: {sessionInfo.StartTime} ActiveTime: {sessionInfo.ActiveTime}] Сессия завершена.");
							}
						}, 1000, 3, exception => exception is DatabaseConnectionException && !sessionInfo.IsExclusiveMode);
				}
				catch(Exception e)
				{
					// Если мы не можем связаться с базой и у сессии нет режима исключительного доступа
					// то эта сессия считается неактивной.
					if(e is DatabaseConnectionException && !sessionInfo.IsExclusiveMode)
					{
						// сам объект не трогаем тк вдруг связь будет восстановлена.
						state = SessionState.Disconnected;
                        
						// A lost connection marks the session disconnected only when it does not
						// hold exclusive access; an exclusive session rethrows instead, so it
						// never gives up its exclusive hold silently.
						Logger.Current.Info(
							$"[{nameof(SessionInfoRepository)}.{nameof(CheckDisconnected)}] SessionInfo Id: {sessionInfo.Id} ProcessName: {sessionInfo.ProcessName} StartTime: {sessionInfo.StartTime} ActiveTime: {sessionInfo.ActiveTime}] Сессия была завершена из-за ошибки:");
						Logger.Current.Error(e);
					}
					else
						throw;
				}
				finally
				{
					sessionInfo.ExitReadLock();
				}

				// The state is set after the read lock is released, so SetState does not run
				// inside the lock taken above.
				sessionInfo.SetState(state);
			}
			catch(Exception exception)
			{
				throw ExceptionHandler(exception);
			}

			// Reads the flag back after SetState, so the result reflects the state just stored.
			return sessionInfo.IsDisconnected;
		}

		/// <summary>
		/// Текущее время базы данных.
		/// </summary>
		public DateTime DatabaseNow
		{
			get
			{
				try
				{
					// Times come from the database clock, so sessions on machines with different
					// local clocks compare against one time source.
					return StorageBuilder.DatabaseTools.GetDatabaseNow();
				}
				catch(Exception exception)
				{
					throw ExceptionHandler(exception);
				}
			}
		}

		/// <summary>
		/// Возвращает список активных сессий.
		/// </summary>
		/// <returns>Список активных сессий.</returns>
		public List<SessionInfo> GetActiveSessions()
		{
			// The mapper decides which rows count as active relative to the database time passed
			// here.
			return Mapper.GetSessions(DatabaseNow);
		}

		/// <summary>
		/// Возвращает список активных сессий кроме переданной.
		/// </summary>
		/// <param name="sessionInfo">Информация о сессии-исключении.</param>
		/// <returns>Список активных сессий.</returns>
		public List<SessionInfo> GetActiveSessions(SessionInfo sessionInfo)
		{
			// Excludes by Id, so another object describing the same session is also left out.
			return GetActiveSessions(info => info.Id != sessionInfo.Id);
		}

		/// <summary>
		/// Возвращает список активных сессий удовлетворяющих фильтру.
		/// </summary>
		/// <param name="filter">Фильтр.</param>
		/// <returns>Список активных сессий.</returns>
		public List<SessionInfo> GetActiveSessions(Func<SessionInfo, bool> filter)
		{
			try
			{
				List<SessionInfo> activeSessions = GetActiveSessions();

				List<SessionInfo> result = new List<SessionInfo>();
				foreach(SessionInfo info in activeSessions)
				{
					if(filter(info))
						result.Add(info);
				}

				return result;
			}
			catch(Exception exception)
			{
				throw ExceptionHandler(exception);
			}
		}

		/// <summary>
		/// Opens a session: stamps start, activity and refresh times with one database time and
		/// inserts the row. The write lock keeps other threads from seeing half-set times.
		/// </summary>
		public void Open(SessionInfo sessionInfo)
		{
			ArgumentNullException.ThrowIfNull(sessionInfo);

			sessionInfo.EnterWriteLock();
			try
			{
				DateTime now = DatabaseNow;
				// The delta between the local and database clocks is computed from the same value
				// written to the times below, so they stay consistent.
				sessionInfo.CalculateTimeDelta(now);
				sessionInfo.DbStartTime = now;
				sessionInfo.DbActiveTime = now;
				sessionInfo.DbLastUpdateTime = now;

				Mapper.Insert(sessionInfo);
				// The state becomes Active only after the insert succeeds; if the insert throws,
				// the state is left unchanged.
				sessionInfo.SetState(SessionState.Active);
			}
			catch(Exception ex)
			{
				throw ExceptionHandler(ex);
			}
			finally
			{
				sessionInfo.ExitWriteLock();
			}
		}

		/// <summary>
		/// Закрывает сессию.
		/// </summary>
		/// <param name="sessionInfo">Сессия.</param>
		public void Close(SessionInfo sessionInfo)
		{
			sessionInfo.EnterWriteLock();
			try
			{
				// Closing twice is a no-op; the second call does not touch the database.
				if(sessionInfo.IsDisconnected)
					return;

				try
				{
					Mapper.DeleteSession(sessionInfo.Id);
				}
				finally
				{
					// The session is marked disconnected even if the delete fails, so a broken
					// close does not leave it looking active.
					sessionInfo.SetState(SessionState.Disconnected);
				}
			}
			catch(Exception ex)
			{
				// Errors are logged through the handler but not rethrown, so Close does not throw
				// for database failures.
				ExceptionHandler(ex);
			}
			finally
			{
				sessionInfo.ExitWriteLock();
			}
		}

		/// <summary>
		/// Удаляет сессию.
		/// </summary>
		/// <param name="id">Идентификатор сессии.</param>
		public void DeleteSession(Guid id)
		{
			Mapper.DeleteSession(id);
		}

		/// <summary>
		/// Устанавливает сессии время последнего обновления данных.
		/// </summary>
		/// <param name="sessionInfo">Сессия.</param>
		/// <param name="databaseTime">Время базы данных.</param>
		public void SetLastRefreshTime(SessionInfo sessionInfo, DateTime databaseTime)
		{
			sessionInfo.EnterWriteLock();
			try
			{
				// The in-memory value is set before the database call; if the call fails, memory
				// and database can differ.
				sessionInfo.DbLastUpdateTime = databaseTime;
				Mapper.SetLastRefreshTime(sessionInfo.Id, databaseTime);
			}
			catch(Exception ex)
			{
				throw ExceptionHandler(ex);
			}
			finally
			{
				sessionInfo.ExitWriteLock();
			}
		}

		/// <summary>
		/// Очищает неактивные сессии.
		/// </summary>
		public void ClearDeadSession()
		{
			// Guid.Empty is passed as the session to keep, so no live session is spared by Id.
			Mapper.ClearDeadSession(Guid.Empty, DatabaseNow);
		}

		/// <summary>
		/// Очищает неактивные сессии кроме указанной.
		/// </summary>
		/// <param name="sessionInfo">Сессия.</param>
		public void ClearDeadSession(SessionInfo sessionInfo)
		{
			sessionInfo.EnterWriteLock();
			try
			{
				// The given session is passed as the one to keep, so a caller never removes its
				// own row.
				Mapper.ClearDeadSession(sessionInfo.Id, DatabaseNow);
			}
			catch(Exception ex)
			{
				throw ExceptionHandler(ex);
			}
			finally
			{
				sessionInfo.ExitWriteLock();
			}
		}

		/// <summary>
		/// Устанавливает время активности сессии.
		/// </summary>
		/// <param name="sessionInfo">Сессия.</param>
		/// <param name="databaseNow">Текущее время в БД.</param>
		public void SetActiveTime(SessionInfo sessionInfo, DateTime databaseNow)
		{
			sessionInfo.EnterWriteLock();
			try
			{
				sessionInfo.DbActiveTime = databaseNow;
				Mapper.SetActiveTime(sessionInfo.Id, databaseNow);
			}
			catch(Exception ex)
			{
				throw ExceptionHandler(ex);
			}
			finally 
			{
				sessionInfo.ExitWriteLock(); 
			}
		}

		/// <summary>
		/// Признак, установлен ли исключительный доступ для другой сессии.
		/// </summary>
		public bool CheckExclusiveMode(SessionInfo sessionInfo)
		{
			sessionInfo.EnterReadLock();
			try
			{
				// Checks only other sessions: a session that holds exclusive access itself always
				// gets false.
				return !sessionInfo.IsExclusiveMode && Mapper.CheckExclusiveMode(sessionInfo.Id);
			}
			catch(Exception ex)
			{
				throw ExceptionHandler(ex);
			}
			finally 
			{
				sessionInfo.ExitReadLock();
			}
		}

		/// <summary>
		/// Устанавливает режим монопольного доступа к базе данных.
		/// </summary>
		/// <param name="sessionInfo">Сессия, устанавливающая монопольный доступ.</param>
		public void BeginExclusiveMode(SessionInfo sessionInfo)
		{
			// With an object space logger, the change runs through the logger's callback;
			// otherwise it runs directly.
			if (sessionInfo.ObjectSpaceLogger != null)
			{
				sessionInfo.ObjectSpaceLogger.LogSetExclusiveStateTrue(() => BeginExclusiveMode(sessionInfo));
			}
			else
			{
				BeginExclusiveMode(sessionInfo);
			}

			void BeginExclusiveMode(SessionInfo innerSessionInfo)
			{
				sessionInfo.EnterWriteLock();
				try
				{
					// The local flag is set before the database write, so a failed write leaves
					// the flag true here.
					innerSessionInfo.IsExclusiveMode = true;
					Mapper.SetExclusiveMode(innerSessionInfo.Id, true);
				}
				catch(Exception ex)
				{
					throw ExceptionHandler(ex);
				}
				finally
				{
					sessionInfo.ExitWriteLock(); 
				}
			}

			
		}

		/// <summary>
		/// Завершает режим монопольного доступа к базе данных.
		/// </summary>
		/// <param name="sessionInfo">Сессия, устанавливающая монопольный доступ.</param>
		public void EndExclusiveMode(SessionInfo sessionInfo)
		{
			if (sessionInfo.ObjectSpaceLogger != null)
			{
				sessionInfo.ObjectSpaceLogger.LogSetExclusiveStateFalse(() => EndExclusiveMode(sessionInfo));
			}
			else
			{
				EndExclusiveMode(sessionInfo);
			}

			void EndExclusiveMode(SessionInfo sessionInfoInner)
			{
				sessionInfo.EnterWriteLock();
				try
				{
					// Reverse order from Begin: the database is cleared first, so a failed write
					// leaves the local flag still true.
					Mapper.SetExclusiveMode(sessionInfoInner.Id, false);
					sessionInfoInner.IsExclusiveMode = false;
				}
				catch(Exception ex)
				{
					throw ExceptionHandler(ex);
				}
				finally 
				{
					sessionInfo.ExitWriteLock(); 
				}
			}
		}

		private void TryWriteLock(ref ITransactionScope mutexScope)
		{
			try
			{
				Mapper.TryWriteLock(ref mutexScope);
			}
			catch(Exception exception)
			{
				throw ExceptionHandler(exception);
			}
		}

		/// <summary>
		/// Записывает линк на запись.
		/// </summary>
		public void WriteLock(ref ITransactionScope mutexScope, out Exception exception)
		{
			try
			{
				// Times the lock wait so that waits longer than 30 seconds are logged.
				Stopwatch stopwatch = Stopwatch.StartNew();
				try
				{
					TryWriteLock(ref mutexScope);
					exception = null;
				}
				finally
				{
					TimeSpan elapsedTime = stopwatch.Elapsed;
					if(elapsedTime.TotalSeconds > 30)
					{
						// The last field is milliseconds divided by 10, so 1234 ms gives 123.
						Logger.Current.Info($@"Record Lock Time: {elapsedTime.Hours:00}:{elapsedTime.Minutes:00}:{elapsedTime.Seconds:00}:{(elapsedTime.Milliseconds / 10):000}");
					}
				}
			}
			catch(Exception ex)
			{
				// Failures are returned through the out parameter instead of thrown, so the caller
				// decides how to react.
				exception = ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// Удаляет линк на запись.
		/// </summary>
		public void WriteUnlock(ITransactionScope mutexScope)
		{
			try
			{
				Mapper.WriteUnlock(mutexScope);
			}
			catch(Exception exception)
			{
				throw ExceptionHandler(exception);
			}
		}

		/// <summary>
		/// Обработчик исключений.
		/// </summary>
		public override Exception ExceptionHandler(Exception ex)
		{
			Logger.Current.Error(ex);
			// Connection loss becomes DisconnectException; ORM errors pass through unchanged;
			// anything else is wrapped in ConcurrencyException.
			if(ex is DatabaseConnectionException)
				return new DisconnectException(ex.Message, ex);

			if(ex is OrmException)
				return ex;
			
			return new ConcurrencyException(ex.Message, ex);
		}
	}
}
