namespace Welletec.Polynom.Tools.Config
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

        string DisplayName { get; set; }

        string Name { get; set; }

        string ServiceName { get; set; }

        /// <summary>
        /// Адрес (host/ip - v.4, v.6)
        /// </summary>
        string Address { get; set; }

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
        /// Информация об аутентификации веб-сервиса
        /// </summary>
        AuthorizationInfo AuthorizationInfoWeb { get; set; }

        /// <summary>
        /// Очереди внешней авторизации, которые обслуживает сервис
        /// </summary>
        IList<string> ExternalAuthorizationQueues { get; set; }

        IServiceConfiguration Clone();
    }
}
