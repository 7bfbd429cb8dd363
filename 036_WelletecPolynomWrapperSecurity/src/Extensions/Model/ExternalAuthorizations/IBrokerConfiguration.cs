using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;

/// <summary>
/// Connection settings for the message broker used by the external sign-in service.
/// </summary>
public interface IBrokerConfiguration : IStoreable, IAbleToDie
{
    /// <summary>
    /// Имя или IP-адрес сервера RabbitMq
    /// </summary>
    string Host { get; set; }     
    /// <summary>
    /// Порт для подключения.
    /// </summary>
    int Port { get; set; }      
    /// <summary>
    /// Логин для аутентификации пользователя RabbitMQ.
    /// </summary>
    string Login { get; set; }
    /// <summary>
    /// Пароль для аутентификации пользователя RabbitMQ.
    /// </summary>
    string Password { get; set; }     
    /// <summary>
    /// Название очереди.
    /// </summary>
    string QueueName { get; set; }

    /// <summary>
    /// Host, port, login, password and queue name above are all needed to reach the broker.
    /// </summary>
    IBrokerConfigurationData Data { get; }
}
