using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;

/// <summary>
/// Client certificate and server-name settings for an SSL connection to the broker.
/// </summary>
public interface ISslConfiguration : IStoreable, IAbleToDie
{
    ISslConfigurationData Data { get; }
    /// <summary>
    /// Пароль для расшифровки сертификата.
    /// </summary>
    string CertificatePassphrase { get; set; }    
    /// <summary>
    /// Путь к файлу сертификата.
    /// </summary>
    string CertificatePath { get; set; }    
    /// <summary>
    /// Указывает, игнорировать ли ошибки цепочки сертификатов удалённого компьютера при проверке сертификата.
    /// </summary>
    bool IgnoreRemoteCertificateChainErrors { get; set; }
    /// <summary>
    /// Имя сервера для валидации сертификата.
    /// </summary>
    string ServerName { get; set; }

}
