/*
 * Client-side proxy for mail server settings. Each property getter fetches through RequestData and
 * each setter pushes through SendData, both working on the same backing field. TestConnection
 * forwards a parameterless call for this object through ProxyClient. SetValue and GetValue
 * exchange raw values by metadata index in opposite directions: SetValue unboxes incoming values
 * into the fields, and GetValue boxes them back out, turning the four enum fields into int. Both
 * defer to the base class first and return false for an index no descriptor matches.
 */
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects;

internal class MailNotificationSystem : ApiObject, IMailNotificationSystem
{
    /// <summary>
    /// Starts as default! (null) to satisfy the non-nullable declaration until a value arrives
    /// through RequestData or SetValue.
    /// </summary>
    private string _host = default!;
    private int _port;
    private MailAuthenticationMechanism _authenticationMechanism;
    private string? _login;
    private string? _password;
    private MailSecureSocketOptions _secureSocketOptions;
    private string? _from;
    private MailBodyEncoding _bodyEncoding;
    private System.Security.Authentication.SslProtocols _sslProtocols;

    public MailNotificationSystem(Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    /// <summary>
    /// Getter and setter share _host, so SendData works on the same storage that RequestData fills.
    /// The ! on the ref only silences the nullability warning.
    /// </summary>
    public string Host { get => RequestData(Meta.MailNotificationSystem.Host, ref _host); set => SendData(Meta.MailNotificationSystem.Host, ref _host!, value); }

    public int Port { get => RequestData(Meta.MailNotificationSystem.Port, ref _port); set => SendData(Meta.MailNotificationSystem.Port, ref _port, value); }

    public MailAuthenticationMechanism AuthenticationMechanism { get => RequestData(Meta.MailNotificationSystem.AuthenticationMechanism, ref _authenticationMechanism); set => SendData(Meta.MailNotificationSystem.AuthenticationMechanism, ref _authenticationMechanism, value); }

    public string? Login { get => RequestData(Meta.MailNotificationSystem.Login, ref _login); set => SendData(Meta.MailNotificationSystem.Login, ref _login, value); }

    public string? Password { get => RequestData(Meta.MailNotificationSystem.Password, ref _password); set => SendData(Meta.MailNotificationSystem.Password, ref _password, value); }

    public MailSecureSocketOptions SecureSocketOptions { get => RequestData(Meta.MailNotificationSystem.SecureSocketOptions, ref _secureSocketOptions); set => SendData(Meta.MailNotificationSystem.SecureSocketOptions, ref _secureSocketOptions, value); }

    public string? From { get => RequestData(Meta.MailNotificationSystem.From, ref _from); set => SendData(Meta.MailNotificationSystem.From, ref _from, value); }

    public MailBodyEncoding BodyEncoding { get => RequestData(Meta.MailNotificationSystem.BodyEncoding, ref _bodyEncoding); set => SendData(Meta.MailNotificationSystem.BodyEncoding, ref _bodyEncoding, value); }

    public System.Security.Authentication.SslProtocols SslProtocols { get => RequestData(Meta.MailNotificationSystem.SslProtocols, ref _sslProtocols); set => SendData(Meta.MailNotificationSystem.SslProtocols, ref _sslProtocols, value); }

    public void TestConnection() =>
        ProxyClient.Execute<IMailNotificationSystem>(this, Meta.MailNotificationSystem.TestConnection);

    /// <summary>
    /// Enum fields are unboxed directly to their enum type, which succeeds when the boxed value is
    /// that enum or its underlying integral type. A boxed value of another type, or null, throws.
    /// Login, Password and From accept null, while Host and Port expect a value.
    /// </summary>
    protected override bool SetValue(byte index, object? value)
    {
        if (base.SetValue(index, value)) return true;
        if (Meta.MailNotificationSystem.Host.Match(index)) { _host = (string)value!; return true; }
        if (Meta.MailNotificationSystem.Port.Match(index)) { _port = (int)value!; return true; }
        if (Meta.MailNotificationSystem.AuthenticationMechanism.Match(index)) { _authenticationMechanism = (MailAuthenticationMechanism)value!; return true; }
        if (Meta.MailNotificationSystem.Login.Match(index)) { _login = (string?)value; return true; }
        if (Meta.MailNotificationSystem.Password.Match(index)) { _password = (string?)value; return true; }
        if (Meta.MailNotificationSystem.SecureSocketOptions.Match(index)) { _secureSocketOptions = (MailSecureSocketOptions)value!; return true; }
        if (Meta.MailNotificationSystem.From.Match(index)) { _from = (string?)value; return true; }
        if (Meta.MailNotificationSystem.BodyEncoding.Match(index)) { _bodyEncoding = (MailBodyEncoding)value!; return true; }
        if (Meta.MailNotificationSystem.SslProtocols.Match(index)) { _sslProtocols = (System.Security.Authentication.SslProtocols)value!; return true; }
        return false;
    }

    /// <summary>
    /// Outgoing enum values become int, so the receiver gets numbers, not enum objects. For
    /// example, an SslProtocols value of Tls12 (3072) combined with Tls13 (12288) leaves as 15360,
    /// with both flag bits kept. Strings and Port are returned as stored, null included.
    /// </summary>
    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value)) return true;
        if (Meta.MailNotificationSystem.Host.Match(index)) { value = _host; return true; }
        if (Meta.MailNotificationSystem.Port.Match(index)) { value = _port; return true; }
        if (Meta.MailNotificationSystem.AuthenticationMechanism.Match(index)) { value = (int)_authenticationMechanism; return true; }
        if (Meta.MailNotificationSystem.Login.Match(index)) { value = _login; return true; }
        if (Meta.MailNotificationSystem.Password.Match(index)) { value = _password; return true; }
        if (Meta.MailNotificationSystem.SecureSocketOptions.Match(index)) { value = (int)_secureSocketOptions; return true; }
        if (Meta.MailNotificationSystem.From.Match(index)) { value = _from; return true; }
        if (Meta.MailNotificationSystem.BodyEncoding.Match(index)) { value = (int)_bodyEncoding; return true; }
        if (Meta.MailNotificationSystem.SslProtocols.Match(index)) { value = (int)_sslProtocols; return true; }
        return false;
    }
}
