using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security
{
    /// <summary>
    ///     Настройки пользователя для оповещений
    /// </summary>
    public class UserNotificationsOptions : IdentifiableObject, IUserNotificationsOptions
    {
        /// <summary>
        ///     Признак того, что пользователь получает всплывающие окна в ответ на события над ТЗ
        /// </summary>
        public bool RecievePopupTicketEvents { get; set; }

        /// <summary>
        ///     Признак того, что пользователь получает почтовые уведомления в ответ на события над ТЗ
        /// </summary>
        public bool RecieveEmailTicketEvents { get; set; }
    }
}
