/*
 * Holds fixed server connection settings (name, address, port, timeout), set once by a constructor
 * and read-only afterwards. Instances compare by value against any IConnection. DisplayName
 * mirrors Name but plays no part in equality or hashing.
 */
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Настройки соединения с сервером.
    /// </summary>
    public class Connection : IConnection
    {
        /// <summary>
        /// Copies the four settings from another IConnection; that connection's DisplayName is not
        /// copied, because the chained constructor derives it from Name.
        /// </summary>
        public Connection(IConnection connection)
            : this(connection.Name, connection.Address, connection.Port, connection.ConnectionTimeout)
        {
        }

        public Connection(string name = "", string address = "", string port = "", int connectionTimeout = 30)
        {
            Name = name;
            // DisplayName always starts equal to Name, since no constructor takes it separately.
            DisplayName = name;
            Address = address;
            Port = port;
            ConnectionTimeout = connectionTimeout;
        }

        /// <summary>
        /// Отображаемое имя соединения.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Имя соединения.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Адрес сервера приложений.
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// Порт сервера приложений.
        /// </summary>
        public string Port { get; }

        /// <summary>
        /// Таймаут соединения.
        /// </summary>
        public int ConnectionTimeout { get; }


        #region Equals
        private bool Equals(IConnection other)
        {
            // Static string.Equals is ordinal and allows nulls, so two null addresses count as
            // equal.
            return string.Equals(Name, other.Name) && string.Equals(Address, other.Address) && string.Equals(Port, other.Port) && ConnectionTimeout == other.ConnectionTimeout;
        }

        public override bool Equals(object obj)
        {
            // Matches any IConnection implementation, not only Connection.
            return obj is IConnection connection && Equals(connection);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiply-by-397 steps wrap on overflow instead of throwing; null
            // strings contribute 0.
            unchecked
            {
                var hashCode = Name?.GetHashCode() ?? 0;
                hashCode = (hashCode*397) ^ (Address?.GetHashCode() ?? 0);
                hashCode = (hashCode*397) ^ (Port?.GetHashCode() ?? 0);
                hashCode = (hashCode*397) ^ ConnectionTimeout.GetHashCode();
                return hashCode;
            }
        }
        #endregion
    }
}
