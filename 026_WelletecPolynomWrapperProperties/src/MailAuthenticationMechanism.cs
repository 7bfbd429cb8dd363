namespace Welletec.Polynom.Wrapper.Notifications
{
    /// <summary> Метод аутентификации на SMTP сервере</summary>
    public enum MailAuthenticationMechanism : uint
    {
        /// <summary> Без аутентификации</summary>
        NoAuthentication = 0,
        /// <summary> Пароль, передаваемый в незащищенном виде</summary>
        PasswordWithoutProtected = 1,
        /// <summary> Пароль с шифрованием SASL</summary>
        PasswordWithSasl = 2
    }
}
