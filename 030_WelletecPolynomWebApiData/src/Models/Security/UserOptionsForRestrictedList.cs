using Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security
{
    /// <summary>
    ///     class for the table that stores the user's settings for restricted lists.
    /// </summary>
    public class UserOptionsForRestrictedList : AccessControlObject, IUserOptionsForRestrictedList
    {
        /// <summary>
        ///     Признак того, что список используется в интерфейсе пользователя и появляется в диалоговых окнах и на вкладках ПК
        ///     Polynom 3D CAD
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        ///     Ссылка на список
        /// </summary>
        public IRestrictedList RestrictedList { get; set; }
    }
}
