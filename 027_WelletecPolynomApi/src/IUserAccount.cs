using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Информация об учетной записи пользователя, использующего схему для входа
    /// </summary>
    public interface IUserAccount 
    {
        /// <summary>
        /// Использование интегрированной аутентификации
        /// </summary>
        bool IntegratedSecurity { get; }

        /// <summary>
        /// Имя пользователя
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// Id роли пользователя
        /// </summary>
        Guid RoleId { get; }
    }
}
