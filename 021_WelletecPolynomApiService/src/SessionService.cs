/*
 * Exposes the session API as a thin front over a per-instance session implementation, so that each
 * call returns a serialized result or a serialized fault in the caller's output stream instead of
 * throwing. Each API method other than Dispose runs through ExecuteAction, which marks the object
 * as busy, optionally checks that the session is still alive, runs the delegated call and turns
 * any exception into a FaultException through HandleException. The lock-protected pair of activity
 * time and entered flag lets outside code read ActiveTime to judge how long the session has been
 * idle. CloseConnection ends with Dispose, which removes the session from the global registry and
 * releases the implementation.
 */
using System;
using System.IO;
using System.Linq;
using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.Interfaces;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Service.Exceptions;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Resources;
using Welletec.Polynom.Engine.Concurrency.Exceptions;
using Welletec.Polynom.Engine.Core.AccessControl;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Exceptions;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Tools.User;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;

namespace Welletec.Polynom.Api.Service
{
	/// <summary>
	/// Служба сессии
	/// </summary>
	public class SessionService: ISessionApi, IDisposable
	{
		#region private properties

		/// <summary>
		/// Служба сессии
		/// </summary>
		private readonly Implementations.SessionServiceImpl _serviceImpl = new Implementations.SessionServiceImpl();
		/// <summary>
		/// Признак того, что ресурс удален
		/// </summary>
		private bool _disposed;
		/// <summary>
		/// Время последнего обращения к объекту
		/// </summary>
		private DateTime _activeTime;
		/// <summary>
		/// Признак того, что внутрь объекта был совершен вход (находимся "внутри" метода)
		/// </summary>
		private bool _entered;
		/// <summary>
		/// Объект синхронизации
		/// </summary>
		private readonly object _lock = new object();

		#endregion

		#region public properties

		/// <summary>
		/// Идентификатор сессии API
		/// </summary>
		public Guid Id { get; }

		#endregion

		/// <summary>
		/// Id is the API-level key used for registry removal in Dispose; it is separate from
		/// SessionId, which the implementation reports from the database.
		/// </summary>
		public SessionService(Guid id)
		{
			Id = id;
			// Seeding the activity time at construction gives a session that never receives a call
			// a baseline for its idle time.
			_activeTime = DateTime.UtcNow;
		}

		#region public

		/// <summary>
		/// Идентификатор сессии, созданный в БД
		/// </summary>
		public Guid SessionId => _serviceImpl.GetSessionId();

		/// <summary>
		/// Время ПОСЛЕДНЕГО обращения к объекту
		/// </summary>
		public DateTime ActiveTime
		{
			get
			{
				lock (_lock)
				{
					// While a call is in progress the session reports the current time, so a
					// long-running call never makes the session look idle.
					return _entered
							   ? DateTime.UtcNow
							   : _activeTime;
				}
			}
		}

		/// <summary>
		/// Установить время активности для входа в метод
		/// </summary>
		private void SetEnterActiveTime()
		{
			lock (_lock)
			{
				_activeTime = DateTime.UtcNow;
				// The entered flag is set under the same lock as the timestamp so ActiveTime never
				// sees a new time with a stale flag.
				_entered = true;
			}
		}

		/// <summary>
		/// Установить время активности для выхода из метода
		/// </summary>
		private void SetExitActiveTime()
		{
			lock (_lock)
			{
				_activeTime = DateTime.UtcNow;
				// Clearing the flag makes ActiveTime fall back to this exit timestamp, so idle
				// time is counted from the end of the last call.
				_entered = false;
			}
		}

		private MemoryStream ExecuteAction(Func<MemoryStream> function, MemoryStream realOutStream, ServiceActionFlags serviceActionFlags = ServiceActionFlags.SessionIsAlive)
		{
			try
			{
				// The enter mark sits inside the outer try, so a failure here is also reported as
				// a fault in the output stream.
				SetEnterActiveTime();

				try
				{
					// Only calls that pass SessionIsAlive (the default) check the session first;
					// connection setup, session creation and storage tools pass None because they
					// can run before a session exists or while it is being closed.
					if (serviceActionFlags.HasFlag(ServiceActionFlags.SessionIsAlive))
						_serviceImpl.CheckSessionIsAlive();

					return function();
				}
				finally
				{
					// The exit mark runs in finally, so the entered flag is cleared whether the
					// call returns or throws; otherwise ActiveTime would keep reporting the
					// current time.
					SetExitActiveTime();
				}
			}
			catch (Exception e)
			{
				// Errors are written into the caller's stream, and that stream is returned in
				// place of the normal result, so API callers receive a fault payload rather than
				// an exception.
				ApiDataSerializer.Write(HandleException(e), realOutStream);
				return realOutStream;
			}
		}

