namespace Welletec.Polynom.Api
{
    public interface IMailNotificationSystem : IApiObject
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.MailAuthenticationMechanism AuthenticationMechanism { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.MailBodyEncoding BodyEncoding { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        string From { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        string Host { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        string Login { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        string Password { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        int Port { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.MailSecureSocketOptions SecureSocketOptions { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::System.Security.Authentication.SslProtocols SslProtocols { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    }
}
