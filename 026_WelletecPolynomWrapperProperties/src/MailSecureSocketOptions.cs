
namespace Welletec.Polynom.Wrapper.Notifications
{
    /// <summary> Параметры защиенного канала SMTP сервера</summary>
    public enum MailSecureSocketOptions : uint
    {
        /// <summary> Отсутствует</summary>
        None = 0,
        /// <summary> попробовать использовать один из параметров, перечисленных ниже, в следующем порядке: SslOnConnect, StartTls, StartTlsWhenAvailable и None;
        /// само решение принимается на этапе соединения с сервером</summary>
        Auto = 1,
        /// <summary> после соединения с сервером включить SSL/TLS с использованием порта SMTPS (465) по умолчанию для большинства реализаций </summary>
        SslOnConnect = 2,
        /// <summary> после соединения с сервером включить SSL/TLS командой STARTTLS </summary>
        StartTls = 3,
        /// <summary> включить SSL/TLS при использовании STARTTLS, если сервер поддерживает расширение STARTTLS </summary>
        StartTlsWhenAvailable = 4
    }
}