		/// <summary>
		/// Обработка исключительной ситуации
		/// </summary>
		private FaultException HandleException(Exception ex)
		{
			// Faults already carrying a PartlibFault are expected API results and are not logged;
			// every other exception is logged with the session id.
			if (!(ex is FaultException<PartlibFault>))
				LogError(ex);

			if (ex is OutOfMemoryException)
			{
				// GetTotalMemory(false) does not force a collection, so it reports the current
				// allocated estimate without extra work while memory is already short.
				var used = GC.GetTotalMemory(false);
				LogWarn($"Allocated memory: {used} bytes.");
			}

			var type = ex.GetType();
			if (type.IsGenericType)
			{
				var genericType = type.GetGenericTypeDefinition();
				if (genericType == typeof(FaultException<>))
				{
					var faultTypeName = type.GetGenericArguments().First().Name;
					return new FaultException(faultTypeName + "\u0007" + ex.Message);
				}
			}

			switch (ex)
			{
				// A plain FaultException is passed through unchanged, since it is already in wire
				// form.
				case FaultException fault:
					return fault;

				case ChangeConflictException _:
					// The conflict fault uses a fixed resource message rather than the exception
					// text.
					return new FaultException("ChangeConflictFault\u0007" +
											  ErrorStrings.ConflictTransactionMessage);

				case InvalidObjectStateException _:
					return new FaultException("InvalidObjectFault\u0007" +
											  ex.Message);

				case NeedRefreshObjectSpaceCoreException _:
					// The exception's own message is discarded and replaced by the generic
					// operation error text.
					var message = ProcessNeedRefreshObjectSpaceException();
					return new FaultException("OperationFault\u0007" + message);

				case WriteLockConcurrencyException _:
					return new FaultException("WriteLockFault\u0007" +
											  ex.Message);

				case UniquenessWriteCoreException _:
					var report = ProcessUniquenessException(ex);
					// A null report sends the uniqueness error as a change conflict naming the
					// table and index, instead of a uniqueness fault.
					if (report == null)
					{
						report = ProcessUniquenessExceptionAsConflict(ex);
						return new FaultException("ChangeConflictFault\u0007" + report);
					}

					return new FaultException("UniquenessFault\u0007" +
											  report);

				// Both a disconnect and a database connection failure map to the same fault name,
				// so the client sees one kind of session loss.
				case DisconnectException _:
					return new FaultException("SessionDisconnectedFault\u0007" +
											  ex.Message);

				case DatabaseConnectionException _:
					return new FaultException("SessionDisconnectedFault\u0007" +
											  ex.Message);

				case AccessWriteDeniedException _:
					return new FaultException("AccessWriteFault\u0007" +
											  ex.Message);

				case StorageVersionException _:
					return new FaultException("StorageVersionFault\u0007" +
											  ex.Message);

				case AccessControlException _:
					return new FaultException("SecurityManagerFault\u0007" +
											  ex.Message);

				case InvalidStorageException _:
					return new FaultException("InvalidStorageFault\u0007" +
											  ex.Message);

				case
					Wrapper.Properties.Extensions.Model.Catalogization.Security.Exceptions.CannotReduceSeverityException
					_:
					return new FaultException("PermissionCannotReduceSeverityFault\u0007" +
											  ex.Message);

				case ChangePermanentObjectException _:
					return new FaultException("SystemObjectFault\u0007" +
											  ex.Message);

				case InvalidParameterException _:
					return new FaultException("InvalidParameterFault\u0007" +
											  ex.Message);

				case ClassNotFoundException _:
					return new FaultException("ClassNotFoundExceptionFault\u0007" +
											  ex.Message);

				case CodificationException _:
					return new FaultException("CodificationFault\u0007" +
											  ex.Message);

				default:
					// Unmapped exceptions carry only their message, with no type prefix and no
					// separator.
					return new FaultException(ex.Message);
			}
		}

		private string ProcessNeedRefreshObjectSpaceException()
		{
			return (ErrorStrings.OperationError);
		}

