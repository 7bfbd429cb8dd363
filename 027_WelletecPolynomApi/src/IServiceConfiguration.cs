using System;
using Welletec.Polynom.Tools;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Конфигурация сервиса
    /// </summary>
    public interface IServiceConfiguration
    {
        /// <summary>
        /// Id (иммутабелен)
        /// </summary>
        Guid Id { get; }
            
        /// <summary>
        /// Отображаемоe имя
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Имя
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Имя сервиса
        /// </summary>
        string ServiceName { get; set; }

        /// <summary>
        /// Адрес (host/ip - v.4, v.6)
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Порт
        /// </summary>
        string Port { get; set; }

        /// <summary>
        /// Таймаут вызова
        /// </summary>
        int ConnectionTimeout { get; set; }

        /// <summary>
        /// Признак, что конфигурацию можно распространить на другую станцию
        /// </summary>
        bool NeedToShare { get; set; }
            
        /// <summary>
        /// Информация об аутентификации
        /// </summary>
        AuthorizationInfo AuthorizationInfo { get; set; }

        /// <summary>
        /// Создание клона объекта
        /// </summary>
        /// <returns>Копия IServiceConfiguration</returns>
        IServiceConfiguration Clone();
    }
}
