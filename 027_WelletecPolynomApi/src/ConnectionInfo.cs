using Welletec.Polynom.Tools.User;
using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Определяет данные, которые определяют доступ к базе данных поставки.
    /// </summary>
    public class ConnectionInfo
    {
        /// <summary>
        /// Имя базы данных.
        /// </summary>
        public string Database;

        /// <summary>
        /// Тип СУБД.
        /// </summary>
        public string DbmsType;

        /// <summary>
        /// Режим аутентификации.
        /// </summary>
        public bool IsWindowsAuthorization;

        /// <summary>
        /// Пароль для входа в базу данных.
        /// </summary>
        public string Password;

        /// <summary>
        /// Порт.
        /// </summary>
        public int Port;

        /// <summary>
        /// Uid роли вошедшего пользователя. 
        /// </summary>
        public Guid RoleId;

        /// <summary>
        /// Сервер.
        /// </summary>
        public string Server;

        /// <summary>
        /// Имя пользователя, под которым будет открыт сеанс.
        /// </summary>
        public string UserName;

        /// <summary>
        /// Возвращает учетную запись пользователя.
        /// </summary>
        /// <returns>Учетная запись пользователя.</returns>
        public UserAccount GetUserAccount()
        {
            // Builds a new account from the current field values; later changes to this object do
            // not reach an account already returned.
            return new UserAccount
            {
                IntegratedSecurity = IsWindowsAuthorization,
                UserName = UserName,
                Password = Password,
                RoleId = RoleId
            };
        }
    }
}