		private string ProcessUniquenessException(Exception exception)
		{
			var message = string.Empty;
			try
			{
				// The message is captured before anything that can throw, so the catch block can
				// still return it.
				message = exception.Message;
				if (!(exception is UniquenessWriteCoreException uniquenessWriteCoreException))
					return message;

				// The implementation decides whether it can build a readable report; if it cannot,
				// the raw exception message is used.
				return _serviceImpl.ProcessUniquenessException(uniquenessWriteCoreException, out var report)
						   ? report
						   : message;
			}
			catch (Exception)
			{
				return message;
			}
		}

		private static string ProcessUniquenessExceptionAsConflict(Exception exception)
		{
			try
			{
				if (exception is UniquenessWriteCoreException uniquenessWriteCoreException)
				{
					// The resource format string receives the table name as argument 0 and the
					// index name as argument 1.
					return string.Format(ErrorStrings.UniquenessViolation, uniquenessWriteCoreException.TableName, uniquenessWriteCoreException.IndexName);
				}
			}
			catch (Exception)
			{
				// A bad format string or failing property access degrades to the raw exception
				// message rather than throwing from inside HandleException.
				return exception.Message;
			}

			return exception.Message;
		}

		/// <summary>
		/// Вывести сообщение в лог (error)
		/// </summary>
		public void LogError(Exception e)
		{
			if (e == null)
				return;

			// When an implementation is present the log entry is tagged with its database session
			// id; otherwise it is logged without one.
			if (_serviceImpl == null)
				GlobalServiceData.LogError(e, null);
			else
				GlobalServiceData.LogError(e, _serviceImpl.GetSessionId());
		}

		/// <summary>
		/// Вывести сообщение в лог (warn)
		/// </summary>
		public void LogWarn(string str)
		{
			// Warnings follow the same tagging rule as LogError.
			if (_serviceImpl == null)
				GlobalServiceData.LogWarn(str, null);
			else
				GlobalServiceData.LogWarn(str, _serviceImpl.GetSessionId());
		}
		#endregion

		#region interface ISessionApi

		/// <summary>
		/// Connection setup runs before any session exists, so it skips the alive check.
		/// </summary>
		public MemoryStream InitializeConnection(Int32 options, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.InitializeConnection(options, outStream), outStream, ServiceActionFlags.None);

		public MemoryStream GetSessionDefinitions(MemoryStream outStream) => ExecuteAction(() => _serviceImpl.GetSessionDefinitions(outStream), outStream, ServiceActionFlags.None);

		public MemoryStream CreateSession(Byte[] clientConnectionInfoBytes, Byte[] sessionDefinitionBytes, Int32 sessionOptions, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.CreateSession(clientConnectionInfoBytes, sessionDefinitionBytes, sessionOptions, outStream), outStream, ServiceActionFlags.None);

		/// <summary>
		/// Password hash lookup and the login calls below keep the default alive check, so they
		/// fail with a fault if the session is no longer valid.
		/// </summary>
		public MemoryStream GetPasswordHashInfo(String login, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.GetPasswordHashInfo(login, outStream), outStream);

		public MemoryStream Login(UserAccount safeUserAccount, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.Login(safeUserAccount, outStream), outStream);

		public MemoryStream Login(String accessToken, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.Login(accessToken, outStream), outStream);

		public MemoryStream LoginAnonymous(MemoryStream outStream) => ExecuteAction(() => _serviceImpl.LoginAnonymous(outStream), outStream);

		public MemoryStream CanCreateAnonymousSession(Byte[] sessionDefinitionBytes, Int32 sessionOptions, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.CanCreateAnonymousSession(sessionDefinitionBytes, sessionOptions, outStream), outStream, ServiceActionFlags.None);

		/// <summary>
		/// Both the new user's and the creating user's credentials are forwarded unchanged; the
		/// alive check is skipped because this path runs without a logged-in session.
		/// </summary>
		public MemoryStream CreateUserDirectly(byte[] clientConnectionInfoBytes, string login, bool isWindowsAuthorization, string password, byte[] sessionDefinitionBytes, string creatingUserLogin, bool creatingUserIsWindowsAuthorization, byte[] creatingUserPassword, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.CreateUserDirectly(clientConnectionInfoBytes, login, isWindowsAuthorization, password, sessionDefinitionBytes, creatingUserLogin, creatingUserIsWindowsAuthorization, creatingUserPassword, outStream), outStream, ServiceActionFlags.None);

		public MemoryStream CloseConnection(MemoryStream outStream)
		{
			try
			{
				// ExecuteAction returns the fault payload rather than throwing, so the result
				// reaches the caller and Dispose still runs afterwards.
				return ExecuteAction(() => _serviceImpl.CloseConnection(outStream), outStream, ServiceActionFlags.None);
			}
			finally
			{
				// Dispose runs in finally, so the session leaves the global registry even when
				// closing the connection fails.
				Dispose();
			}
		}

