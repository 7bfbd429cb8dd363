using Welletec.GARVANEX.Common;
using Npgsql;
using System;

namespace Welletec.GARVANEX.PGSQL
{
    /// <summary>
    /// Result of one connection request. It holds either a connection (IsSuccess) or an Error with
    /// at most one classification flag. Disposing it hands the connection back to the manager.
    /// </summary>
    public class ConnectionResult : IDisposable
    {
        private bool _disposed = false; // To detect redundant calls
        private ConnectionManager _manager; // Ссылка на менеджер подключений для возврата подключения

        /// <summary>
        /// Идентификатор подключения (от менеджера), чтобы отдать его обратно.
        /// </summary>
        public int ConnectionId { get; set; }

        /// <summary>
        /// Подключение.
        /// </summary>
        public NpgsqlConnection Connection { get; private set; }

        public NpgsqlTransaction Transaction { get; private set; }

        /// <summary>
        /// Ошибка, если подключение не удалось.
        /// </summary>
        public Exception Error { get; }

        /// <summary>
        /// Признак успешного создания подключения.
        /// </summary>
        public bool IsSuccess => Connection != null;

        /// <summary>
        /// Признак ошибки получения подключения.
        /// </summary>
        public bool IsTimeout { get; }

        /// <summary>
        /// Признак ошибки типа TooManyClients.
        /// </summary>
        public bool IsTooManyClientsError { get; }

        /// <summary>
        /// Признак ошибки типа станция БД недоступна.
        /// </summary>
        public bool IsDbUnavailableError { get; }

        /// <summary>
        /// Признак, что подключение было выдано давно и, возможно, его забыли вернуть.
        /// </summary>
        public bool Overdue => DateTime.Now.Subtract(StartTime).TotalSeconds > 120;

        public bool IsDisposed => _disposed;

        /// <summary>
        /// Владелец подключения (для резерва)
        /// </summary>
        public string Owner { get; set; } = string.Empty;

        /// <summary>
        /// Места запросов подключения.
        /// </summary>
        public string Source { get; set; } = string.Empty;

        /// <summary>
        /// Время выдачи подключения.
        /// </summary>
        public DateTime StartTime { get; set; } = DateTime.Now;

        /// <summary>
        /// Признак, что подключение нужно вернуть. 
        /// Подключение Npgsql в пуле нужно вернуть, если его получили не через пул.
        /// </summary>
        public bool NeedReturn { get; set; } = true;
        /// <summary>
        /// A null, empty or whitespace source throws. The stored Source gets the time of day and
        /// owner appended, so "Load" with an empty owner becomes "Load(&lt;time&gt;) common".
        /// </summary>
        public ConnectionResult(ConnectionManager manager, NpgsqlConnection connection, int connectionId, Exception error,
            bool isTimeout, bool isTooManyClients, bool isDbUnavailable, string source, string owner)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                throw new ArgumentNullException("source is empty");
            }
            _manager = manager;
            Connection = connection;
            ConnectionId = connectionId;
            Error = error;
            IsTimeout = isTimeout;
            IsTooManyClientsError = isTooManyClients;
            IsDbUnavailableError = isDbUnavailable;
            Owner = owner;
            Source = $"{source}({DateTime.Now.ToString("HH:mm:ss")}) {OwnerName(Owner)}";
        }

        private string OwnerName(string owner) => owner.Empty() ? "common" : owner;

        /// <summary>
        /// The copy shares the same Connection and ConnectionId. With the default noReturn it has
        /// NeedReturn false, so disposing it only drops its reference and the original still owns
        /// the ticket. The copy goes through the constructor again, so the time and owner are
        /// appended once more after the " =&gt; " chain.
        /// </summary>
        public ConnectionResult Copy(string source, bool noReturn = true)
        {
            return new ConnectionResult(this._manager, this.Connection, this.ConnectionId, this.Error, this.IsTimeout, this.IsTooManyClientsError, this.IsDbUnavailableError, this.Source + " => " + source, this.Owner)
            {
                NeedReturn = !noReturn
            };
        }

        // Конструктор для замены подключения без смены запроса
        public ConnectionResult(ConnectionManager manager)
        {
            // Source, Owner and ConnectionId stay at their defaults here. When Source is empty,
            // ReturnConnection uses the caller's source instead.
            _manager = manager;
        }

        // Метод для замены подключения без смены запроса
        public void SetConnection(NpgsqlConnection connection, int id = 0)
        {
            // NeedReturn becomes false, so returning this result only clears the reference and
            // never releases a ticket for this connection.
            Connection = connection;
            NeedReturn = false;
            ConnectionId = id;
        }

        /// <summary>
        /// After clearing, IsSuccess is false and Dispose no longer calls the manager.
        /// </summary>
        public void ClearConnection()
        {
            Connection = null;
        }

        /// <summary>
        /// Возвращает подключение в менеджер.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose слова Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Runs once. The manager is called only while a connection is still held, so failed or
            // cleared results never touch the pool.
            if (!_disposed)
            {
                if (disposing && _manager != null && Connection != null)
                {
                    _manager.ReturnConnection(this, "ConnectionResult(" + Source + ").Dispose");
                }
                _disposed = true;
            }
        }
        #region Вспомогательные методы для создания различных результатов

        /// <summary>
        /// This is the only factory that sets a connection. The others leave Connection null and
        /// ConnectionId 0, and ReturnConnection skips id 0.
        /// </summary>
        public static ConnectionResult Success(ConnectionManager manager, NpgsqlConnection connection, int id, string source, string owner = "")
        {
            return new ConnectionResult(manager, connection, id, null, false, false, false, source, owner);
        }

        public static ConnectionResult Timeout(ConnectionManager manager, Exception ex, string source, string owner = "")
        {
            return new ConnectionResult(manager, null, 0, ex, true, false, false, source, owner);
        }

        public static ConnectionResult TooManyClients(ConnectionManager manager, Exception ex, string source, string owner = "")
        {
            return new ConnectionResult(manager, null, 0, ex, false, true, false, source, owner);
        }

        public static ConnectionResult DbUnavailable(ConnectionManager manager, Exception ex, string source, string owner = "")
        {
            return new ConnectionResult(manager, null, 0, ex, false, false, true, source, owner);
        }

        public static ConnectionResult Other(ConnectionManager manager, Exception ex, string source, string owner = "")
        {
            return new ConnectionResult(manager, null, 0, ex, false, false, false, source, owner);
        }

        /// <summary>
        /// No classification flag is set, so callers see this the same way as Other.
        /// </summary>
        public static ConnectionResult Banned(ConnectionManager manager, string source, string owner = "")
        {
            return new ConnectionResult(manager, null, 0, new Exception("Connection banned"), false, false, false, source, owner);
        }
        #endregion
    }
}
