using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.ExternalAuthorization;
using Welletec.Polynom.Web.Api.Data;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;

/// <summary>
/// Запрос на обновление настроек потребителя сообщений в БД
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(RabbitMqUpdateRequest))]
public interface IRabbitMqUpdateRequest
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }
    
    /// <summary>
    /// Виртуальный хост
    /// </summary>
    Optional<string> VirtualHost { get; set; }

    /// <summary>
    /// Хост
    /// </summary>
    Optional<string> Host { get; set; }

    /// <summary>
    /// Логин
    /// </summary>
    Optional<string> Login { get; set; }

    /// <summary>
    /// Пароль
    /// </summary>
    Optional<string> Password { get; set; }

    /// <summary>
    /// Порт
    /// </summary>
    Optional<int?> Port { get; set; }

    /// <summary>
    /// Использовать ли протокол ssl
    /// </summary>
    Optional<bool?> UseSsl { get; set; }

    /// <summary>
    /// Путь к сертификату
    /// </summary>
    Optional<string> CertificatePath { get; set; }

    /// <summary>
    /// Пароль сертификата
    /// </summary>
    Optional<string> CertificatePassphrase { get; set; }

    /// <summary>
    /// Имя сервера
    /// </summary>
    Optional<string> ServerName { get; set; }
}
