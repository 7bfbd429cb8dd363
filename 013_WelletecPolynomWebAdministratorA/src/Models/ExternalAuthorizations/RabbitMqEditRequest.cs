using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Administrator.Api.Models.ExternalAuthorizations
{
    /// <summary>
    /// Изменить настройки подключения к RabbitMq
    /// </summary>
    public class RabbitMqEditRequest : WebApiRequest
    {
        /// <inheritdoc />
        public string? SessionId { get; set; }

        /// <summary>
        /// Виртуальный хост подключения к RabbitMq
        /// </summary>
        public string? VirtualHost { get; set; }

        /// <summary>
        /// Адрес сервера RabbitMq
        /// </summary>
        public string? Host { get; set; }

        /// <summary>
        /// Имя пользователя для подключения к серверу
        /// </summary>
        public string? Login { get; set; }

        /// <summary>
        /// Пароль для подключения к серверу
        /// </summary>
        public string? Password { get; set; }

        /// <summary>
        /// Порт сервера
        /// </summary>
        public int? Port { get; set; }

        /// <summary>
        /// Имя очереди сообщений для отправки запрос сервиса авторизации
        /// </summary>
        public string? QueueName { get; set; }
    }
}
