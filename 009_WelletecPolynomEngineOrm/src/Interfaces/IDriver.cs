/*
 * Declares the database-access contract the ORM works through: connection settings and identity
 * keys, a dialect and provider type, conversion of values between provider results and .NET types,
 * factories for connections, transactions, scopes, commands and parameters, and execution helpers
 * with retry counts and timeouts. The signatures set an order of use: a connection comes first,
 * because BeginTransaction, CreateCommand, LockMutex and GetDatabaseId all take one, and
 * parameters are created on an existing command. Retry and Execute(Action) let any block of work
 * be repeated.
 */
using Welletec.Polynom.Common;
using System;
using System.Collections.Generic;
using System.Data;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface IDriver
	{
		int MaxConnections { get; }
		Guid VaultKey { get; }
		Guid DbKey { get; }
		int DbMajorVersion { get; }
		int ConnectionTimeout { get; }
		int CommandTimeout { get; }
		string ConnectionString { get; }

		IDialect Dialect { get; }
		DbmsTypes ProviderType { get; }

		string DataSource { get; }

		int Port { get; }

		string InitialCatalog { get; }

		string SchemaName { get; }
		string DefaultSchemaName { get; }

		bool IntegratedSecurity { get; }

		string UserId { get; }

		string Password { get; }

		string DataSourceCatalog { get; }

		/// <summary>
		/// Sets the driver-wide command timeout; several Execute overloads below also take a
		/// commandTimeout argument that applies to a single call.
		/// </summary>
		void SetCommandTimeout(int timeout);
		void SetDefaultCommandTimeout();

		bool HaveConnection();

		void TestConnection();

		/// <summary>
		/// Converts objects returned by the provider into .NET types; ConvertToString goes the
		/// other way, from a Guid to text.
		/// </summary>
		Guid ConvertToGuid(object value);

		string ConvertToString(Guid value);

		UInt16 ConvertToUInt16(object value);

		UInt32 ConvertToUInt32(object value);

		UInt64 ConvertToUInt64(object value);

		Int16 ConvertToInt16(object value);

		Int32 ConvertToInt32(object value);

		Int64 ConvertToInt64(object value);

		string ConvertSpecificTerms(string value);

		/// <summary>
		/// Read one column of an IDataRecord by ordinal. All of these except GetBinaryValue return
		/// object, so the caller does the final conversion, for example through the ConvertTo
		/// methods above.
		/// </summary>
		object GetGuidValue(IDataRecord record, int ordinal);
		byte[] GetBinaryValue(IDataRecord record, int ordinal);

		object GetTextValue(IDataRecord record, int ordinal);

		object GetDoubleValue(IDataRecord record, int ordinal);

		object GetValue(IDataRecord record, int ordinal);

		/// <summary>
		/// Both factories return an IDbConnection, which is then passed to OpenConnection and later
		/// to CloseConnection.
		/// </summary>
		IDbConnection CreateConnection();
		IDbConnection CreateDefaultConnection();

		/// <summary>
		/// maxRetries defaults to 5, the same default the Retry methods and IQuery.ExecuteReader
		/// use.
		/// </summary>
		void OpenConnection(IDbConnection connection, int maxRetries = 5);
		void CloseConnection(IDbConnection connection);
		/// <summary>
		/// The isolation level defaults to ReadCommitted here and in both scope factories below.
		/// </summary>
		IDbTransaction BeginTransaction(IDbConnection connection, IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);

		/// <summary>
		/// The writable scope adds Complete to the members of the read-only scope that
		/// EnsureReadonlyTransactionScope returns.
		/// </summary>
		ITransactionScope CreateTransactionScope(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);

		IReadonlyTransactionScope EnsureReadonlyTransactionScope(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted);

		IDbCommand CreateCommand(IDbConnection connection);
		IDbCommand CreateCommand(IDbConnection connection, string commandText);
		IDbCommand CreateCommand(IDbConnection connection, IDbTransaction transaction);
		IDbCommand CreateCommand(IDbConnection connection, IDbTransaction transaction, string commandText);
		IDbDataParameter CreateParameter(IDbCommand command, string name, DbType type);
		IDbDataParameter CreateParameter(IDbCommand command, string name, DbType type, object value);

		object FormatGuidValue(object value);
		void SetValue(IDbDataParameter parameter, DbType valueType, object value);

		/// <summary>
		/// The two command overloads without a timeout return void; every other ExecuteNonQuery
		/// overload returns int.
		/// </summary>
		void ExecuteNonQuery(IDbCommand command);
		void ExecuteNonQuery(IDbCommand command, int maxRetries);
		int ExecuteNonQuery(IDbCommand command, int commandTimeout, int maxRetries);
		int ExecuteNonQuery(string commandText);
		int ExecuteNonQuery(string commandText, int maxRetries);
		int ExecuteNonQuery(string commandText, int commandTimeout, int maxRetries);
		/// <summary>
		/// This is the only text overload that takes a caller's connection; the other string and
		/// script forms take none.
		/// </summary>
		int ExecuteNonQuery(IDbConnection connection, string commandText, int commandTimeout, int maxRetries);
		/// <summary>
		/// Runs a list of script texts and returns one int for the whole list.
		/// </summary>
		int ExecuteNonQuery(IList<string> scripts);
		int ExecuteNonQuery(IList<string> scripts, int maxRetries);

		int ExecuteNonQuery(IList<string> scripts, int commandTimeout, int maxRetries);

		/// <summary>
		/// The returned reader depends on the command's connection, so the caller must finish with
		/// it before that connection is closed.
		/// </summary>
		IDataReader ExecuteReader(IDbCommand command);
		IDataReader ExecuteReader(IDbCommand command, int maxRetries);
		IDataReader ExecuteReader(IDbCommand command, int commandTimeout, int maxRetries);
		object ExecuteScalar(IDbCommand command);
		object ExecuteScalar(IDbCommand command, int maxRetries);
		object ExecuteScalar(IDbCommand command, int commandTimeout, int maxRetries);
		/// <summary>
		/// The two-argument form takes a commandTimeout but no maxRetries.
		/// </summary>
		object ExecuteScalar(string script);
		object ExecuteScalar(string script, int commandTimeout);
		object ExecuteScalar(string script, int commandTimeout, int maxRetries);

		void Execute(Action method);
		void Execute(Action method, int maxRetries);

		/// <summary>
		/// Returns an Exception instead of throwing one, so the caller decides whether to throw the
		/// result.
		/// </summary>
		Exception ExceptionHandler(Exception ex);

		/// <summary>
		/// Named locks are taken on a given connection and transaction. LockMutex reports its
		/// outcome as a bool, and UnlockMutex takes the same three arguments.
		/// </summary>
		bool LockMutex(IDbConnection connection, IDbTransaction transaction, string mutexName);
		void UnlockMutex(IDbConnection connection, IDbTransaction transaction, string mutexName);
		string GetDatabaseId(IDbConnection connection, IDbTransaction transaction);

		/// <summary>
		/// maxTimeout defaults to 1000 and maxRetries to 5; checkRetry is an optional predicate
		/// over an exception. The Action&lt;int&gt; and Func&lt;int, T&gt; forms pass an int into
		/// the work on each call.
		/// </summary>
		void Retry(Action method, int maxTimeout = 1000, int maxRetries = 5, Func<Exception, bool> checkRetry = null);
		T Retry<T>(Func<T> method, int maxTimeout = 1000, int maxRetries = 5, Func<Exception, bool> checkRetry = null);
		void Retry(Action<int> method, int maxTimeout = 1000, int maxRetries = 5, Func<Exception, bool> checkRetry = null);
		T Retry<T>(Func<int, T> method, int maxTimeout = 1000, int maxRetries = 5, Func<Exception, bool> checkRetry = null);
	}
}
