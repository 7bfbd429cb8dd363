namespace Welletec.Polynom.Tools.Config
{
    /// <summary>
    /// Настройка подключения
    /// </summary>
    public interface IConnection
    {
        string DisplayName { get; }

        string Name { get; }

        string Address { get; }

        string Port { get; }

        /// <summary>
        /// Таймаут вызова
        /// </summary>
        int ConnectionTimeout { get; }
    }
}
