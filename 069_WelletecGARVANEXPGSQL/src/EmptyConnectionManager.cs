/*
 * Connection manager that never hands out connections. It passes an empty connection string to the
 * base, so the base opens nothing, sets both pool bounds to zero, starts no timers and creates no
 * regulator. Every request comes back as a failed result.
 */
using Welletec.GARVANEX.Common.Regulator;
using Microsoft.Extensions.Logging;
using Npgsql;
using System;
using System.Threading.Tasks;
using TicketManager2 = Welletec.GARVANEX.Common.Regulator.TicketManager2;


namespace Welletec.GARVANEX.PGSQL
{
    /// <summary>
    /// Менеджер подключений. 
    /// </summary>
    public class EmptyConnectionManager : ConnectionManager
    {
        /// <summary>
        /// The connectionString argument is not forwarded. conn is stored as the base Connection
        /// but never probed, because the base returns before ControlConnection.
        /// </summary>
        public EmptyConnectionManager(string client, NpgsqlConnection conn, string connectionString, ILoggerFactory loggerFactory) : base(client, conn, string.Empty, loggerFactory, 0, true, false)
        {
        }

        protected override string _ticketsInfo => "";
        protected override string _reserveInfo => "";
        protected override string _situation => "";

        #region Резервирование
        public override void AddReserve(string owner, double percent, int minimum = 1, bool useCommonGroup = true, TicketManager2.Invader strategy = TicketManager2.Invader.Commoner)
        {
        }

        /// <summary>
        /// Zero matches the zero bounds the base set for an empty connection string.
        /// </summary>
        protected override int GetMinPoolSize()
        {
            return 0;
        }

        public override (int, int) GetReserveSize(string owner, int lastQueueSize = 0)
        {
            return (0, 0);
        }

        protected override bool ResizePool(int newSize)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Возвращает статистику менеджера подключений. По возможности - без запросов к серверу.
        /// Используйте этот метод перед GetConnection
        /// </summary>
        public override void GetStats()
        {
        }

        public override ConnectionResult GetConnection(string source, TimeSpan? timeout = null, string owner = "")
        {
            // The result has no connection and id 0, so disposing it never calls ReturnConnection.
            return ConnectionResult.Other(this, new Exception("Это EmptyConnectionManager - он не выдает поключения"), source, owner);
        }

        public override async Task<ConnectionResult> GetConnectionAsync(string source, TimeSpan? timeout = null, string owner = "")
        {
            return ConnectionResult.Other(this, new Exception("Это EmptyConnectionManager - он не выдает поключения"), source, owner);
        }

        /// <summary>
        /// Возвращает подключение.
        /// </summary>
        /// <param name="connResult">Результат, который содержит подключение для возврата</param>
        /// <param name="source">Источник запроса.</param>
        public override void ReturnConnection(ConnectionResult connResult, string source)
        {
        }

        protected override async Task RegulateMethod()
        {
        }

        /// <summary>
        /// base.Dispose closes the connection passed in, if any, and stops the regulator timer; the
        /// other timers were never created.
        /// </summary>
        public override void Dispose()
        {
            if (IsDisposed)
            {
                // Второй раз НЕ dispose
                return;
            }
            base.Dispose();
        }
    }
}
