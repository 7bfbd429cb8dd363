namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Настройка подключения
    /// </summary>
    public interface IConnection
    {
        /// <summary>
        /// Отображаемое имя
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Имя сервиса
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Адрес сервера
        /// </summary>
        string Address { get; }

        /// <summary>
        /// Порт
        /// </summary>
        string Port { get; }

        /// <summary>
        /// Таймаут вызова
        /// </summary>
        int ConnectionTimeout { get; }
    }
}
