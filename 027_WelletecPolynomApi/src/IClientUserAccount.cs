using System;
using Welletec.Polynom.Tools.User;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Информация об учетной записи пользователя, использующего клиент для авторизации и входа
    /// </summary>
    public interface IClientUserAccount
    {
        /// <summary>
        /// Использование интегрированной аутентификации
        /// </summary>
        bool IsWindowsAuthorization { get; set; }
        /// <summary>
        /// Имя пользователя
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// Имя роли пользователя
        /// </summary>
        string Rolename { get; set; }

        /// <summary>
        /// Id роли пользователя
        /// </summary>
        Guid RoleId { get; set; }

        /// <summary>
        /// Create dto
        /// </summary>
        UserAccountDto Dto { get; }
    }
}
