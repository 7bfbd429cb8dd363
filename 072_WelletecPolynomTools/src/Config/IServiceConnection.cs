namespace Welletec.Polynom.Tools.Config
{
    /// <summary>
    /// Запись о подключении к сервису
    /// </summary>
    public interface IServiceConnection : IConnection
    {
        Guid Id { get; set; }

        /// <summary>
        /// Версия конфигурации
        /// </summary>
        string Version { get; set; }

        /// <summary>
        /// Является ли соединение с сервером соединением по умолчанию
        /// </summary>
        bool IsDefault { get; }

        /// <summary>
        /// Является ли соединение с сервером корректным
        /// </summary>
        bool IsValid { get; }

        new string Name { get; set; }

        new string DisplayName { get; set; }

        new string Address { get; set; }

        new string Port { get; set; }

        new int ConnectionTimeout { get; set; }
    }
}
