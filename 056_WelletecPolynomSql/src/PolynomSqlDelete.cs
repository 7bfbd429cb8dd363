/*
 * Runs one delete statement on the connection and transaction of a PolynomSqlTransaction;
 * parameters are added to the command before Delete executes it.
 */
using System.Data;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Sql
{
	internal class PolynomSqlDelete: IPolynomSqlDelete
	{
		private readonly PolynomSqlTransaction _transaction;
		private readonly IDbCommand _command;

		public PolynomSqlDelete(PolynomSqlTransaction transaction, string deleteSql)
		{
			_transaction = transaction;
			_command = transaction.Driver.CreateCommand(transaction.Connection, deleteSql);
			// Binding the command to the transaction makes the delete part of it.
			_command.Transaction = transaction.Transaction;
		}

		public void SetParameterValue(string parameterName, DbType type, object value)
		{
			_transaction.Driver.CreateParameter(_command, parameterName, type, value);
		}

		public void Delete()
		{
			_transaction.Driver.ExecuteNonQuery(_command);
		}

		public void Dispose()
		{
			_command?.Dispose();
		}
	}
}
