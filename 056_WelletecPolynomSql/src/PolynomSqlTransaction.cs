/*
 * Owns one connection, opened on creation, and a transaction started on it; the insert, select,
 * update and delete objects it creates all run on this pair. Commit or Rollback ends the
 * transaction, and Dispose releases the transaction and then the connection.
 */
using System.Data;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Sql
{
	internal class PolynomSqlTransaction : IPolynomSqlTransaction
	{
		private readonly IDatabase _database;

		public IDriver Driver { get; }

		public IDbConnection Connection { get; }

		public IDbTransaction Transaction { get; }

		public PolynomSqlTransaction(IDatabase database, IDriver driver, IsolationLevel isolationLevel = IsolationLevel.ReadCommitted)
		{
			_database = database;
			Driver = driver;
			
			Connection = driver.CreateConnection();
			driver.OpenConnection(Connection);
			// Each instance opens its own connection, so work done through separate instances does
			// not share a transaction.
			Transaction = Connection.BeginTransaction(isolationLevel);
		}

		public IPolynomSqlInsert CreateSqlInsert(ITable table)
		{
			return new PolynomSqlInsert(this, table);
		}

		public IPolynomSqlSelect CreateSqlSelect(string selectSql)
		{
			return new PolynomSqlSelect(_database, this, selectSql);
		}

		public IPolynomSqlUpdate CreateSqlUpdate(string updateSql)
		{
			return new PolynomSqlUpdate(this, updateSql);
		}

		public IPolynomSqlDelete CreateSqlDelete(string deleteSql)
		{
			return new PolynomSqlDelete(this, deleteSql);
		}

		public void Commit()
		{
			Transaction.Commit();
		}

		public void Rollback()
		{
			Transaction.Rollback();
		}

		public void Dispose()
		{
			// The transaction is disposed before the connection it was started on.
			Transaction?.Dispose();
			Connection?.Dispose();
		}
	}
}
