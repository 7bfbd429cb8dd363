/*
 * Wraps a select query bound to a transaction's connection and transaction. Parameters are set on
 * the query, and each Select call executes it and returns a reader that uses the transaction's
 * driver for conversions.
 */
using System.Data;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Sql
{
	internal class PolynomSqlSelect : IPolynomSqlSelect
	{
		private readonly PolynomSqlTransaction _transaction;
		private readonly IQuery _query;

		public PolynomSqlSelect(IDatabase database, PolynomSqlTransaction transaction, string selectSql)
		{
			_transaction = transaction;
			_query = database.CreateQuery(transaction.Connection, transaction.Transaction, selectSql);
		}

		public IPolynomSqlReader Select()
		{
			return new PolynomSqlReader(_transaction.Driver, _query.ExecuteReader());
		}

		public void SetParameterValue(string parameterName, DbType type, object value)
		{
			_query.CreateParameter(parameterName, type, value);
		}

		public void Dispose()
		{
			_query?.Dispose();
		}
	}
}
