/*
 * Wraps one ReadCommitted transaction on an already open connection, so that anything not
 * committed is rolled back on Dispose. Commit and Rollback each mark the transaction completed.
 * After that, Rollback does nothing and Commit throws. Dispose rolls back if needed and disposes
 * only the transaction, leaving the connection to its owner.
 */
using Welletec.GARVANEX.Common;
using Npgsql;
using System.Data;
using System.Net.Sockets;
using static Welletec.GARVANEX.Common.CommonData;

namespace Welletec.GARVANEX.PGSQL
{
    /// <summary>
    /// безопасное транзакционное использование управляемого соединения
    /// </summary>
    public class PGSQLTransaction : IDisposable
    {
        private bool _disposed;

        public NpgsqlConnection Connection { get; }
        public NpgsqlTransaction Transaction { get; }
        public bool IsCompleted { get; private set; }

        public bool IsDisposed => _disposed;


        public PGSQLTransaction(NpgsqlConnection conn)
        {
            Connection = conn ?? throw new ArgumentNullException(nameof(conn));
            if (conn.State != ConnectionState.Open)
                throw new InvalidOperationException("Connection must be open");
            // The isolation level is fixed; callers cannot choose another one.
            Transaction = Connection.BeginTransaction(IsolationLevel.ReadCommitted);
        }


        /// <summary>
        /// Commit changes to DB
        /// </summary>
        public void Commit()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(PGSQLTransaction));

            if (IsCompleted)
                throw new InvalidOperationException("Transaction already completed");

            // If Commit throws, IsCompleted stays false, so a later Dispose still tries a
            // rollback.
            Transaction.Commit();
            IsCompleted = true;
        }

        /// <summary>
        /// Откатывает транзакцию (игнорирует, если соединение недоступно или транзакция завершена)
        /// </summary>
        public void Rollback()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(PGSQLTransaction));

            if (!IsCompleted)
            {
                try
                {
                    Transaction.Rollback();
                }
                catch (Exception ex) when (IsConnectionBroken(ex))
                {
                    // Игнорируем ошибки, связанные с разорванным соединением
                }
                catch (Exception ex)
                {
                    // Логируем другие неожиданные ошибки
                    CommonData.LogError($"PGSQLTransaction.Rollback error: {ex.Message}");
                }
                finally
                {
                    // Set even when the rollback fails, so repeated Rollback or Dispose calls
                    // never retry it.
                    IsCompleted = true;
                }
            }
        }

        public bool ConnectionOpened => !_disposed && this.Connection?.State == ConnectionState.Open;

        public void Dispose()
        {
            if (_disposed)
                return;

            try
            {
                // Rollback is a no-op after Commit, so this only undoes uncommitted work. It runs
                // before _disposed is set because Rollback throws once disposed.
                Rollback(); // Гарантированно вызываем Rollback
            }
            finally
            {
                Transaction?.Dispose();
                _disposed = true;
            }
        }

        /// <summary>
        /// Contains is ordinal and case-sensitive, so a message with only "Connection" capitalised
        /// does not match. A SocketException inner exception matches whatever the text.
        /// </summary>
        private static bool IsConnectionBroken(Exception ex)
        {
            // Ловим ошибки, указывающие на разорванное соединение
            return ex is NpgsqlException npgsqlEx &&
                  (npgsqlEx.InnerException is SocketException ||
                   npgsqlEx.Message.Contains("connection") ||
                   npgsqlEx.Message.Contains("соединение"));
        }
    }
}
