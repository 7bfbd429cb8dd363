using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Sso;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Репозиторий настроек ресурсов внешней авторизации
    /// </summary>
    public interface IExternalAuthorizationRepository : IRepository<IExternalAuthorization>
    {
        /// <summary>
        /// Получить текущие настройки внешней авторизации
        /// </summary>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Настройки внешней авторизации</returns>
        Task<IExternalAuthorization> Get(CancellationToken cancellationToken = default);

        /// <summary>
        /// Обновить текущие настройки внешней авторизации
        /// </summary>
        /// <param name="url">URL сервера авторизации</param>
        /// <param name="usage">Использовать ли внешний способ авторизации</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Обновленные настройки внешней авторизации</returns>
        Task<IExternalAuthorization> Update(Optional<string> url, Optional<bool?> usage, 
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить текущие настройки RabbitMQ
        /// </summary>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Текущие настройки RabbitMQ</returns>
        Task<IRabbitMqConfiguration> GetRabbitMq(CancellationToken cancellationToken = default);

        /// <summary>
        /// Обновить текущие настройки RabbitMQ
        /// </summary>
        /// <param name="virtualHost">RabbitMQ VirtualHost</param>
        /// <param name="host">Адрес/хост RabbitMQ</param>
        /// <param name="login">Логин RabbitMQ </param>
        /// <param name="password">Пароль</param>
        /// <param name="port">Порт</param>
        /// <param name="certificatePath">Путь к серверному сертификату</param>
        /// <param name="certificatePassphrase">Пароль сертификата</param>
        /// <param name="serverName">Имя хоста в сертификате</param>
        /// <param name="useSsl">Использовать ssl</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        Task<IRabbitMqConfiguration> UpdateRabbitMq(Optional<string> virtualHost, Optional<string> host,
            Optional<string> login, Optional<string> password, Optional<int?> port, Optional<string> certificatePath,
            Optional<string> certificatePassphrase, Optional<string> serverName, Optional<bool?> useSsl, CancellationToken cancellationToken = default);

        /// <summary>
        /// Проверить подключение к RabbitMQ
        /// </summary>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Результат подключения</returns>
        Task<bool> CheckConnection(CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить текущее имя потребителя сообщений от RabbitMQ
        /// </summary>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Текущее имя потребителя</returns>
        Task<IGetConsumerResponse> GetConsumer(CancellationToken cancellationToken = default);

        /// <summary>
        /// Включить или выключить потребителя сообщений от RabbitMQ
        /// </summary>
        /// <param name="useServerForConsume">Использовать ли сервер для потребления сообщений</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Task</returns>
        Task UseConsumer(bool useServerForConsume, CancellationToken cancellationToken = default);

        /// <summary>
        /// Перезапустить потребитель сообщений
        /// </summary>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        Task<IRefreshConsumerResponse> RefreshConsumer(CancellationToken cancellationToken = default);

        /// <summary>
        /// Экспорт структуры ресурсов внешней авторизации (OC Server) в XLSX файл
        /// </summary>
        /// <param name="name">Имя папки дескриптора</param>
        /// <param name="login">Логин пользователя СУБД</param>
        /// <param name="password">Пароль пользователя СУБД</param>
        /// <param name="integratedSecurity">Интегрированная система защиты (true) / Пользовательская система защиты (false)</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        Task<string> GetExportFile(string name, string login, string password, bool integratedSecurity,
            CancellationToken cancellationToken = default);
    }
}
