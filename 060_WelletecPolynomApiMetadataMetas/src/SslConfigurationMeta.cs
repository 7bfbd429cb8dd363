using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

///<summary>
/// SslConfiguration-объект. Настройки для SSL оболочки.
///</summary>
public class SslConfigurationMeta : ApiObjectMeta
{
    /// <summary>
    /// This type registers only plain attributes and implements no extra interfaces, so it cannot
    /// be deleted, named or identified through the interfaces used by the other types.
    /// </summary>
    public SslConfigurationMeta
    (
        ObjectType objectType
    ) : base(objectType)
    {
        CertificatePath = RegisterAttributeMeta("CertificatePath", MemberTypes.Attribute);
        // The passphrase is exposed as an ordinary attribute. Nothing in this type masks its
        // value.
        CertificatePassphrase = RegisterAttributeMeta("CertificatePassphrase", MemberTypes.Attribute);
        ServerName = RegisterAttributeMeta("ServerName", MemberTypes.Attribute);
        // This flag controls whether chain errors found while checking the remote certificate are
        // ignored.
        IgnoreRemoteCertificateChainErrors = RegisterAttributeMeta("IgnoreRemoteCertificateChainErrors", MemberTypes.Attribute);
    }

    /// <summary>
    /// Путь к сертификату.
    /// </summary>
    public AttributeMeta CertificatePath { get; }

    /// <summary>
    /// Пароль сертификата.
    /// </summary>
    public AttributeMeta CertificatePassphrase { get; }

    /// <summary>
    /// Имя домена сервера.
    /// </summary>
    public AttributeMeta ServerName { get; }

    /// <summary>
    /// Указываются ли ошибки в проверке сертификата сервера, созданные с помощью X509. Сертификат, выданный доверенным корневым центром сертификации, включен в список доверенных сертификатов компьютера. Чтобы быть доверенным, сертификат должен пройти проверку на переотзыв. Обнаружен разрыв цепочки сертификатов в процессе проверки соответствия политикам (PartialChain).
    /// </summary>
    public AttributeMeta IgnoreRemoteCertificateChainErrors { get; }
}
