using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Запись о подключении к сервису
    /// </summary>
    public interface IServiceConnection: IConnection
    {
        /// <summary>
        /// Id
        /// </summary>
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

        /// <summary>
        /// Имя
        /// </summary>
        new string Name { get; set; }

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        new string DisplayName { get; set; }

        /// <summary>
        /// Адрес сервера
        /// </summary>
        new string Address { get; set; }

        /// <summary>
        /// Порт
        /// </summary>
        new string Port { get; set; }

        /// <summary>
        /// Таймаут вызова
        /// </summary>
        new int ConnectionTimeout { get; set; }
    }
}