		/// <summary>
		/// Releasing API objects skips the alive check, so objects can still be released while the
		/// session is being torn down.
		/// </summary>
		public MemoryStream ReleaseApiObjects(MemoryStream releasedIdBytes, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.ReleaseApiObjects(releasedIdBytes, outStream), outStream, ServiceActionFlags.None);

		/// <summary>
		/// Async operation control keeps the default alive check.
		/// </summary>
		public MemoryStream StartAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.StartAsyncOperation(operationId, outStream), outStream);

		public MemoryStream AbortAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.AbortAsyncOperation(operationId, outStream), outStream);

		public MemoryStream ResumeSyncOverAsyncOperation(ApiObjectIdentifier operationId, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.ResumeSyncOverAsyncOperation(operationId, outStream), outStream);

		public MemoryStream CreateStorageTool(byte[] configurationBytes, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.CreateStorageTool(configurationBytes, outStream), outStream, ServiceActionFlags.None);

		public MemoryStream ClearStorage(MemoryStream outStream) => ExecuteAction(() => _serviceImpl.ClearStorage(outStream), outStream, ServiceActionFlags.None);

		public MemoryStream CreateStorage(MemoryStream outStream) => ExecuteAction(() => _serviceImpl.CreateStorage(outStream), outStream, ServiceActionFlags.None);

		public MemoryStream DeleteStorage(MemoryStream outStream) => ExecuteAction(() => _serviceImpl.DeleteStorage(outStream), outStream, ServiceActionFlags.None);

		public MemoryStream DeleteAllSessions(MemoryStream outStream) => ExecuteAction(() => _serviceImpl.DeleteAllSessions(outStream), outStream, ServiceActionFlags.None);

		public MemoryStream ClearData(MemoryStream outStream) => ExecuteAction(() => _serviceImpl.ClearData(outStream), outStream, ServiceActionFlags.None);

		public MemoryStream DropSchema(String schemaName, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.DropSchema(schemaName, outStream), outStream, ServiceActionFlags.None);

		public MemoryStream CreateBlankDatabase(Byte[] databaseServiceArray, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.CreateBlankDatabase(databaseServiceArray, outStream), outStream, ServiceActionFlags.None);

		public MemoryStream CreateBlankDatabase(MemoryStream outStream) => ExecuteAction(() => _serviceImpl.CreateBlankDatabase(outStream), outStream, ServiceActionFlags.None);

		public MemoryStream DisposeStorageTool(MemoryStream outStream) => ExecuteAction(() => _serviceImpl.DisposeStorageTool(outStream), outStream, ServiceActionFlags.None);

		public MemoryStream MakeStorageToolOperation(String operationType, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.MakeStorageToolOperation(operationType, outStream), outStream, ServiceActionFlags.None);

		/// <summary>
		/// Остановка операций и освобождение ресурсов
		/// </summary>
		public void Dispose()
		{
			try
			{
				// The flag is set before any cleanup, so a repeated call returns at once even if
				// the earlier cleanup threw part-way.
				if (_disposed)
					return;
				_disposed = true;

				// Removal from the registry comes before releasing the implementation.
				GlobalServiceData.RemoveSessionService(Id);
				_serviceImpl?.Dispose();
				GC.SuppressFinalize(this);
			}
			catch (Exception e)
			{
				// HandleException is used here only for its logging; the fault it returns is
				// discarded, so Dispose never throws.
				HandleException(e);
			}
		}

		/// <summary>
		/// The combined create-and-start call reads its request from inStream and requires a live
		/// session.
		/// </summary>
		public MemoryStream CreateAndStartSyncOverAsyncOperation(MemoryStream inStream, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.CreateAndStartSyncOverAsyncOperation(inStream, outStream), outStream);

		/// <summary>
		/// Reading service events also requires a live session.
		/// </summary>
		public MemoryStream GetServiceEvents(MemoryStream outStream) => ExecuteAction(() => _serviceImpl.GetServiceEvents(outStream), outStream);

		/// <summary>
		/// Raising an operation error keeps the default alive check, like the other async operation
		/// calls.
		/// </summary>
		public MemoryStream RaiseAsyncOperationError(ApiObjectIdentifier operationId, MemoryStream outStream) => ExecuteAction(() => _serviceImpl.RaiseAsyncOperationError(operationId, outStream), outStream);

		#endregion
	}
}
