using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security
{
    /// <summary>
    ///     Базовая информация о пользователе
    /// </summary>
    public class UserBaseInfo : AccessControlObject, IUserBaseInfo
    {
        /// <summary>
        ///     Идентификатор
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        ///     Полное имя
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        ///     Логин
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        ///     Признак того, что пользователь является администратором
        /// </summary>
        public bool IsAdministrator { get; set; }

        /// <summary>
        ///     Признак того, что пользователь имеет фото
        /// </summary>
        public bool HasPhoto { get; set; }
    }
}
