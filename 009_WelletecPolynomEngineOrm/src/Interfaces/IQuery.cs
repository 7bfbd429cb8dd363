/*
 * Wraps one IDbCommand together with its driver: set the text, add parameters, then execute.
 * Dispose it when finished.
 */
using System;
using System.Data;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface IQuery : IDisposable
	{
		IDriver Driver { get; }

		IDbCommand Command { get; }

		IDbDataParameter CreateParameter(string name, DbType type, object value);

		void SetCommandText(string dataCommandText);

		void ExecuteNonQuery();
		void ExecuteNonQuery(int maxRetries);
		IDataReader ExecuteReader(int maxRetries = 5);

		Object ExecuteScalar();
		Object ExecuteScalar(int maxRetries);

		/// <summary>
		/// The typed scalar reads return nullable values, and maxRetries defaults to 5, as in
		/// ExecuteReader.
		/// </summary>
		bool? ExecuteScalarAsBoolean(int maxRetries = 5);

		int? ExecuteScalarAsInteger(int maxRetries = 5);
		int? ExecuteScalarAsInteger(string name, int maxRetries = 5);
	}
}
