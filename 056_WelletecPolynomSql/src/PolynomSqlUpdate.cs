/*
 * Runs an update statement through the transaction's driver. The constructor builds the command on
 * the transaction's connection, parameters are added one call at a time, and Update executes the
 * command.
 */
using System.Data;

namespace Welletec.Polynom.Sql
{
    internal class PolynomSqlUpdate : IPolynomSqlUpdate
    {
        private readonly PolynomSqlTransaction _transaction;
        private readonly IDbCommand _command;

        public PolynomSqlUpdate(PolynomSqlTransaction transaction, string updateSql)
        {
            _transaction = transaction;
            _command = transaction.Driver.CreateCommand(transaction.Connection, updateSql);
            // Attaching the transaction puts the update under the caller's commit or rollback.
            _command.Transaction = transaction.Transaction;
        }

        public void SetParameterValue(string parameterName, DbType type, object value)
        {
            _transaction.Driver.CreateParameter(_command, parameterName, type, value);
        }

        public void Update()
        {
            _transaction.Driver.ExecuteNonQuery(_command);
        }

        public void Dispose()
        {
            _command?.Dispose();
        }
    }
}
