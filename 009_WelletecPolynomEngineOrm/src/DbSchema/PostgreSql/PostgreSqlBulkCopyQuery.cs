using System.Data;
using Npgsql;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    /// <summary>
    /// Loads rows into a table with binary COPY. Values go through the driver's parameter rules
    /// (types and conversions), the same as in single-row commands.
    /// </summary>
    internal class PostgreSqlBulkCopyQuery : IBulkCopyQuery
    {
        public PostgreSqlBulkCopyQuery(ITable destinationTable)
        {
            DestinationTable = destinationTable ?? throw new ArgumentNullException(nameof(destinationTable));
        }

        public IDriver Driver => DestinationTable.Driver;

        public ITable DestinationTable { get; }

        public void Execute(IDataReader dataReader, int maxRetries = 5)
        {
            Driver.Execute(() =>
            {
                using var connection = Driver.CreateConnection();
                Driver.OpenConnection(connection);
                Copy((NpgsqlConnection)connection, dataReader);
            }, maxRetries);
        }

        public void Execute(IDbConnection connection, IDataReader dataReader, int maxRetries = 5)
        {
            Execute(connection, null, dataReader, maxRetries);
        }

        /// <summary> Runs on the caller's connection; an open transaction there takes the rows. </summary>
        public void Execute(IDbConnection connection, IDbTransaction transaction, IDataReader dataReader, int maxRetries = 5)
        {
            try
            {
                Copy((NpgsqlConnection)connection, dataReader);
            }
            catch (Exception ex)
            {
                throw Driver.ExceptionHandler(ex);
            }
        }

        public void Execute(IReadonlyTransactionScope scope, IDataReader dataReader, int maxRetries = 5)
        {
            Execute(scope.Connection, scope.Transaction, dataReader, maxRetries);
        }

        private void Copy(NpgsqlConnection connection, IDataReader dataReader)
        {
            var columns = DestinationTable.Columns.ToList();
            var names = string.Join(DestinationTable.Dialect.CommaSpace, columns.Select(column => column.FormatName));
            using var command = connection.CreateCommand();
            var parameters = columns.Select(column => (NpgsqlParameter)Driver.CreateParameter(command, column.Name, column.Type)).ToList();

            using var writer = connection.BeginBinaryImport($"COPY {DestinationTable.FullName} ({names}) FROM STDIN (FORMAT BINARY)");
            while (dataReader.Read())
            {
                writer.StartRow();
                for (var i = 0; i < columns.Count; i++)
                {
                    Driver.SetValue(parameters[i], columns[i].Type, dataReader.GetValue(i));
                    if (parameters[i].Value == DBNull.Value)
                        writer.WriteNull();
                    else
                        writer.Write(parameters[i].Value, parameters[i].NpgsqlDbType);
                }
            }

            writer.Complete();
        }
    }
}
