/*
 * Holds a login for a connection: either a user name with a password, or an integrated-security
 * login whose user name comes from the running process. Objects are built only through the static
 * factories, which all go through the private constructor that sets the properties. The password
 * is never kept as plain text. The private setter encrypts it with CryptographyTools.EncryptText
 * into PasswordData, and every read of Password decrypts it again with DecryptText. Equality and
 * hashing use the stored ciphertext, so two objects built from the same inputs compare equal.
 */
namespace Welletec.Polynom.Tools
{
    using System;
    #region Usings

    #endregion

    /// <summary>
    /// Авторизационная информация (имя пользователя и пароль).
    /// </summary>
    public class AuthorizationInfo
    {
        #region Factory methods

        /// <summary>
        /// Создать объект авторизации со встроенной безопастностью.
        /// </summary>
        /// <returns>Объект авторизации.</returns>
        public static AuthorizationInfo CreateIntegratedSecurity()
        {
            // Because integratedSecurity is true, the constructor ignores both null arguments and
            // takes the account name of the running process, with an empty password.
            return new AuthorizationInfo(null, null, true);
        }

        /// <summary>
        /// Создать объект авторизации от имени LocalSystem.
        /// </summary>
        /// <returns>Объект авторизации.</returns>
        public static AuthorizationInfo CreateNetworkServiceSecurity()
        {
            // With networkService true the user name becomes "LocalSystem", the password is empty
            // and IntegratedSecurity is true.
            return new AuthorizationInfo(null, null, true, true);
        }

        /// <summary>
        /// Создать объект авторизации.
        /// </summary>
        /// <param name="userName">Имя пользователя.</param>
        /// <param name="password">Пароль.</param>
        /// <returns>Объект авторизации.</returns>
        public static AuthorizationInfo Create(string userName, string password)
        {
            return Create(userName, password, false);
        }

        /// <summary>
        /// Создать объект авторизации.
        /// </summary>
        /// <param name="userName">Имя пользователя.</param>
        /// <param name="password">Пароль.</param>
        /// <param name="integratedSecurity">Встроенная безопастность (логин на пароль не требует).</param>
        /// <returns>Объект авторизации.</returns>
        public static AuthorizationInfo Create(string userName, string password, bool integratedSecurity)
        {
            return new AuthorizationInfo(userName, password, integratedSecurity);
        }

        /// <summary>
        /// Создать объект авторизации на основе авторизационной информации.
        /// </summary>
        /// <param name="other">Объект авторизации.</param>
        /// <returns>Объект авторизации.</returns>
        public static AuthorizationInfo Create(AuthorizationInfo other)
        {
            // The user name and password are not always copied as stored. When other is
            // integrated, the constructor derives the name again: it keeps "LocalSystem" only when
            // that was the stored name, and otherwise uses the current process account, which may
            // differ from the one in other. A null other throws NullReferenceException here.
            return new AuthorizationInfo(other.UserName, other.Password, other.IntegratedSecurity, other.IntegratedSecurity && other.UserName == "LocalSystem");
        }

        /// <summary>
        /// Создать объект авторизации.
        /// </summary>
        /// <param name="userName">Имя пользователя.</param>
        /// <param name="password">Пароль.</param>
        /// <param name="integratedSecurity">Интегрированная безопасность.</param>
        /// <param name="networkService">Использовать LocalSystem.</param>
        private AuthorizationInfo(string userName, string password, bool integratedSecurity, bool networkService = false)
        {
            // networkService alone is enough to mark the login as integrated, even though the
            // branch below tests only integratedSecurity.
            IntegratedSecurity = integratedSecurity || networkService;

            if (!integratedSecurity)
            {
                UserName = userName;
                Password = password;
            }
            else
            {
                // Example: a process running as user "ivan" in domain "OFFICE" gets "OFFICE\ivan";
                // for a LocalSystem login, no environment lookup is done.
                UserName = networkService ? "LocalSystem" : Environment.UserDomainName + "\\" + Environment.UserName;
                // The empty password makes the setter store an empty PasswordData without calling
                // the encryptor.
                Password = string.Empty;
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets имя пользователя.
        /// </summary>
        public string UserName { get; }

        /// <summary>
        /// Пароль пользователя.
        /// </summary>
        public string Password
        {
            get
            {
                // Each read decrypts again. An empty or missing PasswordData yields an empty
                // string without touching the crypto code.
                var result = string.Empty;

                try
                {
                    if (!string.IsNullOrEmpty(PasswordData))
                    {
                        result = CryptographyTools.DecryptText(PasswordData);
                    }
                }
                catch (Exception ex)
                {
                    // A failed decryption is logged and the getter returns an empty string instead
                    // of throwing, so callers cannot tell this apart from "no password".
                    Log.Logger.Current.Error(ex);
                }

                return result;
            }

            private set
            {
                // Empty input must be handled here because CryptographyTools.Encrypt throws on
                // empty text.
                if (string.IsNullOrEmpty(value))
                {
                    PasswordData = string.Empty;
                    return;
                }

                try
                {
                    PasswordData = CryptographyTools.EncryptText(value);
                }
                catch (Exception ex)
                {
                    // If encryption fails, the password is dropped and stored as empty, so a later
                    // read returns an empty string.
                    PasswordData = string.Empty;
                    Log.Logger.Current.Error(ex);
                }
            }
        }

        /// <summary>
        /// Gets или sets данные пароля.
        /// </summary>
        private string PasswordData { get; set; }

        /// <summary>
        /// Подключится по Windows аутентификации.
        /// </summary>
        public bool IntegratedSecurity { get; }

        #endregion


        #region Overrides

        /// <summary>
        /// Сравнение с другим объектом.
        /// </summary>
        /// <param name="other">Другой объект.</param>
        /// <returns>Результат сравнения.</returns>
        protected bool Equals(AuthorizationInfo other)
        {
            // The ciphertext is compared rather than the decrypted password. This matches equal
            // passwords because EncryptText derives the same key and IV on every call, so the same
            // text always gives the same Base64 output.
            return UserName == other.UserName && PasswordData == other.PasswordData && IntegratedSecurity == other.IntegratedSecurity;
        }

        /// <summary>
        /// Сравнение с другим объектом.
        /// </summary>
        /// <param name="obj">Объект с которым производится сравнение.</param>
        /// <returns>Результат сравнения.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact runtime type must match, so an instance of a derived class never equals a
            // base instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((AuthorizationInfo)obj);
        }

        /// <summary>
        /// Получить hash код объекта.
        /// </summary>
        /// <returns>Hash код объекта.</returns>
        public override int GetHashCode()
        {
            // unchecked lets the multiply-by-397 and XOR mixing wrap around on overflow. The hash
            // uses the same three fields as Equals, so equal objects hash alike.
            unchecked
            {
                var hashCode = UserName != null ? UserName.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (PasswordData != null ? PasswordData.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ IntegratedSecurity.GetHashCode();
                return hashCode;
            }
        }

        #endregion
    }
}
